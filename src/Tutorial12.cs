/*
 * Guides the player through two visits to the second bungalow. Launch saves its coin use in
 * savedCurrentCoinUse, sets it to zero, switches on tutorial behaviour with a special offer, and
 * then waits for the bridge to stop being selectable. The flow then runs in this order: select the
 * bungalow, use the work button, wait for the overseer to add it to the order and arrive home, and
 * show a hint until a click or 7 s pass. After that it waits for CoinReady, then selects the
 * bungalow again and uses the work button again. Each handler unsubscribes before the next
 * subscribes, and RemoveAllCallbacks restores the bungalow and detaches every handler.
 */
using UnityEngine;

public class Tutorial12 : BaseTutorial
{
    /// <summary>
    /// The bungalow's coin use from before the tutorial, written back in RemoveAllCallbacks.
    /// </summary>
    private int savedCurrentCoinUse;
    
    public override void Launch()
    {
        base.Launch();
        
        // Index 1 is the second BungalowObject in the block controller's list, so at least two
        // must exist; every later lookup uses the same index, so all steps touch the same
        // bungalow.
        var fishBungalow = (BungalowObject) LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BungalowObject>()[1];
        savedCurrentCoinUse = fishBungalow.CurrentCoinUse;
        
        fishBungalow.CurrentCoinUse = 0;
        fishBungalow.TutorialBehaviour = true;
        fishBungalow.GenerateTutorialSpecialOffer();
        // Stops the bungalow's own coroutines after the offer is made; RemoveAllCallbacks starts
        // its special-offer coroutine again.
        fishBungalow.StopAllCoroutines();

        var obstacleBridge = (ObstacleBridgeObject) LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetObjects<ObstacleBridgeObject>()[0];
        StartCoroutine(WaitForBridge(obstacleBridge));
    }

    private System.Collections.IEnumerator WaitForBridge(ObstacleBridgeObject bridge)
    {
        // Polls once per frame; nothing else in this tutorial starts until bridge.CanSelect turns
        // false.
        while (bridge.CanSelect)
        {
            yield return null;
        }
        
        // Everything is blocked and only the bungalow is unblocked, so it is the only object the
        // player can select.
        foreach (var item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(item);
        }
        
        var bungalow = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BungalowObject>()[1];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(bungalow);

        MoveArrow(bungalow.transform.position, ArrowSide.Bot, offsetY: 30, delay: 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_12_1"), new Vector2(0.5f, 0.6f), new Vector2(0.5f, 0.6f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnOnObjectSelectedBungalow;
    }

    private void OnOnObjectSelectedBungalow(ISelectableObject bungalow)
    {
        // The check is on type only; the selection is the second bungalow because that is the only
        // unblocked object.
        if (bungalow != null && bungalow is BungalowObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnOnObjectSelectedBungalow;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            
            HideArrows();
            HideHint(false);
            
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(bungalow as BungalowObject);
            
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnSelectedBungalow;
        }
    }

    private void DelayOnSelectedBungalow()
    {
        // Unsubscribing first means a later item refresh cannot start a second coroutine.
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnSelectedBungalow;
        
        StartCoroutine(IEDelayOnSelectedBungalow());
    }
    
    private System.Collections.IEnumerator IEDelayOnSelectedBungalow()
    {
        yield return new WaitForSeconds(0.01f);
        
        // Here the work button is index 0 of its list; only the upgrade button is blocked.
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        var upgradeButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton)[0];
        upgradeButton.Blocked = true;
        
        var arrow = GetFreeArrowUI();

        arrow.position = workButton.GetComponent<RectTransform>().position;
        
        var arrowPos = new Vector3(arrow.anchoredPosition.x, 150);
        MoveArrowUI(arrow, arrowPos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75, 35);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_12_2"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);

        // The next step waits for the overseer rather than for a click: the hint and arrow go once
        // the bungalow is added to its order.
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnAddedInOrderBungalow;
    }

    private void OnAddedInOrderBungalow(BaseInObject bungalow)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnAddedInOrderBungalow;
        
        HideHint(false);
        HideLastArrow();
        
        // Arriving home is awaited only after the bungalow is in the order, which keeps the two
        // events in sequence.
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent += OnOnArriveHomeEvent;
    }

    private void OnOnArriveHomeEvent(BaseInObject bungalow)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnOnArriveHomeEvent;
        
        var bungalowObj = (BungalowObject) LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BungalowObject>()[1];
        // TutorialBehaviour is switched off here and again after the click-or-time wait.
        bungalowObj.TutorialBehaviour = false;
        
        HideArrows();
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_12_3"), new Vector2(0.5f, 0.6f), new Vector2(0.5f, 0.6f), 0, null, false);
        StartCoroutine(WaitClickOrTime());
    }
    
    /// <summary>
    /// The hint stays up until the first left click or until 7 s pass; at 60 fps deltaTime is about
    /// 0.0167, so about 420 frames.
    /// </summary>
    private System.Collections.IEnumerator WaitClickOrTime()
    {
        var timeDown = 7.0f;
        
        // The click test runs before the first yield, so a click in the frame this coroutine
        // starts already ends the wait.
        while (timeDown > 0 && !Input.GetMouseButtonDown(0))
        {
            yield return null;
            timeDown -= Time.deltaTime;
        }
        
        HideHint(false);
        HideArrows();

        var bungalow = (BungalowObject) LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BungalowObject>()[1];
        bungalow.TutorialBehaviour = false;

        StartCoroutine(WaitForBungalow(bungalow));
    }
    
    private System.Collections.IEnumerator WaitForBungalow(BungalowObject bungalow)
    {
        // Polls once per frame until the bungalow reports CoinReady, then waits another 0.3 s.
        while (!bungalow.CoinReady)
        {
            yield return null;
        }
        
        yield return new WaitForSeconds(0.3f);
        
        // Stops the bungalow's own coroutines and clears its special offer before the second
        // visit.
        bungalow.StopAllCoroutines();
        bungalow.SpecialOffer = null;
        
        // The bungalow was blocked after the first selection and the others are still blocked from
        // WaitForBridge, so this leaves it the only selectable object.
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(bungalow);

        MoveArrow(bungalow.transform.position, ArrowSide.Bot, offsetY: 30, delay: 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_12_4"), new Vector2(0.5f, 0.6f), new Vector2(0.5f, 0.6f), 0, null, false);

        // A separate handler chain is used, so the second panel step shows hint_12_5 and ends on
        // an action click instead of waiting for the overseer.
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnOnObjectSelectedBungalow2;
    }
    
    private void OnOnObjectSelectedBungalow2(ISelectableObject bungalow)
    {
        if (bungalow != null && bungalow is BungalowObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnOnObjectSelectedBungalow2;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            
            HideArrows();
            HideHint(false);
            
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(bungalow as BungalowObject);
            
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnSelectedBungalow2;
        }
    }

    private void DelayOnSelectedBungalow2()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnSelectedBungalow2;
        
        StartCoroutine(IEDelayOnSelectedBungalow2());
    }
    
    private System.Collections.IEnumerator IEDelayOnSelectedBungalow2()
    {
        // The 0.01 s wait makes the buttons be read on a later frame than the update event.
        yield return new WaitForSeconds(0.01f);
        
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
        var upgradeButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton)[0];
        upgradeButton.Blocked = true;
        
        var arrow = GetFreeArrowUI();

        arrow.position = workButton.GetComponent<RectTransform>().position;
        
        var arrowPos = new Vector3(arrow.anchoredPosition.x, 150);
        MoveArrowUI(arrow, arrowPos, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75, 35);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_12_5"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnOnActionClicked;
    }

    private void OnOnActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnOnActionClicked;
        
        // Any action click ends the tutorial, whichever action it was.
        StopTutorial();
    }
    
    protected override void RemoveAllCallbacks()
    {
        StopAllCoroutines();
        LocalSingletonBehaviour<GamePlayBlockController>.I.ClearHandlingUIItems();

        foreach (var ui in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI())
        {
            ui.Blocked = false;
        }
        
        // Restores the bungalow whatever step was reached; this needs index 1 to exist when the
        // tutorial stops.
        var fishBungalow = (BungalowObject) LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BungalowObject>()[1];
        fishBungalow.CurrentCoinUse = savedCurrentCoinUse;
        fishBungalow.TutorialBehaviour = false;
        fishBungalow.StartSpecialOfferCoroutine();
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnOnObjectSelectedBungalow;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnSelectedBungalow;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnAddedInOrderBungalow;
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= OnOnArriveHomeEvent;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnOnObjectSelectedBungalow2;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnSelectedBungalow2;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnOnActionClicked;
    }
}
