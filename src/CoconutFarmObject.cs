/*
 * Runs a coconut farm whose crop grows on its own over time and is harvested by a worker. Growth
 * is driven by GameManager's OnTimeChanged, subscribed in DelayStart: each growth cycle costs one
 * unit of water, fills GrowingTimeDown up to growingDuration and swaps the stage sprites as it
 * goes. The Use coroutine handles the farm's actions: work hands out coconuts only once the crop
 * has grown and then restarts growth, buying water refills the tank, and breaking, building or
 * upgrading cancels the idle cycle and drops the time subscription. The no-water icon reflects the
 * shared growth, water and idle-progress state.
 */
using LevelConstruct;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Map;

public class CoconutFarmObject : ProductionBuildingObject, IIdleProductionObject
{
    [SerializeField]
    private int maxWater = 5;
    [SerializeField]
    private float growingDuration;
    [SerializeField]
    private Sprite[] growingStageSprites;
    [SerializeField]
    private SpriteRenderer[] growingSpriteRenderers;
    [SerializeField]
    private GameObject idleWorkbarPrefab;
	[SerializeField]
	private GameObject noWaterIcon;
	[SerializeField]
    private GameObject fillWaterEffect;

    /// <summary>
    /// Water units left; each growth cycle that starts consumes one.
    /// </summary>
    private int currentWater;
    private HudBar idleWorkBar;
    /// <summary>
    /// Seconds of growth accumulated so far, counted up from 0; reaching growingDuration means the
    /// crop is ready.
    /// </summary>
    private float growingTimeDown;
	
	private List<BaseObjectAction> objectActions;
	private ObjectIdleProgress idleProgress;
	private WorkBuildingAction workAction;

    /// <summary>
    /// Clamps into 0..maxWater, so setting 7 with maxWater 5 stores 5. It then copies the value and
    /// the limit into the buy-water action and signals that resources changed.
    /// </summary>
    public int CurrentWater
    {
        get => currentWater;
        set
        {
            currentWater = Mathf.Clamp(value, 0, maxWater);
            UpdateNoWaterIcon();
            var buyWaterAction = ObjectActions.FirstOrDefault(x => x is BuyWaterCoconutFarmAction) as BuyWaterCoconutFarmAction;
            buyWaterAction.CurrentWater = currentWater;
            buyWaterAction.MaxWater = maxWater;

            LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
        }
    }

    /// <summary>
    /// Every assignment redraws the growing sprites, so resetting or advancing growth also updates
    /// the visuals.
    /// </summary>
    private float GrowingTimeDown
    {
        get => growingTimeDown;
        set
        {
            growingTimeDown = value;
            UpdateGrowingSprites();
        }
    }

    /// <summary>
    /// Created on first access under the UI canvas, placed at the farm position plus offsetWorkBar,
    /// and left hidden until a growth cycle starts.
    /// </summary>
    private HudBar IdleWorkBar 
    {
        get
        {
            if (idleWorkBar == null)
            {
                var idleWorkBarInstance = Instantiate(idleWorkbarPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
                idleWorkBar = idleWorkBarInstance.GetComponent<HudBar>();
                idleWorkBar.transform.position = transform.position + (Vector3)offsetWorkBar;
                idleWorkBarInstance.SetActive(false);
            }

            return idleWorkBar;
        } 
    }

    public bool Growed => GrowingTimeDown >= growingDuration;
    public override event Action<BaseInObject, BaseObjectAction> OnUseStart = delegate { };
    public override event Action<BaseInObject, BaseObjectAction> OnUseEnd = delegate { };
    public override event Action<string> OnBuilt = delegate { }; 
    public override List<BaseObjectAction> ObjectActions { get => objectActions; set => objectActions = value; }
    public bool ShowInPanelActions => false;
    public ObjectIdleProgress IdleProgress => idleProgress;

    /// <summary>
    /// The upgrade cap comes from the build action for this object name, falling back to the
    /// current level when there is none. Water is set only after the actions are added because the
    /// CurrentWater setter looks up the buy-water action; the integer Random.Range excludes its
    /// upper bound, giving 3, 4 or 5.
    /// </summary>
    protected override void AddAdditionalActions ()
	{
        var buildAction = objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName) as BuildObjectAction;

        UpgradeBuildingAction = new UpgradeCoconutFarmAction() { BuildingObject = this, MaxLevel = buildAction != null ? buildAction.MaxLevel : Upgrade };
        objectActions.AddRange(new List<BaseObjectAction>{
                UpgradeBuildingAction,
                new WorkCoconutFarmAction(){BuildingObject = this},
                new BreakBuildingAction(),
				new BuyWaterCoconutFarmAction(){BuildingObject = this},
            });

        CurrentWater = UnityEngine.Random.Range(3, 6);
    }

    public override void OnUpgradeAtGame()
    {
        base.OnUpgradeAtGame();

        GrowingTimeDown = 0;
    }

    public override void OnBuildedAtGame()
    {
        base.OnBuildedAtGame();

        GrowingTimeDown = 0;
    }

    /// <summary>
    /// Farms present at level start begin fully grown, whereas newly built or upgraded ones start
    /// from zero.
    /// </summary>
    public override void OnBuildedAtStart()
    {
        base.OnBuildedAtStart();

        GrowingTimeDown = growingDuration;
    }

    public void ResetGrowing()
    {
        GrowingTimeDown = 0;
        UpdateNoWaterIcon();
    }

    /// <summary>
    /// Caches the work action that TimeChanged checks before it starts a growth cycle.
    /// </summary>
    protected override IEnumerator DelayStart()
    {
        workAction = ObjectActions.FirstOrDefault(x => x is WorkBuildingAction) as WorkBuildingAction;
        LocalSingletonBehaviour<GameManager>.I.OnTimeChanged += TimeChanged;
        return base.DelayStart();
    }

    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        ObjectTaskProgress taskProgress = GetTaskProgress(action);

        TrySetActiveBuildEffect(action, true);
        AddWaitingCharacters(action);

        while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources))
        {
            yield return null;
        }

        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        float timer = durationWork;

        // Helper characters only wait out the same duration and then leave; the main character
        // does everything below.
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

        if(action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_coconut_farm");
        }

        // These actions replace or remove the farm, so any running growth cycle is cancelled and
        // the farm stops listening to time changes.
        if (action is BreakBuildingAction || action is BuildObjectAction || action is UpgradeBuildingAction)
        {
            idleProgress = null;
            IdleWorkBar.gameObject.SetActive(false);
            LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
            LocalSingletonBehaviour<GameManager>.I.OnTimeChanged -= TimeChanged;
        }

        UseBegin(action);
        OnUseStart(this, action);

        if(durationWork > 1)
        {
            WorkBar.gameObject.SetActive(true);
        }

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);

        while (timer >= 0)
        {
            // A pause only takes hold near the end. With a 10 s job, a paused task still counts on
            // at 9 s (0.9) and stops at 9.6 s (0.96).
            if (!taskProgress.Paused || (taskProgress.Time / durationWork) < 0.95f)
            {
                timer -= DeltaTimeWork;
                taskProgress.Time = durationWork - timer;

                if (durationWork > 1)
                {
                    WorkBar.gameObject.SetActive(true);
                    WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
                }
            }

            // With a single task the bar is redrawn every frame, even when the timer is held, so
            // it stays on screen.
            if (taskProgresses.Count == 1 && durationWork > 1)
            {
                WorkBar.gameObject.SetActive(true);
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
            }

            yield return null;
        }

        TrySetActiveBuildEffect(null, false);

        bool noResourcesPlaceSfx = false;
        // The result waits here while storage has no room for the action's resources. The
        // notification and sound fire once per stall, and the stuck flag is cleared when space
        // appears.
        while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources))
        {
            StuckWithFullStorage = true;

            if (!noResourcesPlaceSfx)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                noResourcesPlaceSfx = true;
            }

            WorkBar.UpdateBar(noPlaceForResourceWorkbarIcon, taskProgress.Icon, durationWork - timer, durationWork);
            yield return null;
        }
        StuckWithFullStorage = false;

        var position = transform.position;

        if(durationWork > 1)
        {
            WorkBar.gameObject.SetActive(false);
        }

        if (action is UpgradeCoconutFarmAction)
        {
            OnUpgrade(action.Key, Upgrade + 1);
        }
        else if (action is WorkCoconutFarmAction)
        {
            // Harvest pays out only a grown crop; otherwise the work finishes with nothing given.
            // Service entries are filtered out and the rest cloned before going into the worker's
            // backpack, and the callback credits awards and level tasks for each resource passed
            // to it.
            if (Growed)
            {
                var giveResources = ObjectCopier.
                    Clone(action.GiveResources.Where(x => !x.IsServiceResource()).ToList());
                (character as Worker).FillBackpack(giveResources, overdraw: false, (resources) =>
                {
                    foreach(var resource in resources)
                    {
                        GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward($"award_{ResourceManager.ResourceTypeToString(resource.Type)}", resource.Count);
                        LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask($"act_produce_{ResourceManager.ResourceTypeToString(resource.Type)}", resource.Count);
                    }
                });

                NotificationCenter.DefaultCenter().PostNotification(this, "OnFieldHarvested");

                // Harvesting restarts growth from zero; a new cycle begins on the next time change
                // if water remains.
                GrowingTimeDown = 0;
                UpdateNoWaterIcon();
            }
        }
        else if (action is BreakBuildingAction)
        {
            PreDestroyBuilding();
        }
        else if (action is BuildObjectAction)
        {
            OnBuilt(action.Key);
        }
        else if (action is BuyWaterCoconutFarmAction)
        {
            // A refill sets a new random level of 3 to 5 units, replacing rather than adding to
            // what was left.
            CurrentWater = UnityEngine.Random.Range(3, 6);

            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("field_water");
            Instantiate(fillWaterEffect, transform.position + Vector3.up * 80, Quaternion.identity);
        }

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
        SetWaitingCharacters(action, 0);
        ClearSendedCharacters(action);

        PlayOnEndUse(position);
        UseEnd(action);
        OnUseEnd(this, action);
        RemoveTaskProgress(action);

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    /// <summary>
    /// A new growth cycle starts only when none is running, the work action gives resources and
    /// water is left, and it takes one water unit. While a cycle runs, growth advances by the
    /// frame's delta time. Once the crop has grown, the running cycle is closed a single time: the
    /// notification is posted, the bar hidden and the no-water icon refreshed.
    /// </summary>
    private void TimeChanged(float time)
    {
        if(!Growed)
        {
            if (idleProgress == null && workAction != null && workAction.GiveResources.Count > 0 && CurrentWater > 0)
            {
                idleProgress = new ObjectIdleProgress(Resource.Types.Water, GrowingTimeDown, growingDuration);
                IdleWorkBar.gameObject.SetActive(true);
                CurrentWater -= 1;
                LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
            }

            if (idleProgress != null)
            {
                GrowingTimeDown += Time.deltaTime;
                idleProgress.Time = GrowingTimeDown;
                IdleWorkBar.UpdateBar(null, idleProgress.Icon, GrowingTimeDown, growingDuration);
            }

        }
        else if (idleProgress != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "OnFieldGroved");
            idleProgress = null;
            IdleWorkBar.gameObject.SetActive(false);
            UpdateNoWaterIcon();
            LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
        }
    }

    private void UpdateNoWaterIcon()
    {
        // The icon shows only for an ungrown farm with no running cycle and an empty tank.
        noWaterIcon.SetActive(!Growed && IdleProgress == null && currentWater == 0);
    }

    private void UpdateGrowingSprites()
    {
        foreach(var spriteRenderer in growingSpriteRenderers)
        {
            spriteRenderer.sprite = GetGrowingSprite();
        }
    }

    /// <summary>
    /// Maps growth onto the stage sprites. With 4 sprites and a 10 s duration, 5 s gives 0.5 × 3 =
    /// 1.5, which floors to the second sprite, and 10 s reaches the last one.
    /// </summary>
    private Sprite GetGrowingSprite()
    {
        float progress = (growingTimeDown / growingDuration) * (growingStageSprites.Length - 1);

        return growingStageSprites[Mathf.FloorToInt(progress)];
    }
}
