/*
 * The base of every object in the level's world. It stands on a node of the path graph, turns the
 * pointer's click, enter and exit into OnClick, OnEnter and OnExit, and offers work points to the
 * characters that come to use it. An action ordered on it keeps a task progress until it is done.
 * Each arriving character calls UseObject, which runs the subclass's Use coroutine; Use counts the
 * characters waiting for the action, and those sent are remembered so that a use can be called off.
 * The work bar and the effects are made from the object's prefabs when first needed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LevelConstruct;
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class BaseInObject : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private string objectName;
    [SerializeField] private List<GameObject> workPoints;
    [SerializeField] private GameObject checkmark;
    [SerializeField] private GameObject workbarPrefab;
    [SerializeField] private GameObject useEffectPrefab;
    [SerializeField] private GameObject pickupEffectPrefab;
    [SerializeField] private GameObject endUseEffectPrefab;
    [SerializeField] protected Vector2 offsetWorkBar;
    [SerializeField] protected Sprite noPlaceForResourceWorkbarIcon;
    [SerializeField] protected Sprite noPathWorkbarIcon;
    [SerializeField] protected SpriteRenderer baseSpriteRenderer;
    [SerializeField] protected SpriteRenderer[] objectSpriteRenderers;

    public bool Clickable = true;

    protected List<Tuple<BaseObjectAction, ObjectTaskProgress>> taskProgresses = new List<Tuple<BaseObjectAction, ObjectTaskProgress>>();
    private readonly Dictionary<BaseObjectAction, int> waitingCharacters = new Dictionary<BaseObjectAction, int>();
    private readonly Dictionary<BaseObjectAction, List<BaseCharacter>> sendedCharacters = new Dictionary<BaseObjectAction, List<BaseCharacter>>();
    private readonly HashSet<GameObject> busyPoints = new HashSet<GameObject>();
    private HudBar workBar;
    private GameObject useEffect;

    public event Action<BaseInObject> OnClick = a => { };
    public event Action<BaseInObject> OnEnter = a => { };
    public event Action<BaseInObject> OnExit = a => { };
    public virtual event Action<BaseInObject, BaseObjectAction> OnUseStart = (a, b) => { };
    public virtual event Action<BaseInObject, BaseObjectAction> OnUseEnd = (a, b) => { };

    public Node Node { get; set; }

    public Vector2 Position => transform.position;

    public string ObjectName => objectName;

    /// <summary>
    /// The object as the level's layer would list it: its name, position and whether it is flipped.
    /// </summary>
    public LayerObject LayerObject => new LayerObject(name, Position, string.Empty, transform.localScale.x < 0, null, null, null);

    public List<GameObject> WorkPoints => workPoints;

    public List<Tuple<BaseObjectAction, ObjectTaskProgress>> TaskProgresses => taskProgresses;

    /// <summary>
    /// True when no path leads from the town hall, where the workers live, to this object.
    /// </summary>
    public bool PathBlocked
    {
        get
        {
            var home = LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController;
            return home != null && home.BaseBuildingObject != null && Node != null
                && !LocalSingletonBehaviour<OverseerController>.I.PathExist(home.BaseBuildingObject.Node, Node);
        }
    }

    protected virtual float DeltaTimeWork => Time.deltaTime;

    protected HudBar WorkBar
    {
        get
        {
            if (workBar == null)
            {
                var bar = Instantiate(workbarPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
                workBar = bar.GetComponent<HudBar>();
                workBar.transform.position = transform.position + (Vector3)offsetWorkBar;
                bar.SetActive(false);
            }
            return workBar;
        }
    }

    protected virtual void Awake()
    {
        SetCheckmarkActivity(false);
        LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged -= OnResourcesChanged;
        LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged += OnResourcesChanged;
    }

    public virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
        if (LocalSingletonBehaviour<GameManager>.Inited)
        {
            LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged -= OnResourcesChanged;
        }
        if (workBar != null)
        {
            Destroy(workBar.gameObject);
        }
    }

    protected virtual void OnResourcesChanged(List<Resource> resources)
    {
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        OnClick(this);
    }

    public virtual void OnPointerEnter(PointerEventData eventData)
    {
        OnEnter(this);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
        OnExit(this);
    }

    public virtual bool CanBeUsed()
    {
        return Clickable;
    }

    public virtual void HandleNoWorkersAction(BaseObjectAction action)
    {
    }

    #region Work points

    /// <summary>
    /// An object without work points is worked at where it stands.
    /// </summary>
    public GameObject GetFirstWorkPoint()
    {
        return workPoints.Count > 0 ? workPoints[0] : gameObject;
    }

    public GameObject GetFreePoint()
    {
        var point = workPoints.FirstOrDefault(x => !busyPoints.Contains(x)) ?? GetFirstWorkPoint();
        busyPoints.Add(point);
        return point;
    }

    public void FreePoint(GameObject point)
    {
        if (point != null)
        {
            busyPoints.Remove(point);
        }
    }

    #endregion

    #region Use

    /// <summary>
    /// An order of the action stands on this object: its progress is shown from now on.
    /// </summary>
    public void RegisterUse(BaseObjectAction action)
    {
        GetTaskProgress(action);
    }

    public IEnumerator UseObject(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        if (!sendedCharacters.TryGetValue(action, out var characters))
        {
            sendedCharacters[action] = characters = new List<BaseCharacter>();
        }
        if (character != null)
        {
            characters.Add(character);
        }
        return Use(mainInGroup, character, action);
    }

    protected abstract IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action);

    protected virtual void UseBegin(BaseObjectAction action)
    {
    }

    protected virtual void UseEnd(BaseObjectAction action)
    {
    }

    /// <summary>
    /// Sends home every character that is using this object.
    /// </summary>
    public void CancelUsing()
    {
        foreach (var character in sendedCharacters.Values.SelectMany(x => x).ToList())
        {
            if (character != null)
            {
                character.CancelWork();
            }
        }
        sendedCharacters.Clear();
    }

    /// <summary>
    /// Forgets the uses in progress: their progress, the characters counted for them and the work bar.
    /// </summary>
    public void AbortUse()
    {
        taskProgresses.Clear();
        waitingCharacters.Clear();
        if (workBar != null)
        {
            workBar.gameObject.SetActive(false);
        }
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    public ObjectTaskProgress GetTaskProgress(BaseObjectAction action)
    {
        var entry = taskProgresses.FirstOrDefault(x => x.Item1 == action);
        if (entry == null)
        {
            entry = Tuple.Create(action, new ObjectTaskProgress(action, 0f, action.Duration));
            taskProgresses.Add(entry);
        }
        return entry.Item2;
    }

    public void RemoveTaskProgress(BaseObjectAction action)
    {
        taskProgresses.RemoveAll(x => x.Item1 == action);
    }

    public ObjectTaskProgress GetLastProgress()
    {
        return taskProgresses.Count > 0 ? taskProgresses[taskProgresses.Count - 1].Item2 : null;
    }

    protected void AddWaitingCharacters(BaseObjectAction action, int count = 1)
    {
        SetWaitingCharacters(action, CountWaitingCharacters(action) + count);
    }

    protected int CountWaitingCharacters(BaseObjectAction action)
    {
        return waitingCharacters.TryGetValue(action, out var count) ? count : 0;
    }

    protected void SetWaitingCharacters(BaseObjectAction action, int count)
    {
        waitingCharacters[action] = count;
    }

    protected void RemoveSendedCharacters(BaseObjectAction action, BaseCharacter character)
    {
        if (sendedCharacters.TryGetValue(action, out var characters))
        {
            characters.Remove(character);
        }
    }

    protected void ClearSendedCharacters(BaseObjectAction action)
    {
        sendedCharacters.Remove(action);
    }

    #endregion

    #region Marks and effects

    public void SetCheckmarkActivity(bool value)
    {
        checkmark.SetActive(value);
    }

    /// <summary>
    /// Shows on the work bar that no path leads here, pulsing until StopNoPathPulsate.
    /// </summary>
    public void StartNoPathPulsate()
    {
        WorkBar.gameObject.SetActive(true);
        WorkBar.UpdateBar(noPathWorkbarIcon, null, 0f, 1f);
        WorkBar.LaunchPlaceholderPulsating(1f, 1.2f, 0.4f);
    }

    public void StopNoPathPulsate()
    {
        if (workBar == null || !workBar.IsPlaceholderPulsating)
        {
            return;
        }
        workBar.StopPlaceholderPulsating();
        if (taskProgresses.Count == 0)
        {
            workBar.gameObject.SetActive(false);
        }
    }

    public void PlayUseEffect(BaseObjectAction action, Vector3 from, Vector3 to)
    {
        StopUseEffect();
        useEffect = Instantiate(useEffectPrefab, from, Quaternion.identity);
    }

    public void StopUseEffect()
    {
        if (useEffect != null)
        {
            Destroy(useEffect);
        }
    }

    public void PlayOneShotUseEffect(Vector3 from, Vector3 to, bool oneShot)
    {
        Destroy(Instantiate(useEffectPrefab, from, Quaternion.identity), 1f);
    }

    public void PlayPickupEffect(Vector3 position)
    {
        Destroy(Instantiate(pickupEffectPrefab, position, Quaternion.identity), 1f);
    }

    /// <summary>
    /// Plays where the object stood, so it may be called after the object is gone.
    /// </summary>
    public void PlayOnEndUse(Vector3 position)
    {
        Destroy(Instantiate(endUseEffectPrefab, position, Quaternion.identity), 1f);
    }

    #endregion
}
