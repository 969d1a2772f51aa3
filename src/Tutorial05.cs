/*
 * Runs a tutorial step around the market. On launch it blocks every gameplay object except the
 * first market, then points an arrow and a hint at it and waits for the player to select it.
 * Selecting it starts a wait for the action panel to refresh its items. A short coroutine then
 * blocks two panel buttons and points a UI arrow at the third. Each handler unsubscribes itself
 * before the next is subscribed, so the steps run in a fixed chain that ends on any action click,
 * and RemoveAllCallbacks detaches all of them at whatever step was reached.
 */
using UnityEngine;

public class Tutorial05 : BaseTutorial
{
    public override void Launch()
    {
        base.Launch();

        // Everything is blocked first and only the market is unblocked after, so the market is the
        // only object left open to the player.
        foreach (var item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(item);
        }
        
        // Takes the first market in the block controller's list; indexing throws if the list holds
        // no MarketObject.
        var marketObject = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<MarketObject>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(marketObject);

        MoveArrow(marketObject.transform.position, ArrowSide.Bot, offsetY: 50, delay: 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_5_1"), new Vector2(0.475f, 0.55f), new Vector2(0.475f, 0.55f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnMarketObjectSelected;
    }

    private void OnMarketObjectSelected(ISelectableObject marketObject)
    {
        // The event fires for every selection; a null or non-market selection is ignored and
        // leaves this handler subscribed.
        if (marketObject != null && marketObject is MarketObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnMarketObjectSelected;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            
            HideArrows();
            HideHint(false);
            
            // Once selected, the market is blocked again, so every object stays blocked while the
            // panel step runs.
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(marketObject as MarketObject);

            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnMarketSelected;
        }
    }

    private void DelayOnMarketSelected()
    {
        // Unsubscribing first means a later item refresh cannot start a second coroutine.
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnMarketSelected;
        
        StartCoroutine(IEDelayOnMarketSelected());
    }
    
    private System.Collections.IEnumerator IEDelayOnMarketSelected()
    {
        // The 0.01 s wait makes the buttons be read on a later frame than the update event.
        yield return new WaitForSeconds(0.01f);
        
        // The PanelActionWorkButton list must hold at least three items: indexes 0 and 1 are
        // blocked, and index 2 gets the arrow.
        var cancelButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        var submitButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[1];
        cancelButton.Blocked = true;
        submitButton.Blocked = true;
        
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[2];
        
        var arrow = GetFreeArrowUI();

        // Placing the arrow on the button's world position first makes its anchoredPosition.x line
        // up with the button before y is replaced by 150.
        arrow.position = workButton.GetComponent<RectTransform>().position;
        
        var arrowPos = new Vector3(arrow.anchoredPosition.x, 150);
        MoveArrowUI(arrow, arrowPos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75, 35);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_5_2"), new Vector2(0.56f, 0.34f), new Vector2(0.56f, 0.34f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnWorkActionClicked;
    }

    private void OnWorkActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkActionClicked;
        // Any action click ends the step, whichever action it was.
        StopTutorial();
    }
    
    protected override void RemoveAllCallbacks()
    {
        // Also stops a pending panel coroutine; removing a handler that is not subscribed has no
        // effect in C#, so every step's handler can be removed here.
        StopAllCoroutines();
        LocalSingletonBehaviour<GamePlayBlockController>.I.ClearHandlingUIItems();
        
        foreach (var ui in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI())
        {
            ui.Blocked = false;
        }

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnMarketObjectSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnMarketSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkActionClicked;
    }
}
