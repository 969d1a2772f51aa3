/*
 * Manages a placed building's lifecycle and user-facing state: its action list, its upgrade level
 * and upgrade-available icon, its selection highlight, and a construction effect that replaces the
 * building's sprites while certain actions run. Start defers setup through DelayStart until the
 * GameManager reports GameInited, then forces a resources-changed pass so the icon reflects
 * current stock. Upgrades and pre-destroy notifications are raised as events for an owning
 * BuildingObjectController. That controller swaps this object for a new prefab on upgrade, so
 * per-instance state lives here only until the next level spawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public abstract class BuildingObject : BaseInObject, ISelectableObject
{
    /// <summary>
    /// Normal highlight; SetHighlight shows this one only when PathBlocked is false.
    /// </summary>
    [SerializeField] private SpriteRenderer selectSprite;
    [SerializeField] private SpriteRenderer redSelectSprite;
    [SerializeField] protected IconAvailableUpgrade iconAvailableUpgradeBar;
    [SerializeField] protected GameObject buildEffect;

    /// <summary>
    /// Created lazily by BuildInstanceEffect and destroyed explicitly in OnDestroy.
    /// </summary>
    private GameObject buildInstanceEffect;
    private bool canSelect = true;
    public BuildingObjectController BuildingObjectController;
    /// <summary>
    /// CanUpgrade compares against MaxUpgrade: with MaxUpgrade 4, Upgrade 3 gives 4 &gt;= 4, true;
    /// Upgrade 4 gives 5 &gt;= 4, false.
    /// </summary>
    public int Upgrade = 1;

    public int MaxUpgrade = 4;

    public UpgradeBuildingAction UpgradeBuildingAction;
    public bool IsDestroying;

    /// <summary>
    /// Each event starts with an empty handler, so invoking it with no subscribers does not throw a
    /// null reference.
    /// </summary>
    public virtual event Action<BuildingObject, int> OnSuccessUpgrade = (a, b) => { };
    public virtual event Action<BuildingObject> PreSuccessDestroy = (a) => { };
    public virtual event Action<string> OnBuilt = (a) => { };

    /// <summary>
    /// The first access instantiates the effect at the building's current position with no parent,
    /// so it does not follow later moves.
    /// </summary>
    private GameObject BuildInstanceEffect
    {
        get
        {
            if (buildInstanceEffect == null)
            {
                buildInstanceEffect = Instantiate(buildEffect, transform.position, Quaternion.identity);
            }

            return buildInstanceEffect;
        }
    }

    public abstract List<BaseObjectAction> ObjectActions { get; set; }

    protected override float DeltaTimeWork
    {
        // Work speed is scaled by the Hammer slot prize multiplier.
        get { return base.DeltaTimeWork * SlotUtils.GetSlotPrizeValue(SlotPrizeType.Hammer); }
    }

    public virtual bool CanUpgrade
    {
        get { return MaxUpgrade >= Upgrade + 1; }
    }

    public bool CanSelect
    {
        get { return canSelect; }
        set { canSelect = value; }
    }

    public override void Start()
    {
        StartCoroutine(DelayStart());
    }

    public virtual void AfterBuildProcess(object metadata)
    {

    }

    public virtual void CorrectFlipState(bool objectIsFlipped)
    {

    }

    /// <summary>
    /// Builds the final action list. It copies or adopts the given actions, adds subclass extras,
    /// then adds storage and break actions depending on the concrete building type.
    /// </summary>
    public void SetActions(List<BaseObjectAction> objectActions, bool additional = true)
    {
        // True copies into a fresh list; false adopts the caller's list, so the later Adds below
        // also change the caller's list.
        if (additional)
        {
            ObjectActions = new List<BaseObjectAction>();
            ObjectActions.AddRange(objectActions);
        }
        else
        {
            ObjectActions = objectActions;
        }

        AddAdditionalActions();

        // Only entries of the passed list get this building as target; actions appended by
        // AddAdditionalActions are not visited.
        foreach (var objectAction in objectActions)
        {
            if (objectAction is BuildObjectAction)
            {
                (objectAction as BuildObjectAction).TargetObject = this;
            }
        }

        if (this is IStuckWithFullStorageObject)
        {
            ObjectActions.Add(new CancelFullStorageAction());
        }

        // Markets never receive a break action; trading posts get their own break variant.
        if (!(this is MarketObject))
        {
            if (!ObjectActions.Exists(x => x is BreakBuildingAction))
            {
                if (this is TradingPostObject)
                {
                    ObjectActions.Add(new BreakTradingPostAction());
                }
                else
                {
                    ObjectActions.Add(new BreakBuildingAction());
                }
            }
        }

        // Without any build action, every break action is stripped, including one supplied in the
        // template.
        if (!ObjectActions.Exists(x => x is BuildObjectAction))
        {
            ObjectActions.RemoveAll(x => x is BreakBuildingAction);
        }
    }

    protected virtual void AddAdditionalActions()
    {

    }

    public virtual void OnUpgradeAtGame()
    {
        LocalSingletonBehaviour<LevelTaskBuildingController>.I.CheckBuildingTasks();
    }

    public virtual void OnBuildedAtGame()
    {
        LocalSingletonBehaviour<LevelTaskBuildingController>.I.CheckBuildingTasks();
    }

    public virtual void OnBuildedAtStart()
    {
        LocalSingletonBehaviour<LevelTaskBuildingController>.I.CheckBuildingTasks();
    }

    protected virtual IEnumerator DelayStart()
    {
        // Polls once per frame until the game is initialised.
        while (!LocalSingletonBehaviour<GameManager>.I.GameInited)
        {
            yield return null;
        }

        LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();

        if (iconAvailableUpgradeBar != null)
            iconAvailableUpgradeBar.LevelUpgrade = Upgrade;

        // Availability is evaluated only while another level exists; at max level the icon is
        // hidden anyway.
        if (CanUpgrade && iconAvailableUpgradeBar != null && UpgradeBuildingAction != null)
        {
            iconAvailableUpgradeBar.IsAvailable =
                LocalSingletonBehaviour<GameResourceManager>.I.RequiredResourcesExistMaxCharacters(
                    UpgradeBuildingAction.NeedResources);
        }

        UpdateUpgradeIconState();
    }

    protected override void OnResourcesChanged(List<Resource> resources)
    {
        base.OnResourcesChanged(resources);

        // Not gated by CanUpgrade; visibility is decided separately by UpdateUpgradeIconState.
        if (iconAvailableUpgradeBar != null && UpgradeBuildingAction != null)
            iconAvailableUpgradeBar.IsAvailable =
                LocalSingletonBehaviour<GameResourceManager>.I.RequiredResourcesExistMaxCharacters(
                    UpgradeBuildingAction.NeedResources);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);

        UpdateUpgradeIconState();
    }

    protected virtual void UpdateUpgradeIconState()
    {
        if (iconAvailableUpgradeBar)
        {
            // Hidden at max level or while the OverseerController reports this building as having
            // an order queued.
            iconAvailableUpgradeBar.gameObject.SetActive(CanUpgrade &&
                                                         !LocalSingletonBehaviour<OverseerController>.I
                                                             .ObjectInOrder(this));
        }
    }

    protected virtual void OnUpgrade(string actionKey, int upgrade)
    {
        // The controller handles this event by respawning the prefab for the new level.
        OnSuccessUpgrade(this, upgrade);
        UpdateUpgradeIconState();
    }

    protected virtual void PreDestroyBuilding()
    {
        PreSuccessDestroy(this);
    }

    public override bool CanBeUsed()
    {
        return true;
    }

    public void SetHighlight(bool value)
    {
        // When value is true, exactly one of the two sprites shows, chosen by PathBlocked; when
        // false, both are hidden.
        if (selectSprite != null)
            selectSprite.gameObject.SetActive(!PathBlocked && value);

        if (redSelectSprite != null)
            redSelectSprite.gameObject.SetActive(PathBlocked && value);
    }

    protected void TrySetActiveBuildEffect(BaseObjectAction action, bool value)
    {
        // By operator precedence this reads (value && build) || upgrade || repair, so upgrade and
        // repair actions toggle the effect both ways, while a build action only turns it on here.
        if (value && action is BuildObjectAction || action is UpgradeBuildingAction ||
            action is RepairBuildingAction)
        {
            BuildInstanceEffect.SetActive(value);
            // The building's sprites stay hidden while the effect is visible, and reappear when it
            // is switched off.
            foreach (var spriteRenderer in objectSpriteRenderers)
            {
                spriteRenderer.enabled = !value;
            }
        }
        else
        {
            // For any other action, only switching off is honoured, restoring the sprites.
            if (value == false)
            {
                BuildInstanceEffect.SetActive(value);
                foreach (var spriteRenderer in objectSpriteRenderers)
                {
                    spriteRenderer.enabled = !value;
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        // The effect was instantiated without a parent, so destroying the building would not
        // remove it.
        Destroy(buildInstanceEffect);
        base.OnDestroy();
    }
}
