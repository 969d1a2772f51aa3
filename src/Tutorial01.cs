/*
 * Runs a scripted walkthrough of the first level as a chain of one-shot event handlers. Each step
 * blocks or unblocks scene objects and UI items through GamePlayBlockController, points an arrow
 * and a localized hint at the next target, and subscribes the next step's handler; that handler
 * detaches itself when it fires. The path goes through two work orders on the first coconut farm,
 * one on a second farm, that farm arriving home, a sale at the trading post, collecting coins and
 * an order on the building place, and may end with a puzzle pick-up before StopTutorial. Steps
 * driven by the action panel pass through PanelActions.OnItemsUpdated and a short coroutine before
 * they read the work button. RemoveAllCallbacks undoes every subscription, coroutine and UI block,
 * whatever step was reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Zalmero.MedievalVillageDefenders;

/// <summary>
/// Launch is the entry point, and each later step is reached only from the handler of the step
/// before it.
/// </summary>
public class Tutorial01 : BaseTutorial
{
    /// <summary>
    /// The first farm returned by GetObjects, chosen in Launch. RemoveAllCallbacks detaches the use
    /// handlers from this object.
    /// </summary>
    private BaseInObject coconutFarmObject1;
    /// <summary>
    /// The farm at index 1, set in OnCoconutFarmAddedInOrder2. CoconutFarm_OnArriveHomeEvent
    /// compares against it by reference and is attached only after this field is set.
    /// </summary>
    private BaseInObject coconutFarmObject2;

    public override void Launch()
    {
        base.Launch();

        // Every object is blocked one by one, and then only the first farm is freed, so among
        // GetAllObjects it is the only one the player can select.
        foreach (BaseInObject obj in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(obj);
        }

        // The result is indexed directly, so the level must contain at least one
        // CoconutFarmObject. Index 0 decides which farm the tutorial uses.
        coconutFarmObject1 = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CoconutFarmObject>(""))[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(coconutFarmObject1);

        MoveArrow(coconutFarmObject1.transform.position, ArrowSide.RightBot, 30, 15);
        // Hint texts are looked up by key, from hint_1_1 to hint_1_17; hint_1_6 is shown in two
        // different steps.
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_1"), new Vector2(0.565f, 0.35f), new Vector2(0.565f, 0.35f), 0, null, false);

        // Selecting an object triggers the next step, and that handler ignores anything that is
        // not a coconut farm.
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnCoconutFarmSelected;

        // Puzzle pick-up stays off until IEWaitFinalHint or RemoveAllCallbacks sets it back to
        // true.
        LocalSingletonBehaviour<PuzzleManager>.I.CanTakePuzzlesOnLevel = false;
    }

    /// <summary>
    /// Runs for every selection. A null or non-farm selection returns without detaching, so the
    /// step keeps waiting for a farm.
    /// </summary>
    private void OnCoconutFarmSelected(ISelectableObject coconutFarmObject)
    {
        if (coconutFarmObject != null && coconutFarmObject is CoconutFarmObject)
        {
            // Detaching first means a second selection cannot run this step again.
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint(false);

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(coconutFarmObject as CoconutFarmObject);

            // The step goes on from the action panel's items-updated event rather than from here,
            // because the next arrow points at the work button taken from that panel.
            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnCoconutFarmSelected;
        }
    }

    /// <summary>
    /// Acts as a one-shot bridge. It detaches from OnItemsUpdated, so later panel refreshes do not
    /// start the coroutine again.
    /// </summary>
    private void DelayOnCoconutFarmSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCoconutFarmSelected;
        StartCoroutine(IEDelayOnCoconutFarmSelected());
    }

    private IEnumerator IEDelayOnCoconutFarmSelected()
    {
        // A 0.01-second scaled wait resumes on a later frame, so the work button's position is
        // read after the panel update that triggered this.
        yield return new WaitForSeconds(0.01f);

        // Takes the first PanelActionWorkButton item, so one must be registered by the time this
        // runs.
        GamePlayBlockItemUI workButton = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton))[0];

        RectTransform localArrow = GetFreeArrowUI();
        // The arrow is first moved onto the button in world space, which lines up its
        // anchoredPosition.x with the button. The target keeps that x and fixes y at 150: an
        // anchored x of 320 gives a target of (320, 150).
        localArrow.position = workButton.GetComponent<RectTransform>().position;
        Vector3 arrowPosition = new Vector3(localArrow.anchoredPosition.x, 150);

        MoveArrowUI(localArrow, arrowPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_2"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);

        // The next step fires when OverseerController raises OnObjectAddedInOrder.
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnCoconutFarmAddedInOrder;
    }

    /// <summary>
    /// The use handlers are attached to whatever object the event passes, with no type check. The
    /// cast in CoconutFarm_OnUseStart expects a CoconutFarmObject.
    /// </summary>
    private void OnCoconutFarmAddedInOrder(BaseInObject coconutFarmObject)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnCoconutFarmAddedInOrder;

        // All objects and UI stay blocked until CoconutFarm_OnUseEnd unblocks them, so the player
        // cannot act while the work runs.
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllUI();

        HideArrows();
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_3"), new Vector2(0.5f, 0.27f), new Vector2(0.5f, 0.27f), 0, null, false);

        coconutFarmObject.OnUseStart += CoconutFarm_OnUseStart;
        coconutFarmObject.OnUseEnd += CoconutFarm_OnUseEnd;
    }

    /// <summary>
    /// Detaches on the first use start and sets the farm's CurrentWater to 0. The "as" cast gives
    /// null for any other type, so this needs the object to be a CoconutFarmObject.
    /// </summary>
    private void CoconutFarm_OnUseStart(BaseInObject coconutFarmObject, BaseObjectAction action)
    {
        coconutFarmObject.OnUseStart -= CoconutFarm_OnUseStart;

        (coconutFarmObject as CoconutFarmObject).CurrentWater = 0;
    }

    /// <summary>
    /// When the work ends, the bulk unblock runs first and the farm is then unblocked by name.
    /// After that the arrow points at the farm for a second order.
    /// </summary>
    private void CoconutFarm_OnUseEnd(BaseInObject coconutFarmObject, BaseObjectAction action)
    {
        coconutFarmObject.OnUseEnd -= CoconutFarm_OnUseEnd;

        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();

        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(coconutFarmObject);

        MoveArrow(coconutFarmObject.transform.position, ArrowSide.RightBot, 30, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_4"), new Vector2(0.565f, 0.35f), new Vector2(0.565f, 0.35f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnCoconutFarmSelected2;
    }

    /// <summary>
    /// Follows the same pattern as OnCoconutFarmSelected for the second order on the same farm.
    /// Only the hint keys and the handlers that follow are different.
    /// </summary>
    private void OnCoconutFarmSelected2(ISelectableObject coconutFarmObject)
    {
        if (coconutFarmObject != null && coconutFarmObject is CoconutFarmObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected2;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint(false);

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(coconutFarmObject as CoconutFarmObject);

            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnCoconutFarmSelected2;
        }
    }

    private void DelayOnCoconutFarmSelected2()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCoconutFarmSelected2;
        StartCoroutine(IEDelayOnCoconutFarmSelected2());
    }

    /// <summary>
    /// Places the arrow the same way as IEDelayOnCoconutFarmSelected: at the work button's x, with
    /// y fixed at 150.
    /// </summary>
    private IEnumerator IEDelayOnCoconutFarmSelected2()
    {
        yield return new WaitForSeconds(0.01f);

        GamePlayBlockItemUI workButton = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton))[0];

        RectTransform localArrow = GetFreeArrowUI();
        localArrow.position = workButton.GetComponent<RectTransform>().position;
        Vector3 arrowPosition = new Vector3(localArrow.anchoredPosition.x, 150);

        MoveArrowUI(localArrow, arrowPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_5"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);

        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnCoconutFarmAddedInOrder2;
    }

    /// <summary>
    /// Unlike after the first order, nothing is blocked here and no use handlers are attached; the
    /// tutorial moves straight on to another farm.
    /// </summary>
    private void OnCoconutFarmAddedInOrder2(BaseInObject coconutFarmObject)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnCoconutFarmAddedInOrder2;

        HideArrows();

        // Index 1 needs at least two farms. It picks a different farm from Launch's index 0 only
        // if GetObjects returns them in the same order both times.
        coconutFarmObject2 = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CoconutFarmObject>(""))[1];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(coconutFarmObject2);

        MoveArrow(coconutFarmObject2.transform.position, ArrowSide.RightTop, 30, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_6"), new Vector2(0.65f, 0.55f), new Vector2(0.65f, 0.55f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnCoconutFarmSelected3;
    }

    /// <summary>
    /// Runs the third select-and-order round, this time for coconutFarmObject2, with the same
    /// filtering as the earlier rounds.
    /// </summary>
    private void OnCoconutFarmSelected3(ISelectableObject coconutFarmObject)
    {
        if (coconutFarmObject != null && coconutFarmObject is CoconutFarmObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected3;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint(false);

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(coconutFarmObject as CoconutFarmObject);

            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnCoconutFarmSelected3;
        }
    }

    private void DelayOnCoconutFarmSelected3()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCoconutFarmSelected3;
        StartCoroutine(IEDelayOnCoconutFarmSelected3());
    }

    private IEnumerator IEDelayOnCoconutFarmSelected3()
    {
        yield return new WaitForSeconds(0.01f);

        GamePlayBlockItemUI workButton = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton))[0];

        RectTransform localArrow = GetFreeArrowUI();
        localArrow.position = workButton.GetComponent<RectTransform>().position;
        Vector3 arrowPosition = new Vector3(localArrow.anchoredPosition.x, 150);

        MoveArrowUI(localArrow, arrowPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);
        // Reuses the hint_1_6 key shown in OnCoconutFarmAddedInOrder2, at a different screen
        // position.
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_6"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);

        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnCoconutFarmAddedInOrder3;
    }

    /// <summary>
    /// Gives control back by unblocking all objects and UI and removing every arrow and hint. The
    /// tutorial then waits for OnArriveHomeEvent.
    /// </summary>
    private void OnCoconutFarmAddedInOrder3(BaseInObject coconutFarmObject)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnCoconutFarmAddedInOrder3;

        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();

        HideArrows();
        HideAllHints();

        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent += CoconutFarm_OnArriveHomeEvent;
    }

    /// <summary>
    /// Fires for any object that arrives home. Only coconutFarmObject2, compared by reference,
    /// moves the tutorial on; any other object leaves the handler attached.
    /// </summary>
    private void CoconutFarm_OnArriveHomeEvent(BaseInObject coconutFarmObject)
    {
        if (coconutFarmObject == coconutFarmObject2)
        {
            LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= CoconutFarm_OnArriveHomeEvent;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(coconutFarmObject2);

            // The level must contain at least one TradingPostObject, and the first one is used.
            BaseInObject tradingPostObject = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TradingPostObject>(""))[0];
            LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(tradingPostObject);

            MoveArrow(tradingPostObject.transform.position, ArrowSide.Bot, 30, 15);
            ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_7"), new Vector2(0.35f, 0.4f), new Vector2(0.35f, 0.4f), 0, null, false);

            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTradingPostSelected;
        }
    }

    /// <summary>
    /// Mirrors the farm selection steps for the trading post. Anything that is not a
    /// TradingPostObject is ignored.
    /// </summary>
    private void OnTradingPostSelected(ISelectableObject tradingPostObject)
    {
        if (tradingPostObject != null && tradingPostObject is TradingPostObject)
        {
            LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
            HideArrows();
            HideHint(false);

            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(tradingPostObject as BaseInObject);

            LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnTradingPostSelected;
        }
    }

    private void DelayOnTradingPostSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTradingPostSelected;
        StartCoroutine(IEDelayOnTradingPostSelected());
    }

    private IEnumerator IEDelayOnTradingPostSelected()
    {
        yield return new WaitForSeconds(0.01f);

        GamePlayBlockItemUI workButton = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton))[0];

        RectTransform localArrow = GetFreeArrowUI();
        localArrow.position = workButton.GetComponent<RectTransform>().position;
        Vector3 arrowPosition = new Vector3(localArrow.anchoredPosition.x, 150);

        MoveArrowUI(localArrow, arrowPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_8"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f), 0, null, false);

        // The next step starts on any action click, and neither the action nor the object is
        // checked.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnSellActionClicked;
    }

    private void OnSellActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;
        // Hides only the most recent arrow, then starts the sell-panel step on a coroutine.
        HideLastArrow();

        StartCoroutine(IEPanelSellOpen());
    }

    private IEnumerator IEPanelSellOpen()
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so this delay runs even when game time is
        // paused or slowed.
        yield return new WaitForSecondsRealtime(0.23f);

        // Every PanelSellButton is blocked, and then only the first PanelSellItemSoldAllButton is
        // freed, so it is the only one of those the player can press.
        foreach (GamePlayBlockItemUI sellButton in LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellButton))
        {
            sellButton.Blocked = true;
        }

        GamePlayBlockItemUI soldAllButton = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellItemSoldAllButton))[0];
        soldAllButton.Blocked = false;

        RectTransform localArrow = GetFreeArrowUI();
        localArrow.position = soldAllButton.GetComponent<RectTransform>().position;
        // The target is the button-aligned anchored position moved 150 down and 50 left, so (200,
        // 400) becomes (150, 250).
        MoveArrowUI(localArrow, localArrow.anchoredPosition - Vector2.up * 150 - Vector2.right * 50, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Bot, -30, 35);

        // The hint's y is read after MoveArrowUI, and it sits 220 below the arrow's anchored y at
        // that moment.
        float hintPositionY = localArrow.anchoredPosition.y - 220;

        ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_9"), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), hintPositionY);

        // Observes the "OnItemSell" notification. The handler below has the same name and stops
        // observing with the same string.
        StartObserveEvent("OnItemSell");
    }

    /// <summary>
    /// Hides the sold-all arrow and shows hint_1_10 with a 3-second duration, together with arrows
    /// on the sell slots and the sold sum. IEWaitPanelSellHint clears them after 3 real seconds.
    /// </summary>
    private void OnItemSell(Notification notification)
    {
        StopObserveEvent("OnItemSell");
        HideLastArrow();

        ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_10"), new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f), 130, null, true, 3f);

        List<GamePlayBlockItemUI> slotButtons = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellSlotButton);
        GamePlayBlockItemUI sum = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellSoldSum))[0];

        // Takes one pooled arrow per PanelSellSlotButton, so the arrow count grows with the slot
        // count. Each arrow is raised 150 above its slot.
        foreach (GamePlayBlockItemUI slotButton in slotButtons)
        {
            RectTransform slotArrow = GetFreeArrowUI();
            slotArrow.position = slotButton.GetComponent<RectTransform>().position;
            MoveArrowUI(slotArrow, slotArrow.anchoredPosition + Vector2.up * 150, new Vector3(0.5f, 0.435f), new Vector2(0.5f, 0.435f), ArrowSide.Top, 210, 35);
        }

        RectTransform sumArrow = GetFreeArrowUI();
        sumArrow.position = sum.GetComponent<RectTransform>().position;
        MoveArrowUI(sumArrow, sumArrow.anchoredPosition, new Vector3(0.5f, 0.435f), new Vector2(0.5f, 0.435f), ArrowSide.Top, 190, 35);

        StartCoroutine(IEWaitPanelSellHint());
    }

    private IEnumerator IEWaitPanelSellHint()
    {
        // Waits 3 real seconds, the same as the 3f duration passed with hint_1_10.
        yield return new WaitForSecondsRealtime(3);

        HideArrows();

        // The sold handler goes on the PanelSell component of the "PanelSell" window, which
        // GetWindow must find both here and in RemoveAllCallbacks.
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>().OnSold += OnPanelSellSold;

        GamePlayBlockItemUI okButton = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelSellOkButton))[0];
        okButton.Blocked = false;

        RectTransform localArrow = GetFreeArrowUI();
        // The 65 offset is added in world space before the move, and the resulting anchored
        // position becomes the arrow's target.
        localArrow.position = okButton.GetComponent<RectTransform>().position + Vector3.up * 65;
        MoveArrowUI(localArrow, localArrow.anchoredPosition, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Top, 0, 35);

        ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_11"), new Vector2(0.6f, 0.5f), new Vector2(0.6f, 0.5f), localArrow.anchoredPosition.y + 200);
    }

    /// <summary>
    /// Unblocks every object and UI item one at a time and again through UnblockAllObjects and
    /// UnblockAllUI. It then blocks only the first BuildingPlace, which IEWaitCoinsHint frees
    /// later.
    /// </summary>
    private void OnPanelSellSold(List<Resource> resourecs)
    {
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>().OnSold -= OnPanelSellSold;

        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects().ForEach(x => LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(x));
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI().ForEach(x => x.Blocked = false);

        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();

        BaseInObject buildingPlace = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>())[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(buildingPlace);

        HideArrows();
        HideAllHints();

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_12"), new Vector2(0.5f, 0.27f), new Vector2(0.5f, 0.27f), 0, null, false);

        // The tutorial moves on only once coins arrive; OnResourcesAdded does the check.
        LocalSingletonBehaviour<GameManager>.I.OnResourcesAdded += OnResourcesAdded;
    }

    /// <summary>
    /// Stays attached through resource batches with no coins. The first batch for which
    /// GetCountResource reports a positive Coin count shows the coin-panel arrow and detaches the
    /// handler.
    /// </summary>
    private void OnResourcesAdded(List<Resource> resources, BaseCharacter worker)
    {
        if (LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Coin, resources) > 0)
        {
            HideHint(false);

            GamePlayBlockItemUI coins = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelResourceCoins))[0];

            RectTransform localArrow = GetFreeArrowUI();
            // Places the arrow 45 left of and 25 above the coin panel, in world units.
            localArrow.position = coins.GetComponent<RectTransform>().position + Vector3.left * 45 + Vector3.up * 25;
            MoveArrowUI(localArrow, localArrow.anchoredPosition, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.RightBot, 75, 35);

            ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_13"), new Vector2(0.5f, 1), new Vector2(0.5f, 1), new Vector2(-200, -275), null, true, 3f);

            StartCoroutine(IEWaitCoinsHint());

            // Detaches after the coroutine starts. The coroutine's 3-second real-time wait matches
            // the hint's 3f duration.
            LocalSingletonBehaviour<GameManager>.I.OnResourcesAdded -= OnResourcesAdded;
        }
    }

    private IEnumerator IEWaitCoinsHint()
    {
        yield return new WaitForSecondsRealtime(3);

        HideArrows();
        HideAllHints();

        // Every object and the VoidHighlightChecker item are blocked again, and then only the
        // building place is freed.
        foreach (BaseInObject obj in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(obj);
        }

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);

        BaseInObject buildingPlace = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>())[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(buildingPlace);

        MoveArrow(buildingPlace.transform.position, ArrowSide.Bot, 45, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_14"), new Vector2(0.7f, 0.5f), new Vector2(0.7f, 0.5f), 0, null, false);

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnBuildingPlaceSelected;
    }

    private void OnBuildingPlaceSelected(ISelectableObject buildingPlace)
    {
        // Unlike the farm and trading-post handlers, this one checks no type, so the first
        // OnObjectSelected event moves the step on whatever it carries.
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnBuildingPlaceSelected;
        HideArrows();
        HideHint(false);

        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayShowBuildingActionHint;
    }

    private void DelayShowBuildingActionHint()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayShowBuildingActionHint;
        StartCoroutine(IEDelayShowBuildingActionHint());
    }

    private IEnumerator IEDelayShowBuildingActionHint()
    {
        // There are two 0.01-second waits between the items-updated event and reading the work
        // button: this one, and a second in IEShowBuildingActionHint after the blocks are applied.
        yield return new WaitForSeconds(0.01f);

        ShowBuildingActionHint();
    }

    private void ShowBuildingActionHint()
    {
        BaseInObject buildingPlace = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>())[0];

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        // The building place is blocked again once its panel is open, as the farms and trading
        // post were after selection.
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(buildingPlace);

        StartCoroutine(IEShowBuildingActionHint());
    }

    private IEnumerator IEShowBuildingActionHint()
    {
        yield return new WaitForSeconds(0.01f);

        GamePlayBlockItemUI workButton = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton))[0];

        RectTransform localArrow = GetFreeArrowUI();
        localArrow.position = workButton.GetComponent<RectTransform>().position;
        Vector3 arrowPosition = new Vector3(localArrow.anchoredPosition.x, 150);

        MoveArrowUI(localArrow, arrowPosition, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, 75, 35);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_15"), new Vector2(0.5f, 0.335f), new Vector2(0.5f, 0.335f), 0, null, false);

        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder += OnBuildingPlaceAddedInOrder;
    }

    /// <summary>
    /// Shows the level-state hint for 5 seconds and blocks all objects. IEWaitFinalHint then acts
    /// after 4 scaled seconds.
    /// </summary>
    private void OnBuildingPlaceAddedInOrder(BaseInObject @object)
    {
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnBuildingPlaceAddedInOrder;
        HideArrows();

        GamePlayBlockItemUI levelState = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelLevelState))[0];

        RectTransform localArrow = GetFreeArrowUI();
        localArrow.position = levelState.GetComponent<RectTransform>().position;
        MoveArrowUI(localArrow, localArrow.anchoredPosition, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.LeftBot, 140, 35);

        ShowHint(true, LocalizationManager.GetLocalizedString("hint_1_16"), new Vector2(0.65f, 1f), new Vector2(0.65f, 1), -330, null, true, 5f);

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockAllObjects();
        StartCoroutine(IEWaitFinalHint());
    }

    private IEnumerator IEWaitFinalHint()
    {
        yield return new WaitForSeconds(4);

        // The puzzle step runs only when the isLORVOZA_Collector setting is true and
        // GetPuzzleStatus reports false for the current level number. Otherwise the tutorial stops
        // here.
        if (GlobalSingletonBehaviour<ProjectSettings>.I.isLORVOZA_Collector && !LocalSingletonBehaviour<PuzzleManager>.I.GetPuzzleStatus(LocalSingletonBehaviour<GameManager>.I.LevelNumber))
        {
            HideArrows();

            BaseInObject puzzle = (LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<PuzzleObject>())[0];
            // Turns puzzle pick-up back on, after Launch turned it off, so the puzzle the arrow
            // points at can be taken.
            LocalSingletonBehaviour<PuzzleManager>.I.CanTakePuzzlesOnLevel = true;

            MoveArrow(puzzle.transform.position, ArrowSide.Bot, 45, 15);
            ShowHint(false, LocalizationManager.GetLocalizedString("hint_1_17"), new Vector2(0.5f, 0.55f), new Vector2(0.5f, 0.55f), 0, null, false);

            LocalSingletonBehaviour<PuzzleManager>.I.OnPuzzleStatusChanged += OnPuzzleStatusChanged;
        }
        else
        {
            StopTutorial();
        }
    }

    /// <summary>
    /// Status changes for other levels are ignored. This handler never detaches itself;
    /// RemoveAllCallbacks removes it.
    /// </summary>
    private void OnPuzzleStatusChanged(int level)
    {
        if (LocalSingletonBehaviour<GameManager>.I.LevelNumber == level)
        {
            StopTutorial();
        }
    }

    /// <summary>
    /// Serves as teardown for any step: it stops coroutines, clears handled UI items, unblocks
    /// every UI item and removes every handler this class attaches. Removing a handler that was
    /// never added leaves a standard event unchanged, so this list works without knowing which step
    /// was reached.
    /// </summary>
    protected override void RemoveAllCallbacks()
    {
        StopAllCoroutines();
        LocalSingletonBehaviour<GamePlayBlockController>.I.ClearHandlingUIItems();

        foreach (GamePlayBlockItemUI item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI())
        {
            item.Blocked = false;
        }

        LocalSingletonBehaviour<PuzzleManager>.I.OnPuzzleStatusChanged -= OnPuzzleStatusChanged;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCoconutFarmSelected;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnCoconutFarmAddedInOrder;
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHomeEvent -= CoconutFarm_OnArriveHomeEvent;
        // Needs Launch to have set coconutFarmObject1, because both lines dereference it.
        coconutFarmObject1.OnUseStart -= CoconutFarm_OnUseStart;
        coconutFarmObject1.OnUseEnd -= CoconutFarm_OnUseEnd;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected2;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCoconutFarmSelected2;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnCoconutFarmAddedInOrder2;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnCoconutFarmAddedInOrder3;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected3;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnCoconutFarmSelected3;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTradingPostSelected;

        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>().OnSold -= OnPanelSellSold;
        LocalSingletonBehaviour<GameManager>.I.OnResourcesAdded -= OnResourcesAdded;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnBuildingPlaceSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayShowBuildingActionHint;
        LocalSingletonBehaviour<OverseerController>.I.OnObjectAddedInOrder -= OnBuildingPlaceAddedInOrder;

        // Turns puzzle pick-up back on, whatever step the tutorial stopped at, undoing Launch's
        // setting.
        LocalSingletonBehaviour<PuzzleManager>.I.CanTakePuzzlesOnLevel = true;
    }
}
