/*
 * Runs a guided tutorial. It first blocks every gameplay object except the second coconut farm. It
 * then leads the player through four stages: selecting that farm, pressing the rebuild action,
 * pressing the work action, and finally a timed hint pointing at the level state panel. Each stage
 * attaches a handler to a controller event and detaches it on the first accepted event. It then
 * hides the current hint and arrow and waits briefly in a coroutine before showing the next arrow
 * and hint. RemoveAllCallbacks undoes the UI blocking and detaches every handler any stage may
 * have attached.
 */
using System.Collections;
using UnityEngine;

public class Tutorial03 : BaseTutorial
{
    #region base-override

    public override void Launch()
    {
        // The base setup runs before any blocking, so the blocking and arrows below are applied on
        // top of it.
        base.Launch();

        // block all objects
        foreach (var obj in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(obj);
        // unblock second farm
        var tutorialFarm = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CoconutFarmObject>("")[1];
        // Blocking everything and then unblocking only the farm at index 1 leaves that farm as the
        // single interactive object. The lookup assumes at least two coconut farms exist.
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(tutorialFarm);

        // show arrow to farm
        MoveArrow(tutorialFarm.transform.position, ArrowSide.Bot, 30f, 15f);

        // show first hint
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_1"),
            new Vector2(0.4f, 0.475f),
            new Vector2(0.4f, 0.475f),
            0f);

        // The handler is attached only after the arrow and hint are shown, so the first selection
        // always arrives with the guidance already visible.
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnCoconutFarmSelected;
    }

    #endregion

    #region base-protected

    protected override void RemoveAllCallbacks()
    {
        // Stopping coroutines first keeps a pending delayed stage from showing arrows or
        // re-attaching handlers after this cleanup has run.
        StopAllCoroutines();

        // Both buttons are blocked during the stages, the upgrade button through its Blocked flag
        // and the back button through BlockUI. They are explicitly unblocked before the handled
        // items are cleared.
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockUI(GamePlayBlockItemUITypes.PanelActionBackButton, "");
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockUI(GamePlayBlockItemUITypes.PanelActionUpgradeButton, "");
        LocalSingletonBehaviour<GamePlayBlockController>.I.ClearHandlingUIItems();

        // unblock whole screen after tutorial
        foreach (var item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI())
            item.Blocked = false;

        // Detaches every stage handler whichever stage was reached. In C#, removing a handler that
        // is not attached has no effect.
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCoconutFarmSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnRebuildActionClicked;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnBuildActionClicked;
    }

    #endregion

    #region actions

    /// <summary>
    /// Receives every selection. A null or non-farm selection is ignored and the handler stays
    /// attached, so the player can retry. A farm selection advances the tutorial and blocks the
    /// farm again.
    /// </summary>
    private void OnCoconutFarmSelected(ISelectableObject coconutFarm)
    {
        if (coconutFarm != null && coconutFarm is CoconutFarmObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker, "");
            HideArrows();
            HideHint(false);
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(coconutFarm as CoconutFarmObject);

            // The next stage waits for the action panel to report updated items, so its buttons
            // can be looked up.
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnCoconutFarmSelected;
        }
    }

    /// <summary>
    /// Detaches immediately, so later item updates cannot start the coroutine a second time.
    /// </summary>
    private void DelayOnCoconutFarmSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCoconutFarmSelected;

        StartCoroutine(IEDelayOnCoconutFarmSelected());
    }

    private IEnumerator IEDelayOnCoconutFarmSelected()
    {
        yield return new WaitForSeconds(0.01f);

        // show arrow to rebuild
        var rebuildButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionRebuildButton, "")[0];
        // Each lookup takes element 0 and assumes the panel currently has that button.
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];
        var upgradeButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton, "")[0];

        // block work and upgrade buttons
        workButton.Blocked = true;
        upgradeButton.Blocked = true;

        var arrowUIRebuild = GetFreeArrowUI();

        // Places the arrow at the button's world position. It then keeps the resulting anchored x
        // and replaces y with 150, so the arrow target stays in the button's column at a fixed
        // height.
        arrowUIRebuild.transform.position = rebuildButton.GetComponent<RectTransform>().position;
        var rebuildButtonPos = new Vector3(arrowUIRebuild.anchoredPosition.x, 150);
        MoveArrowUI(arrowUIRebuild, rebuildButtonPos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);

        // show second hint
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_2"),
            new Vector2(0.7f, 0.34f),
            new Vector2(0.7f, 0.34f),
            0f);

        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnRebuildActionClicked;
    }

    /// <summary>
    /// Any action click advances the tutorial. Neither the action nor the object is checked.
    /// </summary>
    private void OnRebuildActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnRebuildActionClicked;

        HideHint(false);
        HideLastArrow();

        StartCoroutine(IEOnRebuildActionClicked(action, @object));
    }

    private IEnumerator IEOnRebuildActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        yield return new WaitForSeconds(0.1f);

        // show arrow to work
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.PanelActionBackButton, "");
        // The back button is blocked here, which leaves the player unable to leave the panel
        // before pressing work.
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];

        var arrowUIWork = GetFreeArrowUI();

        arrowUIWork.transform.position = workButton.GetComponent<RectTransform>().position;
        var workButtonPos = new Vector3(arrowUIWork.anchoredPosition.x, 150);
        MoveArrowUI(arrowUIWork, workButtonPos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75f, 35f);

        // show third hint
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_3_3"),
            new Vector2(0.45f, 0.34f),
            new Vector2(0.45f, 0.34f),
            0f);

        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnBuildActionClicked;
    }

    private void OnBuildActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnBuildActionClicked;

        HideHint(false);
        HideLastArrow();

        StartCoroutine(IEOnBuildActionClicked(action, @object));
    }

    private IEnumerator IEOnBuildActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        yield return new WaitForSeconds(0.1f);

        // show arrow to timer
        var levelState = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelLevelState, "")[0];

        var arrowUI = GetFreeArrowUI();
        // Offsets the arrow 15 units left of the level state panel. The arrow's resulting anchored
        // position is passed as its own target.
        arrowUI.transform.position = levelState.GetComponent<RectTransform>().position + Vector3.left * 15f;
        MoveArrowUI(arrowUI, arrowUI.anchoredPosition, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Bot, 195f, 35f);

        // show fourth hint
        const float hintTimeS = 3f;
        const float hintX = -430f;

        // Last hint. Its duration hintTimeS (3) is matched only by hand to the literal 3-second
        // wait in IEWaitFinalHint.
        ShowHint(true, LocalizationManager.GetLocalizedString("hint_3_4"),
            new Vector2(0.65f, 1f),
            new Vector2(0.65f, 1f),
            hintX,
            null,
            true,
            hintTimeS);

        StartCoroutine(IEWaitFinalHint());
    }

    private IEnumerator IEWaitFinalHint()
    {
        yield return new WaitForSeconds(3f);

        // Ends the tutorial once the final hint's 3 seconds have passed.
        StopTutorial();
    }

    #endregion
}
