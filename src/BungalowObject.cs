/*
 * A bungalow building that earns coins in idle time, sells a rotating special offer and runs
 * worker tasks such as build, upgrade, repair and break. GameManager time ticks drive TimeChanged,
 * which advances a coin timer while coin uses remain. A worker running WorkBungalowAction collects
 * the coin once CoinReady is true. A self-restarting coroutine picks offers from SpecialOfferPool,
 * writes each into Work2BungalowAction's needed resources and pays twice its cost in coins when
 * that action finishes. The idle bar and repair icon are shared, so the offer, the idle progress
 * and the coin-use count together decide what they show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Map;

public class BungalowObject : BuildingObject, IIdleProductionObject, IStuckWithFullStorageObject
{
    [SerializeField]
    private float coinWorkDuration;

    [SerializeField]
    private Sprite coinReadySprite;

    [SerializeField]
    private GameObject idleWorkbarPrefab;

    [SerializeField]
    private GameObject repairIcon;
    
    /// <summary>
    /// Upper bound for CurrentCoinUse; each idle coin cycle consumes one use, and at zero the
    /// repair icon can appear.
    /// </summary>
    [SerializeField]
    private int maxCoinUse = 5;
    
    /// <summary>
    /// Range in seconds of the random wait before each special offer appears; specialOfferDuration
    /// is how long it then stays.
    /// </summary>
    [SerializeField]
    private float specialOfferMinTime = 20;
    
    [SerializeField]
    private float specialOfferMaxTime = 40;
    
    [SerializeField]
    private float specialOfferDuration = 20;

    private List<BaseObjectAction> objectActions;

    private WorkBuildingAction workAction;

    /// <summary>
    /// Remaining idle coin cycles. The setter clamps to 0..maxCoinUse (7 becomes 5 with the
    /// default, -1 becomes 0), refreshes the repair icon, mirrors both counts into the
    /// RepairBungalowAction and raises a resources-changed event, so a RepairBungalowAction must
    /// already be in ObjectActions when it is set.
    /// </summary>
    public int CurrentCoinUse
    {
        get => currentCoinUse;
        set
        {
            currentCoinUse = Mathf.Clamp(value, 0, maxCoinUse);
            UpdateRepairIcon();
            
            var repairAction = (RepairBungalowAction)ObjectActions.FirstOrDefault(x => x is RepairBungalowAction);
            repairAction.CurrentCoinUse = currentCoinUse;
            repairAction.MaxCoinUse = maxCoinUse;
            
            LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
        }
    }
    
    private int currentCoinUse;
    
    private HudBar idleWorkBar;

    /// <summary>
    /// Seconds of idle coin work done; the coin is ready when this reaches coinWorkDuration.
    /// </summary>
    private float coinWorkTimeDown;

    private float CoinWorkTimeDown
    {
        get => coinWorkTimeDown;
        set => coinWorkTimeDown = value;
    }

    /// <summary>
    /// Created on first access as a child of the UI canvas, placed at the building position plus
    /// offsetWorkBar and left hidden until a caller activates it.
    /// </summary>
    private HudBar IdleWorkBar
    {
        get
        {
            if (idleWorkBar == null)
            {
                var barObject = Instantiate(idleWorkbarPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
                idleWorkBar = barObject.GetComponent<HudBar>();
                idleWorkBar.transform.position = transform.position + (Vector3)offsetWorkBar;
                barObject.SetActive(false);
            }
            return idleWorkBar;
        }
    }

    /// <summary>
    /// With coinWorkDuration 10, the coin is ready once 10 seconds have accumulated, unless
    /// TutorialBehaviour holds it back.
    /// </summary>
    public bool CoinReady => CoinWorkTimeDown >= coinWorkDuration && !TutorialBehaviour;

    public bool TutorialBehaviour { get; set; }

    public override event Action<string> OnBuilt = a => { };

    #region Properties

    public override List<BaseObjectAction> ObjectActions
    {
        get => objectActions;
        set => objectActions = value;
    }

    public bool ShowInPanelActions => false;

    private ObjectIdleProgress idleProgress;
    public ObjectIdleProgress IdleProgress => idleProgress;
    
    /// <summary>
    /// Setting an offer refreshes both icons and places it as the second entry of
    /// Work2BungalowAction.NeedResources, overwriting the previous offer when that slot exists and
    /// appending otherwise. Clearing it hides the idle bar unless an idle coin cycle is running.
    /// Either way the GUI is told the object's progress changed.
    /// </summary>
    public Resource SpecialOffer
    {
        get => specialOffer;
        set
        {
            specialOffer = value;
            UpdateRepairIcon();
            UpdateSpecialOfferIcon();
            if (specialOffer != null)
            {
                var work2 = (Work2BungalowAction)objectActions.FirstOrDefault(x => x is Work2BungalowAction && x.ObjectName == ObjectName);
                if (work2.NeedResources.Count > 1)
                {
                    work2.NeedResources[1] = new Resource(specialOffer.Type, specialOffer.Count);
                }
                else
                {
                    work2.NeedResources.Add(new Resource(specialOffer.Type, specialOffer.Count));
                }
            }
            if (specialOffer == null && idleProgress == null)
            {
                idleWorkBar.gameObject.SetActive(false);
            }
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }
    
    private Resource specialOffer;
    
    public List<Resource> SpecialOfferPool { get; set; }
    
    public bool StuckWithFullStorage { get; set; }
    
    #endregion

    public override void Start()
    {
        base.Start();
        // Offers are drawn from the building controller's CustomData, passed through
        // ObjectCopier.Clone into this bungalow's own pool.
        SpecialOfferPool = ObjectCopier.Clone(BuildingObjectController.CustomData as List<Resource>);
        StartSpecialOfferCoroutine();
    }
    
    public void StartSpecialOfferCoroutine()
    {
        StartCoroutine(SpecialOfferCoroutine(UnityEngine.Random.Range(specialOfferMinTime, specialOfferMaxTime)));
    }
    
    /// <summary>
    /// Waits the given time, shows a random pool entry (or null when the pool is empty) and counts
    /// specialOfferTimeDown down from specialOfferDuration. The countdown stands still on frames
    /// where GetLastProgress returns a task, so an offer does not expire while a task runs. When it
    /// ends the offer is cleared and a new coroutine with a fresh random delay starts, making the
    /// cycle endless.
    /// </summary>
    private IEnumerator SpecialOfferCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        Resource resource = null;
        if (SpecialOfferPool.Count > 0)
        {
            resource = ObjectCopier.Clone(SpecialOfferPool[UnityEngine.Random.Range(0, SpecialOfferPool.Count)]);
        }
        SpecialOffer = resource;
        specialOfferTimeDown = specialOfferDuration;

        while (specialOfferTimeDown > 0)
        {
            if (GetLastProgress() != null)
            {
                yield return null;
                continue;
            }
            yield return null;
            specialOfferTimeDown -= Time.deltaTime;
            UpdateSpecialOfferIcon();
        }

        SpecialOffer = null;
        StartCoroutine(SpecialOfferCoroutine(UnityEngine.Random.Range(specialOfferMinTime, specialOfferMaxTime)));
    }

    private float specialOfferTimeDown;

    /// <summary>
    /// Shows the first pool entry at once, without waiting or starting a countdown; the pool must
    /// hold at least one entry.
    /// </summary>
    public void GenerateTutorialSpecialOffer()
    {
        SpecialOffer = ObjectCopier.Clone(SpecialOfferPool[0]);
        UpdateSpecialOfferIcon();
    }

    /// <summary>
    /// Adds the upgrade, coin work, offer work, repair and break actions. The upgrade cap comes
    /// from the matching build action, or the current level when none exists. CurrentCoinUse is set
    /// last because its setter looks up the RepairBungalowAction added here; Random.Range(3, 6) on
    /// ints yields 3, 4 or 5.
    /// </summary>
    protected override void AddAdditionalActions()
    {
        var buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
        UpgradeBuildingAction = new UpgradeBungalowAction
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };
        ObjectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new WorkBungalowAction { BuildingObject = this},
            new Work2BungalowAction(this),
            new RepairBungalowAction { BuildingObject = this},
            new BreakBuildingAction()
        });
        CurrentCoinUse = UnityEngine.Random.Range(3, 6);
    }

    public override void OnUpgradeAtGame()
    {
        base.OnUpgradeAtGame();
        CoinWorkTimeDown = 0;
    }

    public override void OnBuildedAtGame()
    {
        base.OnBuildedAtGame();
        CoinWorkTimeDown = 0;
    }

    /// <summary>
    /// A bungalow already standing when the game loads starts with its coin ready, while one built
    /// or upgraded during play starts its timer at zero.
    /// </summary>
    public override void OnBuildedAtStart()
    {
        base.OnBuildedAtStart();
        CoinWorkTimeDown = coinWorkDuration;
    }

    /// <summary>
    /// Caches the first WorkBuildingAction for TimeChanged and subscribes to time ticks before the
    /// base start continues.
    /// </summary>
    protected override IEnumerator DelayStart()
    {
        workAction =
            (WorkBuildingAction) ObjectActions.FirstOrDefault(x =>
                x is WorkBuildingAction);
        LocalSingletonBehaviour<GameManager>.I.OnTimeChanged += TimeChanged;
        return base.DelayStart();
    }

    /// <summary>
    /// Runs one worker's part of an action. Each arriving character counts itself as waiting and
    /// all wait until the required number is reached; helpers then wait out the duration and leave,
    /// while the main character drives the progress bar, waits for storage room and applies the
    /// result.
    /// </summary>
    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        var taskProgress = GetTaskProgress(action);
        
        TrySetActiveBuildEffect(action, true);
        
        AddWaitingCharacters(action, 1);
        while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources))
        {
            yield return null;
        }
        
        var durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        var timer = durationWork;
        if (!mainInGroup)
        {
            while (timer >= 0)
            {
                timer -= DeltaTimeWork;
                yield return null;
            }
            RemoveSendedCharacters(action, character);
            yield break;
        }

        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_bungalow");
        }
        
        // Building, upgrading or breaking ends idle production: the idle progress and bar are
        // cleared and this object stops listening to time ticks.
        if (action is BreakBuildingAction || action is BuildObjectAction || action is UpgradeBuildingAction)
        {
            idleProgress = null;
            IdleWorkBar.gameObject.SetActive(false);
            LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
            LocalSingletonBehaviour<GameManager>.I.OnTimeChanged -= TimeChanged;
        }
        
        if (durationWork > 1f)
        {
            WorkBar.gameObject.SetActive(true);
        }
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        
        while (timer >= 0)
        {
            // A paused task keeps advancing until it reaches 95 percent; with a 10 second duration
            // it halts at 9.5 seconds.
            if (!taskProgress.Paused || taskProgress.Time / durationWork < 0.95f)
            {
                timer -= DeltaTimeWork;
                taskProgress.Time = durationWork - timer;

                if (durationWork > 1f)
                {
                    WorkBar.gameObject.SetActive(true);
                    WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
                }
            }

            // When this is the only task, the bar is redrawn every frame even while paused.
            if (taskProgresses.Count == 1 && durationWork > 1f)
            {
                WorkBar.gameObject.SetActive(true);
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
            }

            yield return null;
        }
        
        TrySetActiveBuildEffect(null, false);
        
        var noResourcesPlaceSfx = false;
        // The result waits until storage can take GiveResources; the notification and sound fire
        // once per wait, while StuckWithFullStorage stays true.
        while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources))
        {
            StuckWithFullStorage = true;
            if (!noResourcesPlaceSfx)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                noResourcesPlaceSfx = true;
            }
            WorkBar.UpdateBar(
                noPlaceForResourceWorkbarIcon,
                taskProgress.Icon,
                durationWork - timer,
                durationWork
            );
            yield return null;
        }
        StuckWithFullStorage = false;
        
        var pos = transform.position;
        if (durationWork > 1f)
        {
            WorkBar.gameObject.SetActive(false);
        }
        
        if (action is UpgradeBungalowAction)
        {
            OnUpgrade(action.Key, Upgrade + 1);
        }
        else if (action is BreakBuildingAction)
        {
            PreDestroyBuilding();
        }
        else if (action is RepairBungalowAction)
        {
            CurrentCoinUse = UnityEngine.Random.Range(3, 6);
        }
        else if (action is BuildObjectAction)
        {
            OnBuilt(action.Key);
        }
        else if (action is WorkBungalowAction)
        {
            // Coin work pays out only when the idle coin is ready: non-service resources go to the
            // worker's backpack, the callback credits awards and level tasks per delivered
            // resource, and the coin timer restarts at zero.
            if (CoinReady)
            {
                var producedResources = ObjectCopier.Clone(action.GiveResources.Where(x=>
                    !x.IsServiceResource()).ToList());
                (character as Worker).FillBackpack(producedResources, false, (List<Resource> resources) =>
                {
                    foreach (var resource in resources)
                    {
                        GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward(
                            $"award_{ResourceManager.ResourceTypeToString(resource.Type)}", resource.Count
                        );
                        LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask($"act_produce_{ResourceManager.ResourceTypeToString(resource.Type)}", resource.Count);
                    }
                });
                CoinWorkTimeDown = 0;
                UpdateRepairIcon();
            }
        }
        else if (action is Work2BungalowAction)
        {
            // The offer is bought for twice the cost GameResourceManager assigns to it, so an
            // offer costing 15 pays 30 coins. The offer is cleared even when none was present.
            if (SpecialOffer != null)
            {
                var givenResources = new List<Resource> {new Resource(SpecialOffer.Type, SpecialOffer.Count)};
                var cost = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResources(givenResources) * 2;
                (character as Worker).FillBackpack(new List<Resource> {new Resource(Resource.Types.Coin, cost)}, false, null);
            }
            SpecialOffer = null;
        }
        
        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
        SetWaitingCharacters(action, 0);
        ClearSendedCharacters(action);
        PlayOnEndUse(pos);
        
        RemoveTaskProgress(action);
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    /// <summary>
    /// Handler for GameManager time ticks; it advances with Time.deltaTime, not the passed time. An
    /// active offer owns the idle bar, and running tasks hide it. Otherwise, while the coin is not
    /// ready, a cycle starts only if none runs, a work action gives resources and a coin use
    /// remains, consuming one use; once ready, the cycle is cleared and the bar shows
    /// coinReadySprite.
    /// </summary>
    private void TimeChanged(float time)
    {
        if (SpecialOffer != null)
        {
            return;
        }
        
        if (TaskProgresses.Count > 0)
        {
            IdleWorkBar.gameObject.SetActive(false);
            return;
        }

        IdleWorkBar.gameObject.SetActive(true);
        
        if (!CoinReady)
        {
            if (idleProgress == null && workAction != null && workAction.GiveResources.Count > 0 && CurrentCoinUse > 0)
            {
                idleProgress = new ObjectIdleProgress(Resource.Types.Coin, CoinWorkTimeDown, coinWorkDuration);
                CurrentCoinUse--;
                LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
            }
            
            if (idleProgress != null)
            {
                CoinWorkTimeDown += Time.deltaTime;
                idleProgress.Time = CoinWorkTimeDown;
                IdleWorkBar.UpdateBar(null, idleProgress.Icon, CoinWorkTimeDown, coinWorkDuration); 
            }
            else
            {
                IdleWorkBar.gameObject.SetActive(false);
            }
        }
        else
        {
            if (idleProgress != null)
            {
                idleProgress = null;
                UpdateRepairIcon();
                LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
            }
            IdleWorkBar.UpdateBar(coinReadySprite, null, 1, 1);
        }
    }

    /// <summary>
    /// Repair is offered only with no special offer, no ready coin, no running idle cycle and all
    /// coin uses spent.
    /// </summary>
    private void UpdateRepairIcon()
    {
        if (SpecialOffer == null)
        {
            repairIcon.SetActive(!CoinReady && IdleProgress == null && currentCoinUse == 0);   
        }
        else
        {
            repairIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the offer's resource sprite on the idle bar, filled by the remaining offer time out of
    /// specialOfferDuration.
    /// </summary>
    private void UpdateSpecialOfferIcon()
    {
        if (SpecialOffer != null)
        {
            IdleWorkBar.gameObject.SetActive(true);
            IdleWorkBar.UpdateBar(null, GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(SpecialOffer.Type), specialOfferTimeDown, specialOfferDuration); 
        }
    }
}
