/*
 * Drives a thief through its stages. MoveToBuilding sends it along a path to a target, and the
 * inherited reach logic then runs WorkingCoroutine. That coroutine takes resources from the game
 * store, and RunAway sends the thief to RunAwayNode until it is Free and ready to destroy.
 * Clicking the thief while it is on its way cancels the visit and starts the escape empty-handed.
 * A canvas icon shows the first stolen resource and follows the thief while it runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Thief : BaseCharacter
{
    public enum Stages
    {
        Free,
        Ready,
        InWay,
        Returning,
        Working
    }

    private Stages stage;
    [HideInInspector]
    public bool Panic;
    [HideInInspector]
    public Node RunAwayNode;
    [SerializeField] private GameObject resourceIconPrefab;
    [SerializeField] private Vector3 offsetResourceIcon;
    private List<Resource> stolenResources;
    private Image resourceIcon;

    /// <summary>
    /// Every assignment resets both run bools before setting one, raises OnStageChanged and calls
    /// GameManager's resource-change notice, even when the same stage is assigned again.
    /// </summary>
    public Stages Stage
    {
        get { return stage; }
        private set
        {
            stage = value;

            Animator.SetBool("Run", false);
            Animator.SetBool("RunPanic", false);

            if (stage == Stages.InWay)
            {
                Animator.SetBool("Run", true);
            }
            else if (stage == Stages.Returning)
            {
                // Panic is read at the moment Returning is set, so it must be assigned before
                // RunAway for the panic animation to play.
                Animator.SetBool(Panic ? "RunPanic" : "Run", true);
            }
            OnStageChanged(this);
            LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
        }
    }
    private List<Resource> StolenResources
    {
        get { return stolenResources; }
        set
        {
            stolenResources = value;

            if (stolenResources != null && stolenResources.Count > 0)
            {
                ResourceIcon.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(stolenResources[0].Type);
            }

            // A null or empty list hides the icon; the sprite only changes when the list has at
            // least one item.
            ResourceIcon.gameObject.SetActive(stolenResources != null && stolenResources.Count > 0);
        }
    }
    private Image ResourceIcon
    {
        get
        {
            if (resourceIcon == null)
            {
                // The icon is parented to the UI canvas rather than to the thief, which is why
                // LateUpdate moves it and OnDestroy removes it.
                resourceIcon = Instantiate(resourceIconPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform).GetComponent<Image>();
                resourceIcon.transform.position = transform.position + offsetResourceIcon;
                resourceIcon.gameObject.SetActive(false);
            }
            return resourceIcon;
        }
    }

    public override event System.Action<BaseCharacter> OnStageChanged = delegate { };

    void LateUpdate()
    {
        if (IsRun() && ResourceIcon)
        {
            ResourceIcon.transform.position = transform.position + offsetResourceIcon;
        }
    }
    protected override bool IsRun()
    {
        return Stage == Stages.InWay || Stage == Stages.Returning;
    }
    public override void SetDefaultStage()
    {
        Stage = Stages.Ready;
    }
    public override bool CanMoveFromLastNode()
    {
        return false;
    }
    public override bool ReadyToDestroy()
    {
        return Stage == Stages.Free;
    }
    public void MoveToBuilding(BaseInObject target, List<Node> path)
    {
        StopAllCoroutines();

        Target = target;

        Stage = Stages.InWay;

        StartCoroutine(ReachCoroutine(OnWorkReach, path));
    }
    public void RunAway(List<Node> path)
    {
        StopAllCoroutines();
        ShowCharacter();

        Stage = Stages.Returning;

        // Tripling the speed field makes the escape faster than the approach.
        speed *= 3f;

        StartCoroutine(ReachCoroutine(OnScreenBorderReach, path));
    }

    void OnScreenBorderReach()
    {
        Stage = Stages.Free;
    }

    protected override IEnumerator WorkingCoroutine()
    {
        yield return base.WorkingCoroutine();

        Stage = Stages.Working;

        HideCharacter();

        // The taken list is kept as StolenResources, which also sets and shows the carried icon.
        StolenResources = LocalSingletonBehaviour<GameResourceManager>.I.TakeMostExpensiveResources(2, new Resource.Types[] { Resource.Types.Coin });
        ShowCharacter();

        // The work point is released and Target cleared before the escape starts.
        Target.FreePoint(currentWorkPoint);
        Target = null;

        RunAway(LocalSingletonBehaviour<OverseerController>.I.GetPathForCharacter(cachedObject.Node, RunAwayNode, true));
    }

    public override void CancelWork()
    {

    }
    void OnDestroy()
    {
        if (resourceIcon != null && resourceIcon.gameObject != null)
        {
            Destroy(resourceIcon.gameObject);
        }
    }

    void OnMouseDown()
    {
        // Only a thief still on its way can be scared off; clicks while it is working or escaping
        // are ignored.
        if (Stage == Stages.InWay)
        {
            StopAllCoroutines();

            if (Target != null)
            {
                // Leaving the overseer's order and freeing any claimed work point releases the
                // building before the escape.
                LocalSingletonBehaviour<OverseerController>.I.RemoveMeFromOrder(Target);

                if (currentWorkPoint != null)
                {
                    Target.FreePoint(currentWorkPoint);
                }

                Target = null;
            }

            // Falls back to LastPassedNode when there is no cached object, so the escape starts
            // where the thief was interrupted.
            RunAway(LocalSingletonBehaviour<OverseerController>.I.GetPathForCharacter(cachedObject != null ? cachedObject.Node : LastPassedNode, RunAwayNode, true));

            // Each thief scared off this way adds 1 to the award_thiefs award.
            GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward("award_thiefs", 1);
        }
    }
}
