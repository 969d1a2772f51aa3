/*
 * Drives the side panel for whichever building or obstacle is selected. ShowObjectActions stores
 * the object and its action list, slides the panel in, fills in the name, icon and upgrade pips,
 * then calls UpdateItems to build the action buttons and UpdateProgressBar to choose between
 * buttons and a progress bar. Game and GUI events later re-run these refreshes or reselect the
 * object. All of this depends on currentObjectData and actionMode being set first. UpdateItems and
 * UpdateProgressBar call each other, but only full redraws trigger the bar refresh, so the
 * recursion stops after one level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelActions : MonoBehaviour {
    [SerializeField] private TweenAnchoredPosition tween;

    [SerializeField] private TextMeshProUGUI objectNameText;
    [SerializeField] private Image objectIconImage;
    /// <summary>
    /// Pip i is enabled when i + 1 is below the building's Upgrade. For example, upgrade 3 lights
    /// pips 0 and 1, and upgrade 1 lights none.
    /// </summary>
    [SerializeField] private Image[] objectUpgradeImages;

    [SerializeField] private Transform leftButtonsPanel;
    [SerializeField] private Transform rightButtonsPanel;
    [SerializeField] private Transform cancelPanel;

    /// <summary>
    /// Templates are hidden in Start and cloned once per visible action into leftButtonsPanel. The
    /// clones are tracked in items.
    /// </summary>
    [SerializeField] private ObjectActionItemUI workActionTemplate;
    [SerializeField] private ObjectActionItemUI waterActionTemplate;
    [SerializeField] private ObjectActionItemUI repairBungalowActionTemplate;
    [SerializeField] private ObjectActionItemUI sandboxActionTemplate;
    [SerializeField] private ObjectActionItemUI buildActionTemplate;
    [SerializeField] private ObjectActionItemUI noWorkersActionTemplate;

    /// <summary>
    /// These fixed buttons are never cloned. UpdateItems only shows, hides and re-initialises them.
    /// Their clicks go through OnConstActionClick.
    /// </summary>
    [SerializeField] private ObjectActionItemUI upgradeActionItem;
    [SerializeField] private ObjectActionItemUI breakActionItem;
    [SerializeField] private ObjectActionItemUI cancelRebuildActionItem;
    [SerializeField] private ObjectActionItemUI cancelFullStorageActionItem;

    [SerializeField] private Image progressIconImage;
    [SerializeField] private Image progressBarFillImage;

    public enum PanelActionMode {
        Building,
        Obstacle
    }

    public PanelActionMode ActionMode => actionMode;
    /// <summary>
    /// Only ShowObjectActions sets this. Hide leaves it unchanged, so it keeps the last mode while
    /// nothing is shown.
    /// </summary>
    private PanelActionMode actionMode;

    /// <summary>
    /// Both typed properties share currentObjectData and read it with an as-cast. The property
    /// whose type does not match returns null, and setting either one replaces the other.
    /// </summary>
    public BuildingObjectController CurrentBuildingObjectController {
        get {
            return currentObjectData as BuildingObjectController;
        }
        private set {
            currentObjectData = value;
        }
    }
    public ObstacleObject CurrentObstacleObject {
        get {
            return currentObjectData as ObstacleObject;
        }
        private set {
            currentObjectData = value;
        }
    }
    /// <summary>
    /// In Building mode this prefers the controller's built object over its building place, and
    /// throws if the controller has neither. In Obstacle mode it returns the obstacle, which may be
    /// null.
    /// </summary>
    public BaseInObject CurrentBaseInObject {
        get {
            switch(ActionMode) {
                case PanelActionMode.Building:
                    if (CurrentBuildingObjectController == null) {
                        return null;
                    }
                    if (CurrentBuildingObjectController.BaseBuildingObject != null) {
                        return CurrentBuildingObjectController.BaseBuildingObject;
                    } else if (CurrentBuildingObjectController.BuildingPlace != null) {
                        return CurrentBuildingObjectController.BuildingPlace;
                    } else {
                        throw new Exception("wrong current building object controller");
                    }
                case PanelActionMode.Obstacle:
                    return CurrentObstacleObject;
            }
            // Reached only for a value outside the two enum members.
            throw new Exception("unknow action mode");
        }
    }
    public bool CurrentObjectDataExists => currentObjectData != null;

    /// <summary>
    /// Both events start with no-op handlers, so they can be raised without a null check.
    /// </summary>
    public event Action<BaseObjectAction, BaseInObject> OnClick = (a, b) => { };
    public event Action OnItemsUpdated = () => { };
    
    /// <summary>
    /// Clones are matched to actions by reference on every refresh.
    /// </summary>
    private List<ObjectActionItemUI> items = new List<ObjectActionItemUI>();

    private object currentObjectData;

    /// <summary>
    /// Holds the list last passed to ShowObjectActions. Hide sets it to null, which stops
    /// resource-driven refreshes.
    /// </summary>
    private List<BaseObjectAction> currentActions;

    /// <summary>
    /// Keeps the templates inactive so only the clones appear. Each clone is switched on explicitly
    /// after Instantiate.
    /// </summary>
    private void Start() {
        workActionTemplate.gameObject.SetActive(false);
        buildActionTemplate.gameObject.SetActive(false);
        noWorkersActionTemplate.gameObject.SetActive(false);
        waterActionTemplate.gameObject.SetActive(false);
        sandboxActionTemplate.gameObject.SetActive(false);
        repairBungalowActionTemplate.gameObject.SetActive(false);

    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable. This keeps handlers from piling
    /// up over repeated enables.
    /// </summary>
    private void OnEnable() {
        LocalSingletonBehaviour<GameGUIManager>.I.OnObjectProgress += OnObjectProgress;
        LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged += OnResourceChanged;
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessDestroy += OnBuildSuccessDestroy;
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessBuild += OnBuildSuccessBuild;
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade += OnBuildSuccessUpgrade;
        LocalSingletonBehaviour<GameManager>.I.OnObjectIdleWorkStart += OnObjectIdleWorkStart;
        LocalSingletonBehaviour<GameManager>.I.OnObjectIdleWorkStop += OnObjectIdleWorkStop;
        LocalSingletonBehaviour<GameManager>.I.OnObjectSuccessDestroy += OnObjectSuccessDestroy;

        upgradeActionItem.OnClick += OnConstActionClick;
        breakActionItem.OnClick += OnConstActionClick;
        cancelRebuildActionItem.OnClick += OnConstActionClick;
        cancelFullStorageActionItem.OnClick += OnConstActionClick;
    }
    private void OnDisable() {
        // The Inited checks prevent OnDisable from touching a manager singleton that is not
        // initialised.
        if (LocalSingletonBehaviour<GameGUIManager>.Inited) {
            LocalSingletonBehaviour<GameGUIManager>.I.OnObjectProgress -= OnObjectProgress;
        }
        if (LocalSingletonBehaviour<GameManager>.Inited) {
            LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged -= OnResourceChanged;
            LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessDestroy -= OnBuildSuccessDestroy;
            LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessBuild -= OnBuildSuccessBuild;
            LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade -= OnBuildSuccessUpgrade;
            LocalSingletonBehaviour<GameManager>.I.OnObjectIdleWorkStart -= OnObjectIdleWorkStart;
            LocalSingletonBehaviour<GameManager>.I.OnObjectIdleWorkStop -= OnObjectIdleWorkStop;
            LocalSingletonBehaviour<GameManager>.I.OnObjectSuccessDestroy -= OnObjectSuccessDestroy;
        }

        upgradeActionItem.OnClick -= OnConstActionClick;
        breakActionItem.OnClick -= OnConstActionClick;
        cancelRebuildActionItem.OnClick -= OnConstActionClick;
        cancelFullStorageActionItem.OnClick -= OnConstActionClick;
    }

    /// <summary>
    /// The object and mode must be stored before anything else, because UpdateItems and
    /// UpdateProgressBar read them. A built object and a building place both resolve to their
    /// controller, so the panel follows the controller through build, upgrade and destroy. For any
    /// other object type, the previous data and mode are kept.
    /// </summary>
    public void ShowObjectActions(BaseInObject @object, List<BaseObjectAction> objectActions) {
        currentActions = objectActions;

        if (@object is BuildingObject) {
            CurrentBuildingObjectController = (@object as BuildingObject).BuildingObjectController;
            actionMode = PanelActionMode.Building;
        } else if (@object is BuildingPlace) {
            CurrentBuildingObjectController = (@object as BuildingPlace).BuildingObjectController;
            actionMode = PanelActionMode.Building;
        } else if (@object is ObstacleObject) {
            CurrentObstacleObject = @object as ObstacleObject;
            actionMode = PanelActionMode.Obstacle;
        }

        // Hide plays the same tween in reverse.
        tween.PlayForward();

        // The localisation key is "name_" followed by ObjectName. A null object throws here.
        objectNameText.text = LocalizationManager.GetLocalizedString($"name_{@object.ObjectName}");
        if (@object is BuildingObject) {
            objectIconImage.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetObjectPreviewIcon(@object.ObjectName, (@object as BuildingObject).Upgrade);
            for (int i = 0; i < objectUpgradeImages.Length; i++) {
                objectUpgradeImages[i].enabled = (i + 1) < (@object as BuildingObject).Upgrade;
            }
        } else if (@object is BuildingPlace || @object is ObstacleObject) {
            // Places and obstacles always use the level 1 icon and show no pips.
            objectIconImage.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetObjectPreviewIcon(@object.ObjectName, 1);
            for (int i = 0; i < objectUpgradeImages.Length; i++) {
                objectUpgradeImages[i].enabled = false;
            }
        }

        // A full redraw discards every old button, because the selected object may have changed.
        UpdateItems(objectActions, true);
        // This runs for the object exactly as passed. The refresh inside UpdateItems uses
        // CurrentBaseInObject, which for a building place returns the built object when one
        // exists.
        UpdateProgressBar(@object);

        OnItemsUpdated();
    }
    /// <summary>
    /// Clearing the data makes OnObjectProgress, OnResourceChanged and UpdateItems ignore later
    /// events. The existing buttons remain until the next full redraw.
    /// </summary>
    public void Hide() {
        currentObjectData = null;
        currentActions = null;
        tween.PlayReverse();
    }

    private void OnBuildSuccessDestroy(BuildingObjectController objectController) {
        if (CurrentBuildingObjectController == objectController && objectController != null) {
            // An UpgradeValue of 0 means the controller is back to its bare place, so the place is
            // selected. Otherwise the built object is selected.
            BaseInObject @object = objectController.UpgradeValue == 0 ? objectController.BuildingPlace : (BaseInObject) objectController.BaseBuildingObject;
            LocalSingletonBehaviour<InteractObjectController>.I.SelectObject(@object as ISelectableObject);
        }
    }
    private void OnBuildSuccessBuild(BuildingObjectController objectController) {
        if (CurrentBuildingObjectController == objectController && objectController != null) {
            // After a build or upgrade of the shown controller, the built object is selected
            // again.
            LocalSingletonBehaviour<InteractObjectController>.I.SelectObject(objectController.BaseBuildingObject);
        }
    }
    private void OnBuildSuccessUpgrade(BuildingObjectController objectController) {
        if (CurrentBuildingObjectController == objectController && objectController != null) {
            LocalSingletonBehaviour<InteractObjectController>.I.SelectObject(objectController.BaseBuildingObject);
        }
    }

    /// <summary>
    /// Starting or stopping idle work is handled like a progress change, so the panel switches
    /// between the buttons and the bar.
    /// </summary>
    private void OnObjectIdleWorkStop(BaseInObject @object) {
        OnObjectProgress(@object);
    }
    private void OnObjectIdleWorkStart(BaseInObject @object) {
        OnObjectProgress(@object);
    }

    /// <summary>
    /// Resource changes can alter each action's visibility and state, so every button is rebuilt.
    /// The resources list itself is not read.
    /// </summary>
    private void OnResourceChanged(List<Resource> resources) {
        if (currentActions != null) {
            UpdateItems(currentActions, true);
        }
    }

    /// <summary>
    /// On a full redraw, all clones are destroyed and recreated, and the progress bar is refreshed.
    /// Otherwise, clones whose action is still visible are kept and re-initialised. The method
    /// returns early when nothing is selected.
    /// </summary>
    private void UpdateItems(List<BaseObjectAction> objectActions, bool fullRedraw) {
        if (CurrentBaseInObject == null) {
            return;
        }

        if (fullRedraw) {
            foreach (var item in items) {
                Destroy(item.gameObject);
            }
            items = new List<ObjectActionItemUI>();

            // UpdateProgressBar calls back into UpdateItems only with fullRedraw false, so this
            // loop ends after one level.
            UpdateProgressBar(CurrentBaseInObject);
        }

        // Visibility is evaluated again on every refresh. The fixed buttons each take the first
        // visible action of their type.
        var visibleActions = objectActions.Where(x => x.Visible()).ToList();

        var vUpgradeAction = visibleActions.FirstOrDefault(x => x is UpgradeBuildingAction);
        var vBreakAction = visibleActions.FirstOrDefault(x => x is BreakBuildingAction);
        var vCancelRebilAction = visibleActions.FirstOrDefault(x => x is CancelRebuildAction);
        var vCancelFullStorageAction = visibleActions.FirstOrDefault(x => x is CancelFullStorageAction);

        // Destroy is deferred until the end of the frame, so the dead clones are removed from
        // items immediately to stop them from being matched below.
        var itemsToRemove = new List<ObjectActionItemUI>();
        foreach (var item in items) {
            if (!visibleActions.Contains(item.Action)) {
                itemsToRemove.Add(item);
                Destroy(item.gameObject);
            }
        }
        items.RemoveAll(x => itemsToRemove.Contains(x));

        for (int i = 0; i < visibleActions.Count; i++) {
            ObjectActionItemUI currItem = items.FirstOrDefault(x => x.Action == visibleActions[i]);
            if (currItem == null) {
                switch(ActionMode) {
                    case PanelActionMode.Building: {
                            // The no-workers check comes first, so it overrides the action's type.
                            // Actions with no template here, such as upgrade or break, skip to the
                            // next loop pass via continue.
                            if (visibleActions[i].HandleActionNoWorkers) {
                                currItem = Instantiate(noWorkersActionTemplate, leftButtonsPanel);
                            } else if (visibleActions[i] is WorkBuildingAction) {
                                currItem = Instantiate(workActionTemplate, leftButtonsPanel);
                            } else if (visibleActions[i] is BuildObjectAction) {
                                currItem = Instantiate(buildActionTemplate, leftButtonsPanel);
                            } else if(visibleActions[i] is BuyWaterBambooThicketsAction || visibleActions[i] is BuyWaterCoconutFarmAction || visibleActions[i] is BuyWaterJungleAction) {
                                currItem = Instantiate(waterActionTemplate, leftButtonsPanel);
                            } else if (visibleActions[i] is RefreshSandboxAction) {
                                currItem = Instantiate(sandboxActionTemplate, leftButtonsPanel);
                            } else if (visibleActions[i] is RepairBungalowAction) {
                                currItem = Instantiate(repairBungalowActionTemplate, leftButtonsPanel);
                            } else {
                                continue;
                            }

                            break;
                        }
                    case PanelActionMode.Obstacle: {
                            if (visibleActions[i] is BreakObstacleAction) {
                                currItem = Instantiate(workActionTemplate, leftButtonsPanel);
                            } else {
                                continue;
                            }
                            break;
                        }
                }
                currItem.gameObject.SetActive(true);
                // The handler is attached once, when the clone is created. It resolves
                // CurrentBaseInObject at click time, so a reused clone reports the current object.
                currItem.OnClick += (action) => {
                    OnClick(action, CurrentBaseInObject);
                };
                items.Add(currItem);
            }
            // Runs for both new and reused clones, so each button shows the action's current
            // state.
            currItem.Init(visibleActions[i]);
        }
        // Update children order
        for (int i = 0; i < visibleActions.Count; i++) {
            // The sibling index is the action's position in visibleActions, including actions that
            // have no clone. This makes the on-screen order follow the action list.
            ObjectActionItemUI currItem = items.FirstOrDefault(x => x.Action == visibleActions[i]);
            if (currItem != null) {
                currItem.transform.SetSiblingIndex(i);
            }
        }

        upgradeActionItem.gameObject.SetActive(vUpgradeAction != null);
        if (vUpgradeAction != null) {
            upgradeActionItem.Init(vUpgradeAction);
        }
        breakActionItem.gameObject.SetActive(vBreakAction != null);
        // The break button is hidden for a built building whose place has no visible action other
        // than CancelRebuild. For example, if the place offers only CancelRebuild, the break
        // button stays hidden.
        if(vBreakAction != null && CurrentBaseInObject is BuildingObject && !((CurrentBaseInObject as BuildingObject).BuildingObjectController.BuildingPlace.ObjectActions.Exists(x => x.Visible() && !(x is CancelRebuildAction)))) {
            breakActionItem.gameObject.SetActive(false);
        }
        if (vBreakAction != null) {
            breakActionItem.Init(vBreakAction);
        }
        cancelRebuildActionItem.gameObject.SetActive(vCancelRebilAction != null);
        if (vCancelRebilAction != null) {
            cancelRebuildActionItem.Init(vCancelRebilAction);
        }
        // Visibility is read from the action this item already holds from an earlier Init, since
        // this refresh's Init comes after it. The button shows only when the current object
        // reports StuckWithFullStorage.
        cancelFullStorageActionItem.gameObject.SetActive(cancelFullStorageActionItem.Action != null && CurrentBaseInObject != null && CurrentBaseInObject is IStuckWithFullStorageObject && (CurrentBaseInObject as IStuckWithFullStorageObject).StuckWithFullStorage);
        if(vCancelFullStorageAction != null) {
            cancelFullStorageActionItem.Init(vCancelFullStorageAction);
        }
    }

    /// <summary>
    /// Selection is cleared only when the destroyed object is the one shown. For buildings, only
    /// the built object is compared, not the place.
    /// </summary>
    private void OnObjectSuccessDestroy(BaseInObject @object) {
        switch(ActionMode) {
            case PanelActionMode.Building: {
                    if(CurrentBuildingObjectController != null && CurrentBuildingObjectController.BaseBuildingObject == @object) {
                            LocalSingletonBehaviour<InteractObjectController>.I.SelectObject(null);
                            return;
                    }
                    break;
                }
            case PanelActionMode.Obstacle: {
                    if (CurrentObstacleObject == @object) {
                        LocalSingletonBehaviour<InteractObjectController>.I.SelectObject(null);
                    }
                    break;
                }
        }
    }
    private void OnObjectProgress(BaseInObject @object) {
        // Events are ignored while nothing is shown or the panel is inactive. For buildings, a
        // match on either the built object or its place counts.
        if (currentObjectData != null && gameObject.activeInHierarchy) {
            bool found = false;
            switch(ActionMode) {
                case PanelActionMode.Building: {
                        found = CurrentBuildingObjectController.BaseBuildingObject == @object || CurrentBuildingObjectController.BuildingPlace == @object;
                        break;
                    }
                case PanelActionMode.Obstacle: {
                        found = CurrentObstacleObject == @object;
                        break;
                    }
            }
            
            if (found) {
                UpdateProgressBar(@object);
            }
        }
    }

    /// <summary>
    /// The first phase runs when no task progress is pending. It shows the buttons, hides the
    /// cancel panel and refreshes the buttons without a full redraw. The second phase runs while
    /// work is ongoing. It swaps in the cancel panel and restarts the bar coroutine.
    /// </summary>
    private void UpdateProgressBar(BaseInObject @object) {
        switch(ActionMode) {
            case PanelActionMode.Building: {
                    // Update visible and enable for idle work
                    if (@object is IIdleProductionObject) {
                        // An idle-production object whose idle progress is missing, or not meant
                        // for this panel, counts as having no work running.
                        if(@object.TaskProgresses.Count == 0 && ((@object as IIdleProductionObject).IdleProgress == null || !(@object as IIdleProductionObject).ShowInPanelActions)) {
                            leftButtonsPanel.gameObject.SetActive(true);
                            rightButtonsPanel.gameObject.SetActive(true);
                            cancelPanel.gameObject.SetActive(false);

                            if (currentActions != null) {
                                UpdateItems(currentActions, false);
                            } else if (CurrentBaseInObject == @object) {
                                // With no stored action list, the object's own actions are used,
                                // but only when it is the object currently shown.
                                UpdateItems((CurrentBaseInObject as ISelectableObject).ObjectActions, false);
                            }
                        }
                    } else if (@object.TaskProgresses.Count == 0) {
                        leftButtonsPanel.gameObject.SetActive(true);
                        rightButtonsPanel.gameObject.SetActive(true);
                        cancelPanel.gameObject.SetActive(false);
                        if (currentActions != null) {
                            UpdateItems(currentActions, false);
                        } else if (CurrentBaseInObject == @object) {
                            UpdateItems((CurrentBaseInObject as ISelectableObject).ObjectActions, false);
                        }
                    }

                    break;
                }
            case PanelActionMode.Obstacle: {
                    if (@object.TaskProgresses.Count == 0) {
                        leftButtonsPanel.gameObject.SetActive(true);
                        // Obstacles never show the right-hand buttons.
                        rightButtonsPanel.gameObject.SetActive(false);
                        cancelPanel.gameObject.SetActive(false);

                        if (currentActions != null) {
                            UpdateItems(currentActions, false);
                        } else if (CurrentBaseInObject == @object) {
                            UpdateItems((CurrentBaseInObject as ISelectableObject).ObjectActions, false);
                        }
                    }

                    break;
                }
        }

        // The full-storage button is recomputed here. It is forced off below while work is
        // running.
        cancelFullStorageActionItem.gameObject.SetActive(cancelFullStorageActionItem.Action != null && CurrentBaseInObject != null && CurrentBaseInObject is IStuckWithFullStorageObject && (CurrentBaseInObject as IStuckWithFullStorageObject).StuckWithFullStorage);

        if (@object.TaskProgresses.Count > 0 || (@object is IIdleProductionObject && (@object as IIdleProductionObject).ShowInPanelActions && (@object as IIdleProductionObject).IdleProgress != null)) {
            leftButtonsPanel.gameObject.SetActive(false);
            rightButtonsPanel.gameObject.SetActive(false);
            cancelPanel.gameObject.SetActive(true);
            cancelFullStorageActionItem.gameObject.SetActive(false);

            // Every coroutine start below falls inside this branch, so at most one bar coroutine
            // runs at a time.
            StopAllCoroutines();
        }

        // The first task's progress drives the bar. If that progress is null, the cancel panel
        // shows but no fill coroutine starts.
        if (@object.TaskProgresses.Count > 0 && @object.TaskProgresses[0].Item2 != null) {
            StartCoroutine(IEUpdateProgressBar(@object.TaskProgresses[0].Item2));
        } else if (@object is IIdleProductionObject && (@object as IIdleProductionObject).ShowInPanelActions && (@object as IIdleProductionObject).IdleProgress != null) {
            StartCoroutine(IEUpdateProgressBar((@object as IIdleProductionObject).IdleProgress));
        }

    }

    /// <summary>
    /// Fixed buttons forward clicks only in Building mode. In Obstacle mode their clicks do
    /// nothing.
    /// </summary>
    private void OnConstActionClick(BaseObjectAction action) {
        switch(ActionMode) {
            case PanelActionMode.Building: {
                    OnClick(action, CurrentBaseInObject);
                    break;
                }
        }
    }

    /// <summary>
    /// The fill is updated each frame as Time / MaxTime, so Time 30 with MaxTime 120 gives 0.25.
    /// The loop stops once Time reaches MaxTime, leaving the last fill drawn. If Time already
    /// equals MaxTime, the loop never runs.
    /// </summary>
    private IEnumerator IEUpdateProgressBar(IObjectProgress objectProgress) {
        if (objectProgress != null) {
            progressIconImage.sprite = objectProgress.Icon;

            while (objectProgress.Time < objectProgress.MaxTime) {
                progressBarFillImage.fillAmount = objectProgress.Time / objectProgress.MaxTime;

                // The full-storage check is repeated every frame because a running task can get
                // stuck without any event reaching the panel.
                cancelFullStorageActionItem.gameObject.SetActive(cancelFullStorageActionItem.Action != null && CurrentBaseInObject != null && CurrentBaseInObject is IStuckWithFullStorageObject && (CurrentBaseInObject as IStuckWithFullStorageObject).StuckWithFullStorage);
                yield return null;
            }
        }
        cancelFullStorageActionItem.gameObject.SetActive(cancelFullStorageActionItem.Action != null && CurrentBaseInObject != null && CurrentBaseInObject is IStuckWithFullStorageObject && (CurrentBaseInObject as IStuckWithFullStorageObject).StuckWithFullStorage);
    }
}
