/*
 * Routes player clicks, hovers and action-button presses on in-game objects. A click on a
 * selectable object goes through SelectObject, which moves the highlight, raises OnObjectSelected
 * through the SelectedObject setter and asks GameGUIManager to show the object's actions. A click
 * on a simple object goes straight to OverseerController with that object's single action. Hover
 * keeps one highlighted object apart from the selection. Action buttons report back through
 * OnInteractActionClicked, which handles cancel and rebuild actions in place or hands the action
 * to the overseer and clears the selection. GamePlayBlockController can veto both clicks and
 * hovers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Обрабатывает ивенты взаимодействия игрока с объектами
/// </summary>
public class InteractObjectController : LocalSingletonBehaviour<InteractObjectController> {

    // Выбранный игроком объект
    private ISelectableObject selectedObject;
    /// <summary>
    /// Setting this always raises OnObjectSelected, even for null or an unchanged value, so
    /// listeners also hear about deselection.
    /// </summary>
    public ISelectableObject SelectedObject {
        get {
            return (this.selectedObject);
        }
        set {
            this.selectedObject = value;
            this.OnObjectSelected(this.selectedObject);
        }
    }

    private BuildingObjectController selectedBOC;

    /// <summary>
    /// Starts with an empty handler so the setter can invoke it without a null check.
    /// </summary>
    public event Action<ISelectableObject> OnObjectSelected = (a) => { };

    // Объект, на который наведен курсор
    private ISelectableObject hoveredObject;
    public ISelectableObject HoveredObject {
        get => this.hoveredObject;
        set {
            this.hoveredObject = value;
        }
    }

    // Действия доступные выбранному объекту
    private List<BaseObjectAction> currentObjectActions = new List<BaseObjectAction>();

    // Предыдущие действия выбранного объекта
    private Queue<List<BaseObjectAction>> previousObjectActions = new Queue<List<BaseObjectAction>>();

    /// <summary>
    /// Raised for every GUI action button before any built-in handling, with the action and the
    /// object it belongs to.
    /// </summary>
    public event Action<BaseObjectAction, BaseInObject> OnActionClicked = (a, b) => { };

    /// <summary>
    /// Subscribes to the GUI's action-button event; without this OnInteractActionClicked never
    /// runs.
    /// </summary>
    public override void DoAwake() {
        LocalSingletonBehaviour<GameGUIManager>.I.OnButtonObjectActionClicked += this.OnInteractActionClicked;
    }

    /// <summary>
    /// Нажато на объект
    /// </summary>
    public void OnClickObject(BaseInObject @object) {

        // Blocked objects ignore clicks. A null click skips this check and matches neither branch
        // below, so it does nothing.
        if (@object != null && LocalSingletonBehaviour<GamePlayBlockController>.I.ObjectBlocked(@object)) {
            return;
        }

        if (@object is ISelectableObject) {

            if ((@object as ISelectableObject).CanSelect == false) {
                return;
            }

            // Clicking the object that is already selected toggles it off.
            if (@object == this.SelectedObject) {
                this.SelectObject(null);
                return;
            }

            this.SelectObject(@object as ISelectableObject);

            return;
        }

        // Only objects that are simple but not selectable reach here; they are never selected and
        // are given to the overseer with their single Action.
        if (@object is ISimpleObject) {
            LocalSingletonBehaviour<OverseerController>.I.InteractWithObject(@object, (@object as ISimpleObject).Action);
        }
    }

    /// <summary>
    /// Навели на объект
    /// </summary>
    public void OnHoverObject(BaseInObject @object) {

        // Hovering an object that refuses selection is ignored, so the current highlight and
        // action info stay as they were.
        if (@object is ISelectableObject && (@object as ISelectableObject).CanSelect == false) {
            return;
        }

        // Turn off the old hover highlight, except when that object is also the selection, which
        // must stay lit.
        if (this.HoveredObject != null && this.HoveredObject != this.SelectedObject) {
            this.HoveredObject.SetHighlight(false);
        }

        // Clears HoveredObject unless it is the current selection, in which case it keeps pointing
        // at the selected object until another selectable object is hovered.
        if (this.SelectedObject == null) {
            this.HoveredObject = null;
        }
        else if (this.SelectedObject != this.HoveredObject) {
            this.HoveredObject = null;
        }

        // Если навели на объект
        if (@object is ISelectableObject && @object != this.SelectedObject) {
            this.HoveredObject = @object as ISelectableObject;
        }

        // A blocked hover target is dropped before it is highlighted, and the early return leaves
        // the action info untouched.
        if (this.HoveredObject is BaseInObject && LocalSingletonBehaviour<GamePlayBlockController>.I.ObjectBlocked(this.HoveredObject as BaseInObject)) {
            this.HoveredObject = null;
            return;
        }

        if (this.HoveredObject != null) {
            this.HoveredObject.SetHighlight(true);
        }

        // Если наведен объект
        if (@object is ISimpleObject) {
            // Action info follows the object under the cursor, not the highlight: simple objects
            // show their one action, a null hover hides the panel, and selectable objects leave it
            // as it is.
            LocalSingletonBehaviour<GameGUIManager>.I.ShowActionInfo((@object as ISimpleObject).Action, @object);
        }
        else if (@object == null) {
            LocalSingletonBehaviour<GameGUIManager>.I.HideActionInfo();
        }
    }

    /// <summary>
    /// Выбрать объект на рабочей карте
    /// </summary>
    public void SelectObject(ISelectableObject @object) {

        // Turn off the previous selection first; the setter below then raises OnObjectSelected
        // with the new value.
        if (this.SelectedObject != null) {
            this.SelectedObject.SetHighlight(false);
        }

        this.SelectedObject = @object;

        // Объект выбран
        if (this.SelectedObject != null) {

            this.SelectedObject.SetHighlight(true);

            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("building_selected");

            if (this.SelectedObject is BaseInObject) {

                // Selecting an object whose PathBlocked flag is set reports it to the overseer,
                // passing the town hall's base building and the object's node.
                if ((this.SelectedObject as BaseInObject).PathBlocked) {
                    LocalSingletonBehaviour<OverseerController>.I.OnPathBlocked(LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject, (this.SelectedObject as BaseInObject).Node, this.SelectedObject as BaseInObject);
                }
            }

            this.currentObjectActions = this.SelectedObject.ObjectActions;

            // For a building with a BuildingPlace, the place's CancelRebuildAction is reset to
            // Rebuild = false on every selection; BreakBuildingAction sets it back to true.
            if (this.SelectedObject is BuildingObject && (@object as BuildingObject).BuildingObjectController.BuildingPlace != null) {
                ((@object as BuildingObject).BuildingObjectController.BuildingPlace.ObjectActions.FirstOrDefault((a) => a is CancelRebuildAction) as CancelRebuildAction).Rebuild = false;
            }

            LocalSingletonBehaviour<GameGUIManager>.I.ShowObjectActions(this.SelectedObject.ObjectActions, @object as BaseInObject);
        }
        else {
            // Deselecting hands the GUI an empty action list.
            this.currentObjectActions = new List<BaseObjectAction>();
            LocalSingletonBehaviour<GameGUIManager>.I.ShowObjectActions(this.currentObjectActions);
        }
    }

    /// <summary>
    /// Нажата кнопка действия объекта
    /// </summary>
    private void OnInteractActionClicked(BaseObjectAction action, BaseInObject @object) {

        this.OnActionClicked(action, @object);

        // Cancelling a full-storage stall stops the object's current use and clears its stuck
        // flag; the selection stays.
        if (action is CancelFullStorageAction && @object is IStuckWithFullStorageObject) {

            @object.CancelUsing();
            @object.AbortUse();

            (@object as IStuckWithFullStorageObject).StuckWithFullStorage = false;
        }
        else if (action is CancelRebuildAction) {
            // CancelRebuildAction only shows the building's own actions again.
            LocalSingletonBehaviour<GameGUIManager>.I.ShowObjectActions((@object as BuildingObject).ObjectActions, @object);
        }
        else if (action is BreakBuildingAction && (@object as BuildingObject).BuildingObjectController.BuildingPlace != null) {
            ((@object as BuildingObject).BuildingObjectController.BuildingPlace.ObjectActions.FirstOrDefault((a) => a is CancelRebuildAction) as CancelRebuildAction).Rebuild = true;

            // Breaking a building that has a BuildingPlace does not go to the overseer. It sets
            // the place's CancelRebuildAction to Rebuild = true, shows the place's actions and
            // keeps the selection.
            LocalSingletonBehaviour<GameGUIManager>.I.ShowObjectActions((@object as BuildingObject).BuildingObjectController.BuildingPlace.ObjectActions, @object);
        }
        else {

            // Actions flagged HandleActionNoWorkers are carried out by the object itself and keep
            // the selection open.
            if (action.HandleActionNoWorkers) {
                @object.HandleNoWorkersAction(action);
                return;
            }

            // All other actions go to the overseer and the selection is cleared.
            LocalSingletonBehaviour<OverseerController>.I.InteractWithObject(@object, action);
            this.SelectObject(null);
        }
    }
}
