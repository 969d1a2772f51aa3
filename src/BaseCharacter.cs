/*
 * The base of the characters that walk the path graph, workers and thieves. ReachCoroutine walks a
 * path of nodes at Speed, remembering the last node passed, and then calls back; OnWorkReach is the
 * callback for arriving at the target: the target becomes the cached object and the work starts,
 * whose first part takes a free work point there and steps onto it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseCharacter : MonoBehaviour
{
    [SerializeField] protected float speed;
    [SerializeField] private Animator animator;

    protected List<Node> path;
    protected BaseInObject cachedObject;
    protected GameObject currentWorkPoint;

    public virtual event Action<BaseCharacter> OnStageChanged = a => { };

    public BaseInObject Target { get; set; }
    public BaseObjectAction Action { get; set; }
    public bool MainInGroup { get; set; }
    public Node LastPassedNode { get; set; }
    public BuildingObjectController HomeObjectController { get; set; }
    public BaseInObject CachedObject => cachedObject;

    public virtual float Speed => speed;
    public virtual bool IsBusy => false;

    protected Animator Animator => animator;

    protected abstract bool IsRun();
    public abstract void SetDefaultStage();
    public abstract bool CanMoveFromLastNode();
    public abstract bool ReadyToDestroy();
    public abstract void CancelWork();

    public virtual void MoveToObject(bool mainInGroup, BaseInObject target, BaseObjectAction action, List<Node> path)
    {
        StopAllCoroutines();
        this.path = path;
        Target = target;
        MainInGroup = mainInGroup;
        Action = action;
        StartCoroutine(ReachCoroutine(OnWorkReach, path));
    }

    protected IEnumerator ReachCoroutine(Action onReach, List<Node> path)
    {
        foreach (var node in path ?? new List<Node>())
        {
            yield return StepTo(node.Position);
            LastPassedNode = node;
        }
        onReach();
    }

    protected void OnWorkReach()
    {
        cachedObject = Target;
        StartCoroutine(WorkingCoroutine());
    }

    protected virtual IEnumerator WorkingCoroutine()
    {
        currentWorkPoint = Target.GetFreePoint();
        yield return StepTo(currentWorkPoint.transform.position);
    }

    private IEnumerator StepTo(Vector2 point)
    {
        while (Vector2.Distance(transform.position, point) > 0.01f)
        {
            transform.position = Vector2.MoveTowards(transform.position, point, Speed * Time.deltaTime);
            yield return null;
        }
    }

    protected void HideCharacter()
    {
        gameObject.Hide();
    }

    protected void ShowCharacter()
    {
        gameObject.Show();
    }
}
