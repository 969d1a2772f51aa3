/*
 * Grows bamboo over time while water lasts, and lets workers harvest it once it is fully grown.
 * Growth is driven by the GameManager OnTimeChanged event, which DelayStart subscribes. Each
 * growing cycle uses one unit of water, then advances a growth timer and swaps the stage sprites.
 * The Use coroutine runs worker actions: upgrade, harvest (only when grown, after which growth
 * resets), break, build, and buying water. The idleProgress field is shared by the time handler,
 * Use and the no-water icon logic.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Map;

public class BambooThicketsObject : ProductionBuildingObject, IIdleProductionObject {
    [SerializeField]
    private float growingDuration = 0f;
    [SerializeField]
    private UnityEngine.Sprite[] growingStageSprites = default(UnityEngine.Sprite[]);
    [SerializeField]
    private UnityEngine.SpriteRenderer[] growingSpriteRenderers = default(UnityEngine.SpriteRenderer[]);
    [SerializeField]
    private UnityEngine.GameObject idleWorkbarPrefab = default(UnityEngine.GameObject);
    [SerializeField]
    private UnityEngine.GameObject noWaterIcon = default(UnityEngine.GameObject);
    [SerializeField]
    private UnityEngine.GameObject fillWaterEffect = default(UnityEngine.GameObject);
    /// <summary>
    /// Number of growing cycles left. TimeChanged uses one unit each time it starts a cycle.
    /// </summary>
    private int currentWater = 0;

    public int CurrentWater {
        get {
            return this.currentWater;
        }
        set {
            // Clamped to 0..maxWater, so setting 7 with maxWater 5 stores 5. The buy-water action
            // added in AddAdditionalActions then gets the current and maximum values.
            this.currentWater = UnityEngine.Mathf.Clamp(value, 0, this.maxWater);
            this.UpdateNoWaterIcon();
            BuyWaterBambooThicketsAction action = Enumerable.FirstOrDefault(this.ObjectActions, x => x is BuyWaterBambooThicketsAction) as BuyWaterBambooThicketsAction;
            action.CurrentWater = this.currentWater;
            action.MaxWater = this.maxWater;
            LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
        }
    }
    [SerializeField]
    private int maxWater = 5;
    private HudBar idleWorkBar;


    /// <summary>
    /// Counts up from 0 toward growingDuration. Any value at or above growingDuration counts as
    /// grown.
    /// </summary>
    private float growingTimeDown = 0f;

    private float GrowingTimeDown {
        get {
            return this.growingTimeDown;
        }
        set {
            // Every change refreshes the stage sprites, so each growth tick and each reset updates
            // the visuals.
            this.growingTimeDown = value;
            this.UpdateGrowingSprites();
        }
    }

    private HudBar IdleWorkBar {
        get {
            // Created on first use under the UI canvas, at the building position plus
            // offsetWorkBar, and hidden until a growing cycle shows it.
            if (this.idleWorkBar == null) {
                UnityEngine.GameObject barObject = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.idleWorkbarPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
                this.idleWorkBar = barObject.GetComponent<HudBar>();
                this.idleWorkBar.transform.position = this.transform.position + (UnityEngine.Vector3)this.offsetWorkBar;
                barObject.SetActive(false);
            }
            return this.idleWorkBar;
        }
    }


    public bool Growed {
        get {
            // With growingDuration 0 this is true as soon as the timer is 0.
            return this.GrowingTimeDown >= this.growingDuration;
        }
    }

    private List<BaseObjectAction> objectActions = default(List<BaseObjectAction>);

    public override List<BaseObjectAction> ObjectActions {
        get {
            return this.objectActions;
        }
        set {
            this.objectActions = value;
        }
    }

    public bool ShowInPanelActions {
        get {
            return false;
        }
    }

    private ObjectIdleProgress idleProgress;

    public ObjectIdleProgress IdleProgress {
        get {
            return this.idleProgress;
        }
    }

    protected override void AddAdditionalActions() {
        // Takes the maximum level from this object's build action. If none is found, it falls back
        // to the current Upgrade level.
        BuildObjectAction buildObjectAction = Enumerable.FirstOrDefault(this.objectActions, x => x is BuildObjectAction && x.ObjectName == this.ObjectName) as BuildObjectAction;
        this.UpgradeBuildingAction = new UpgradeBambooThicketsAction {
            BuildingObject = this,
            MaxLevel = buildObjectAction == null ? this.Upgrade : buildObjectAction.MaxLevel
        };
        this.objectActions.AddRange(new List<BaseObjectAction> {
            this.UpgradeBuildingAction,
            new WorkBambooThicketsAction() {
				BuildingObject = this
            },
            new BreakBuildingAction(),
            new BuyWaterBambooThicketsAction() {
                BuildingObject = this
            }
        });
        // The integer Range excludes its upper bound, so the starting water is 3, 4 or 5.
        this.CurrentWater = UnityEngine.Random.Range(3, 6);
    }

    public override event Action<string> OnBuilt = delegate {};

    public override void OnUpgradeAtGame() {
        base.OnUpgradeAtGame();
        // Upgrading during play restarts growth from zero.
        this.GrowingTimeDown = 0f;
    }

    public override void OnBuildedAtGame() {
       base.OnBuildedAtGame();
       this.GrowingTimeDown = 0f;
    }

    public override void OnBuildedAtStart() {
        base.OnBuildedAtStart();
        // Objects built at start begin fully grown and can be harvested at once.
        this.GrowingTimeDown = this.growingDuration;
    }

    private WorkBuildingAction workAction;

    public void ResetGrowing() {
        // Refreshes the icon directly, because the sprite update in the setter does not touch it.
        this.GrowingTimeDown = 0f;
        this.UpdateNoWaterIcon();
    }

    protected override IEnumerator DelayStart() {
        // Caches the work action, because TimeChanged starts a cycle only if this action exists
        // and gives resources. Subscribing here is what starts the growth ticks.
        this.workAction = Enumerable.FirstOrDefault(this.ObjectActions, x => x is WorkBuildingAction) as WorkBuildingAction;
        LocalSingletonBehaviour<GameManager>.I.OnTimeChanged += TimeChanged;
        return base.DelayStart();
    }


    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action) {
        ObjectTaskProgress taskProgress = this.GetTaskProgress(action);
        this.TrySetActiveBuildEffect(action, true);
        this.AddWaitingCharacters(action, 1);
        // Blocks until as many characters have gathered as the action's resources require.
        while (this.CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources)) {
            yield return null;
        }
        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        float timer = durationWork;
        // Helper characters only wait out the same timer and leave. All effects and results are
        // handled by the main character's run.
        if (!mainInGroup) {
            while (timer >= 0f) {
                timer -= this.DeltaTimeWork;
                yield return null;
            }
            this.RemoveSendedCharacters(action, character);
        } else {
            if (action is WorkBuildingAction) {
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_bamboo_thickets");
            }
            // Break, build and upgrade cancel any growing cycle, hide its bar and unsubscribe from
            // time ticks, so growth stops while the structure changes.
            if (action is BreakBuildingAction || action is BuildObjectAction || action is UpgradeBuildingAction) {
                this.idleProgress = null;
                this.IdleWorkBar.gameObject.SetActive(false);
                LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
                LocalSingletonBehaviour<GameManager>.I.OnTimeChanged -= TimeChanged;
            }
            if (durationWork > 1f) {
                this.WorkBar.gameObject.SetActive(true);
            }
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
            while (timer >= 0f) {
                // Progress keeps advancing unless the task is paused at 95% or later. Example:
                // with duration 10, a pause at time 9 still advances, while a pause at time 9.6
                // (0.96) freezes.
                if (!taskProgress.Paused || taskProgress.Time / durationWork < 0.95f) {
                    timer -= this.DeltaTimeWork;
                    taskProgress.Time = durationWork - timer;
                    if (durationWork > 1f) {
                        this.WorkBar.gameObject.SetActive(true);
                        this.WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
                    }
                }
                // With a single task in progress, the bar is redrawn even when paused, so the
                // frozen value stays visible.
                if (taskProgresses.Count == 1 && durationWork > 1f) {
                    this.WorkBar.gameObject.SetActive(true);
                    this.WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
                }
                yield return null;
            }
            this.TrySetActiveBuildEffect(null, false);
            bool noResourcesPlaceSfx = false;
            // Holds the result until storage can accept GiveResources. The notification and sound
            // fire once per wait, while the bar shows the no-space icon.
            while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources)) {
                this.StuckWithFullStorage = true;
                if (!noResourcesPlaceSfx) {
                    NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
                    GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                    noResourcesPlaceSfx = true;
                }
                this.WorkBar.UpdateBar(this.noPlaceForResourceWorkbarIcon, taskProgress.Icon, durationWork - timer, durationWork);
                yield return null;
            }
            this.StuckWithFullStorage = false;
            UnityEngine.Vector3 playPosition = this.transform.position;
            if (durationWork > 1f) {
                this.WorkBar.gameObject.SetActive(false);
            }
            if (action is UpgradeBambooThicketsAction) {
                this.OnUpgrade(action.Key, this.Upgrade + 1);
            } else if (action is WorkBambooThicketsAction) {
                // Harvest gives resources only when grown. Otherwise the action completes and
                // gives nothing.
                if (this.Growed) {
                    // Service resources are filtered out of GiveResources. The rest go to the
                    // worker's backpack, and the callback reports each resource type and count to
                    // awards and level tasks.
                    List<Resource> giveResourcesClone = ObjectCopier.Clone(Enumerable.Where(action.GiveResources, x => !x.IsServiceResource()).ToList());
                    (character as Worker).FillBackpack(
                        giveResourcesClone,
                        false,
                        resources => {
                            foreach (Resource resource in resources) {
                                GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward(string.Format("award_{0}", ResourceManager.ResourceTypeToString(resource.Type)), resource.Count);
                                LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(string.Format("act_produce_{0}", ResourceManager.ResourceTypeToString(resource.Type)), resource.Count);
                            }
                        }
                    );
                    NotificationCenter.DefaultCenter().PostNotification(this, "OnFieldHarvested");
                    // Restarts growth so the next time tick can begin a new cycle if water
                    // remains.
                    this.GrowingTimeDown = 0f;
                    this.UpdateNoWaterIcon();
                }
            } else if (action is BreakBuildingAction) {
                this.PreDestroyBuilding();
            } else if (action is BuildObjectAction) {
                this.OnBuilt(action.Key);
            } else if (action is BuyWaterBambooThicketsAction) {
                // Buying water sets a new random amount of 3 to 5, shows the refill effect 80
                // units above the building, and plays the sound.
                this.CurrentWater = UnityEngine.Random.Range(3, 6);
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("field_water");
                UnityEngine.Object.Instantiate<UnityEngine.GameObject>(this.fillWaterEffect, this.transform.position + UnityEngine.Vector3.up * 80f, UnityEngine.Quaternion.identity);
            }
            // Shared cleanup for every action: clear waiting and sent characters, play the end
            // effect, remove the task progress and refresh the GUI.
            LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
            this.SetWaitingCharacters(action, 0);
            this.ClearSendedCharacters(action);
            this.PlayOnEndUse(playPosition);
            this.RemoveTaskProgress(action);
            LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
        }
    }

    /// <summary>
    /// Growth advances by Unity's frame delta time. The time argument is not read.
    /// </summary>
    private void TimeChanged(float time) {
        if (!this.Growed) {
            // A new cycle starts only when none is running, the work action has resources and
            // water remains. Example: with 3 water, three cycles can start before the no-water
            // icon can appear.
            if (this.idleProgress == null && this.workAction != null && this.workAction.GiveResources.Count > 0 && this.CurrentWater > 0) {
                this.idleProgress = new ObjectIdleProgress(Resource.Types.Water, this.GrowingTimeDown, this.growingDuration);
                this.IdleWorkBar.gameObject.SetActive(true);
                this.CurrentWater--;
                LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
            }
            // Each tick adds the frame delta to the timer and mirrors it into idleProgress and the
            // idle bar.
            if (this.idleProgress != null) {
                this.GrowingTimeDown += UnityEngine.Time.deltaTime;
                this.idleProgress.Time = this.GrowingTimeDown;
                this.IdleWorkBar.UpdateBar(null, this.idleProgress.Icon, this.GrowingTimeDown, this.growingDuration);
            }
        }
        else if (this.idleProgress != null) {
            NotificationCenter.DefaultCenter().PostNotification(this, "OnFieldGroved");
            this.idleProgress = null;
            this.IdleWorkBar.gameObject.SetActive(false);
            this.UpdateNoWaterIcon();
            LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
        }
    }

    private void UpdateNoWaterIcon() {
        // The icon shows only when growth is unfinished, no cycle is running and water is zero.
        this.noWaterIcon.SetActive(!this.Growed && this.IdleProgress == null && this.currentWater == 0);
    }
    
    private void UpdateGrowingSprites() {
        foreach (UnityEngine.SpriteRenderer spriteRenderer in this.growingSpriteRenderers) {
            spriteRenderer.sprite = this.GetGrowingSprite();
        }
    }

    private UnityEngine.Sprite GetGrowingSprite() {
        // Maps elapsed growth onto the sprite array. Example: 4 sprites, duration 60 and time 30
        // give 30/60*3 = 1.5, which floors to index 1. At time 60 it gives index 3, the final
        // sprite.
        float stagePosition = this.growingTimeDown / this.growingDuration * (this.growingStageSprites.Length - 1);
        int index = UnityEngine.Mathf.FloorToInt(stagePosition);
        return this.growingStageSprites[index];
    }
}
