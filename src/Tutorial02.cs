/*
 * Runs the second tutorial as a chain of one-shot steps that point the player at the worker
 * counter, the town hall, a building place, the cleaning shop, the trading post and its sell
 * panel, and the coconut farm's upgrade button, then stop. Each step points an arrow, shows a hint
 * and subscribes one handler to an InteractObjectController, PanelActions, PanelSell or observed
 * notification event. That handler removes itself, changes what GamePlayBlockController blocks and
 * starts the coroutine for the next step. All steps share GamePlayBlockController's block state,
 * which each step narrows to the one object or button it wants clicked. RemoveAllCallbacks stops
 * the coroutines and detaches every handler when the tutorial is torn down mid-way.
 */
using System.Collections;
using RENDATIA;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class Tutorial02 : BaseTutorial
{
    /// <summary>
    /// Holds the PanelSellButton items that IEPanelSellOpen blocks, so OnPanelSold can unblock
    /// those same items after the sale; AddRange appends to the list and the shown code never
    /// clears it.
    /// </summary>
    private List<GamePlayBlockItemUI> blockedSellUI = new List<GamePlayBlockItemUI>();
    
    /// <summary>
    /// Blocks every gameplay object before pointing anywhere, so later steps only need to unblock
    /// the single object they want selected.
    /// </summary>
    public override void Launch()
    {
        base.Launch();

        foreach (var item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(item);
        }

        // Indexes the first match, so at least one CountWorkersText UI item must exist when the
        // tutorial launches; every later [0] lookup carries the same requirement.
        var blokedCounter = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.CountWorkersText, "")[0];

        MoveArrow(blokedCounter.transform.position, ArrowSide.Bot, 45f, 15f);
        
        // The trailing 4f equals the 4-second wait in IEWaitWorkersHint, so this hint and the
        // arrow go away at about the same time.
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_2_1"), new Vector2(0.6f, 0.7f), new Vector2(0.6f, 0.7f), 0f, null, true, 4f);

        StartCoroutine(IEWaitWorkersHint());
    }

    /// <summary>
    /// Runs after Launch's counter hint: it waits 4 s, clears the arrow, pauses 0.3 s, then
    /// unblocks only the first TownHallObject and subscribes OnTownHallSelected.
    /// </summary>
    IEnumerator IEWaitWorkersHint()
    {
        yield return new WaitForSeconds(4f);

        HideArrows();
        
        yield return new WaitForSeconds(0.3f);
        
        var townHallBase = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TownHallObject>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(townHallBase);
        MoveArrow(townHallBase.transform.position, ArrowSide.Bot, 45f, 15f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_2"), startAnchorPosition: new Vector2(0.55f, 0.55f), endAnchorPosition: new Vector2(0.55f, 0.55f), autoHideTime: 1f);
        
        // Subscribed only after the town hall is unblocked, so a selection that reaches this
        // handler can only come from an object left selectable.
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTownHallSelected;
    }
    
    /// <summary>
    /// Null selections and selections that are not a TownHallObject return without unsubscribing,
    /// so this step keeps waiting until the town hall itself is chosen.
    /// </summary>
    private void OnTownHallSelected(ISelectableObject townHall)
    {
        if (townHall != null)
        {
            if (townHall is TownHallObject)
            {
                LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTownHallSelected;
                
                // Blocks the VoidHighlightChecker UI type and then the town hall, so the town hall
                // cannot be chosen again while the next step runs.
                LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
                
                HideArrows();
                HideHint();
                
                LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(townHall as BaseInObject);
                // Waits for the actions panel to refresh its items before looking up its work
                // button, because the lookup in IEOnTownHallSelected1 indexes the first
                // PanelActionWorkButton.
                LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnTownHallSelected1;
            }
        }
    }

    /// <summary>
    /// Removes itself first, so a second OnItemsUpdated from the same panel does not start a second
    /// copy of the coroutine.
    /// </summary>
    private void DelayOnTownHallSelected1()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTownHallSelected1;
        
        StartCoroutine(IEOnTownHallSelected1());
    }

    /// <summary>
    /// The 0.01 s wait moves the lookup to a later frame than the OnItemsUpdated callback.
    /// </summary>
    IEnumerator IEOnTownHallSelected1()
    {
        yield return new WaitForSeconds(0.01f);
        
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];

        // Puts a free UI arrow on the button's world position, then reads back its anchored x.
        var rect = GetFreeArrowUI();
        
        rect.transform.position = workButton.GetComponent<RectTransform>().position;

        // Keeps the arrow's anchored x and sets y to 150; an arrow whose anchored position is
        // (320, 40) ends at (320, 150).
        var endPos = new Vector3(rect.anchoredPosition.x, 150f);
        
        MoveArrowUI(rect, endPos, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, rotateZ: 75f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_3"), startAnchorPosition: new Vector2(0.475f, 0.34f), endAnchorPosition: new Vector2(0.475f, 0.34f), autoHideTime: 1f);
        
        // OnActionClicked passes any action and object, and the handler does not check which one,
        // so the first action click of any kind moves the tutorial on.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnHireWorkerActionClicked;
    }

    private void OnHireWorkerActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnHireWorkerActionClicked;
        
        // The work button stays blocked until OnBuildingPlaceSelected unblocks it for the building
        // place's panel.
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.PanelActionWorkButton);
        
        HideHint();
        HideLastArrow();
        
        StartCoroutine(IEOnHireWorkerActionClicked(action, @object));
    }

    /// <summary>
    /// After 0.1 s, unblocks the first BuildingPlace, the only object selectable at this point, and
    /// waits for it to be selected.
    /// </summary>
    IEnumerator IEOnHireWorkerActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        yield return new WaitForSeconds(0.1f);
        
        var buildingPlace = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(buildingPlace);
        MoveArrow(buildingPlace.transform.position, ArrowSide.RightTop, 45f, 15f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_4"), startAnchorPosition: new Vector2(0.6f, 0.6f), endAnchorPosition: new Vector2(0.6f, 0.6f), autoHideTime: 1f);
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnBuildingPlaceSelected;
    }

    /// <summary>
    /// Unlike OnTownHallSelected, this handler does no type check: the first selection of any kind
    /// advances the step.
    /// </summary>
    private void OnBuildingPlaceSelected(ISelectableObject buildingPlace)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnBuildingPlaceSelected;
        
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockUI(GamePlayBlockItemUITypes.PanelActionWorkButton);
        HideLastArrow();
        
        // The cast yields null for a selection that is not a BaseInObject; in that case the object
        // passed to BlockObject is null.
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(buildingPlace as BaseInObject);
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayBuildingPlaceSelected;
    }

    private void DelayBuildingPlaceSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayBuildingPlaceSelected;
        
        StartCoroutine(IEBuildingPlaceSelected());
    }

    /// <summary>
    /// Looks up the first BuildingPlace again instead of using the selected object, and blocks it
    /// before placing the arrow with the same pattern as IEOnTownHallSelected1.
    /// </summary>
    IEnumerator IEBuildingPlaceSelected()
    {
        yield return new WaitForSeconds(0.01f);
        
        var buildingPlace = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<BuildingPlace>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(buildingPlace);
        
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];

        var rect = GetFreeArrowUI();
        
        rect.transform.position = workButton.GetComponent<RectTransform>().position;

        var endPos = new Vector3(rect.anchoredPosition.x, 150f);
        
        MoveArrowUI(rect, endPos, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, rotateZ: 75f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_5"), startAnchorPosition: new Vector2(0.475f, 0.34f), endAnchorPosition: new Vector2(0.475f, 0.34f), autoHideTime: 1f);
        
        // The next action click on the building place's panel is handled by
        // OnBuildCleaningShopActionClicked.
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnBuildCleaningShopActionClicked;
    }

    /// <summary>
    /// Releases the player: it clears the arrows and hints, then unblocks every object and UI item,
    /// both through the controller's bulk calls and item by item, before polling for the next goal.
    /// </summary>
    private void OnBuildCleaningShopActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnBuildCleaningShopActionClicked;
        
        HideArrows();
        HideAllHints();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();

        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects().ForEach(x =>
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(x);
        });
        
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI().ForEach(x =>
        {
            x.Blocked = false;
        });
        
        StartCoroutine(IEWaitGreenCoconutAndFreeWorker());
    }

    /// <summary>
    /// Free-play wait. It polls every 0.2 s until the town hall reports at least one worker, at
    /// least one GreenCoconut is in stock and a CleaningShopObject is registered.
    /// </summary>
    IEnumerator IEWaitGreenCoconutAndFreeWorker()
    {
        // Starts as null, so the loop body runs at least once; the shop is looked up only after
        // the first 0.2 s wait.
        BaseInObject cleaningShop = null;

        // Requires the town hall controller's BaseBuildingObject to be a TownHallObject, because
        // CountWorkers is read on the result of the cast. For example, with 1 worker and 2
        // coconuts but no shop yet, the loop keeps polling.
        while ((LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject as TownHallObject)
                   .CountWorkers < 1 ||
               LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.GreenCoconut,
                   LocalSingletonBehaviour<GameResourceManager>.I.Resources) < 1 || cleaningShop == null)
        {
            yield return new WaitForSeconds(0.2f);
            var objects = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CleaningShopObject>();
            if (objects.Count > 0)
            {
                cleaningShop = objects[0];
            }
        }
        
        // Blocks every object again and then unblocks only the found shop, so the next selection
        // can only come from the shop.
        foreach (var item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(item);
        }

        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(cleaningShop);
        MoveArrow(cleaningShop.transform.position, ArrowSide.LeftBot, 45f, 15f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_6"), startAnchorPosition: new Vector2(0.45f, 0.25f), endAnchorPosition: new Vector2(0.45f, 0.25f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnCleaningShopSelected;
    }

    /// <summary>
    /// Like OnBuildingPlaceSelected, this takes any selection, hides the arrow and waits for the
    /// panel refresh before pointing at the work button.
    /// </summary>
    private void OnCleaningShopSelected(ISelectableObject cleaningShop)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCleaningShopSelected;
        
        HideLastArrow();
        
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(cleaningShop as BaseInObject);
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayCleaningShopSelected;
    }

    private void DelayCleaningShopSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayCleaningShopSelected;
        
        StartCoroutine(IECleaningShopSelected());
    }

    /// <summary>
    /// Uses the same arrow pattern as IEOnTownHallSelected1; hint_2_7 has no autoHideTime argument,
    /// and OnWorkCleaningShopActionClicked hides it with HideAllHints.
    /// </summary>
    IEnumerator IECleaningShopSelected()
    {
        yield return new WaitForSeconds(0.01f);
        
        var cleaningShop = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CleaningShopObject>()[0];
        
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(cleaningShop);
        
        var workButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];

        var rect = GetFreeArrowUI();
        
        rect.transform.position = workButton.GetComponent<RectTransform>().position;

        var endPos = new Vector3(rect.anchoredPosition.x, 150f);
        
        MoveArrowUI(rect, endPos, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, rotateZ: 75f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_7"), startAnchorPosition: new Vector2(0.475f, 0.34f), endAnchorPosition: new Vector2(0.475f, 0.34f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnWorkCleaningShopActionClicked;
    }
    
    /// <summary>
    /// After the shop's action click, nothing new is unblocked here; the next step waits on
    /// resources rather than input.
    /// </summary>
    private void OnWorkCleaningShopActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkCleaningShopActionClicked; 

        HideArrows();
        HideAllHints();
        StartCoroutine(IEWaitCoconutPulpAndFreeWorker());
    }

    /// <summary>
    /// Polls every frame (yield null) until the town hall reports at least one worker and at least
    /// one CoconutPulp is in stock; only then does the trading post become selectable.
    /// </summary>
    IEnumerator IEWaitCoconutPulpAndFreeWorker()
    {
        while ((LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject as TownHallObject)
                   .CountWorkers < 1 ||
               LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.CoconutPulp,
                   LocalSingletonBehaviour<GameResourceManager>.I.Resources) < 1)
        {
            yield return null;
        }

        var tradingPost = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TradingPostObject>()[0];
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(tradingPost);
        MoveArrow(tradingPost.transform.position, ArrowSide.Left, 45f, 15f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_8"), startAnchorPosition: new Vector2(0.465f, 0.57f), endAnchorPosition: new Vector2(0.465f, 0.57f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTradingPostSelected;
    }

    /// <summary>
    /// Takes any selection, blocks it and defers the work-button lookup until the panel refresh, as
    /// the earlier selection handlers do.
    /// </summary>
    private void OnTradingPostSelected(ISelectableObject tradingPost)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;
        
        HideLastArrow();
        
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(tradingPost as BaseInObject);
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayTradingPostSelected;
    }

    private void DelayTradingPostSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayTradingPostSelected;
        
        StartCoroutine(IETradingPostSelected());
    }

    /// <summary>
    /// Points at the first PanelActionWorkButton with the same arrow pattern, but hides the current
    /// hint instead of showing a new one.
    /// </summary>
    IEnumerator IETradingPostSelected()
    {
        yield return new WaitForSeconds(0.01f);
        
        var sellButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton, "")[0];

        var rect = GetFreeArrowUI();
        
        rect.transform.position = sellButton.GetComponent<RectTransform>().position;

        var endPos = new Vector3(rect.anchoredPosition.x, 150f);
        
        MoveArrowUI(rect, endPos, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, rotateZ: 75f);
        
        HideHint();
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnSellActionClicked;
    }

    /// <summary>
    /// Clears the arrows and hints, then opens the sell-panel step.
    /// </summary>
    private void OnSellActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;
        
        HideArrows();
        HideAllHints();
        
        StartCoroutine(IEPanelSellOpen());
    }
    
    /// <summary>
    /// Realtime wait, so the 0.2 s passes even when Time.timeScale is 0 while the sell window is
    /// open.
    /// </summary>
    IEnumerator IEPanelSellOpen()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        
        var sellButtons = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelSellButton, "");

        foreach (var sellButton in sellButtons)
        {
            sellButton.Blocked = true;
        }
        
        // Recorded here so OnPanelSold can set these same items back to unblocked.
        blockedSellUI.AddRange(sellButtons);

        var desiredPosition = new Vector2(0f, -1000);
        
        // The query string is built from desiredPosition; with (0, -1000) it reads
        // "desired_position:0;-1000".
        var okButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelSellItemSoldAllButton,
                string.Format("desired_position:{0};{1}", desiredPosition.x, desiredPosition.y))[0];
        
        // Only this item is unblocked, so among the PanelSellButton items just blocked, this is
        // the one meant to be pressed.
        okButton.Blocked = false;

        var rect = GetFreeArrowUI();
        
        rect.transform.position = okButton.GetComponent<RectTransform>().position;
        
        // The arrow moves 50 left and 50 down from its anchored spot, so (400, 300) ends at (350,
        // 250).
        MoveArrowUI(rect, rect.anchoredPosition - Vector2.up * 50f - Vector2.right * 50f, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Bot, rotateZ: 75f);
        
        // Read after MoveArrowUI; the hint is placed 220 below that anchored y, so y = 300 gives
        // an offset of 80.
        var yPositionHintText = rect.anchoredPosition.y - 220.0f;
        
        ShowHint(useAnchorPosition: true, hintText: LocalizationManager.GetLocalizedString("hint_2_9"), startAnchorPosition: new Vector2(0.475f, 0.5f), endAnchorPosition: new Vector2(0.475f, 0.5f), yAnchorOffset: yPositionHintText, autoHideTime: 1f);
        
        // The observed name is the same string as the OnItemSell handler below, and
        // StopObserveEvent in that handler uses it too.
        StartObserveEvent("OnItemSell");
    }

    /// <summary>
    /// Stops observing first so a second sale notification does not rerun the step, then unblocks
    /// the first PanelSellOkButton and waits for PanelSell.OnSold.
    /// </summary>
    private void OnItemSell(Notification notification)
    {
        StopObserveEvent("OnItemSell");
        
        HideAllHints();
        
        HideArrows();
        
        var okButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelSellOkButton, "")[0];
        
        okButton.Blocked = false;
        
        // Needs a PanelSell window to be registered under nameof(PanelSell) and to carry a
        // PanelSell component.
        var panel =
            LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow(nameof(PanelSell)).GetComponent<PanelSell>();

        panel.OnSold += OnPanelSold;
    }

    /// <summary>
    /// Unsubscribes through a fresh window lookup, so it relies on GetWindow returning the same
    /// window that OnItemSell subscribed to.
    /// </summary>
    private void OnPanelSold(List<Resource> resource)
    {
        var panel = LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow(nameof(PanelSell)).GetComponent<PanelSell>();

        panel.OnSold -= OnPanelSold;

        // Unblocks all objects and UI, including the sell buttons recorded in blockedSellUI,
        // before the coin-earning wait.
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllObjects();
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockAllUI();
        
        if (blockedSellUI != null)
            blockedSellUI.ForEach(x => { x.Blocked = false; });

        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects().ForEach(x =>
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(x);
        });
        
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI().ForEach(x =>
        {
            x.Blocked = false;
        });
        
        StartCoroutine(IEWaitCoins());
    }

    /// <summary>
    /// Reads the coin cost of the first UpgradeBuildingAction on the first CoconutFarmObject once,
    /// then polls every frame until the town hall has at least one worker and coins reach that
    /// cost.
    /// </summary>
    IEnumerator IEWaitCoins()
    {
        var coconutFarm = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CoconutFarmObject>()[0];
        
        // LINQ First throws InvalidOperationException if the farm has no UpgradeBuildingAction, so
        // the farm must offer an upgrade when this step starts.
        var upgradeAction =
            ((coconutFarm as BuildingObject).ObjectActions.First(x => x is UpgradeBuildingAction) as UpgradeBuildingAction);
        
        int upgradeCost =
            LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Coin,
                upgradeAction.NeedResources);
        
        // If the upgrade costs 50 and the player holds 30 coins, the loop keeps yielding until the
        // count reaches 50.
        while ((LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject as TownHallObject)
                   .CountWorkers < 1 ||
               LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Coin, LocalSingletonBehaviour<GameResourceManager>.I.Resources) < upgradeCost)
        {
            yield return null;
        }
        
        // Blocks every object and UI item, then unblocks only the farm, so the farm is the one
        // object the player can select.
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects().ForEach(x =>
        {
            LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(x);
        });
        LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI().ForEach(x =>
        {
            x.Blocked = true;
        });
        LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(coconutFarm);
        MoveArrow(coconutFarm.transform.position, ArrowSide.RightBot, 45f, 15f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_10"), startAnchorPosition: new Vector2(0.5f, 0.55f), endAnchorPosition: new Vector2(0.5f, 0.55f));

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnCoconutFarmSelected;
    }

    /// <summary>
    /// Takes any selection and leaves the farm unblocked; IECoconutFarmSelected blocks it after the
    /// panel refresh.
    /// </summary>
    private void OnCoconutFarmSelected(ISelectableObject coconutFarm)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected;
        
        HideLastArrow();
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayCoconutFarmSelected;
    }

    private void DelayCoconutFarmSelected()
    {
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayCoconutFarmSelected;
        
        StartCoroutine(IECoconutFarmSelected());
    }

    /// <summary>
    /// Blocks every PanelActionButton and then unblocks the upgrade button. Doing it in this order
    /// keeps the upgrade button clickable even if it is also returned as a PanelActionButton.
    /// </summary>
    IEnumerator IECoconutFarmSelected()
    {
        yield return new WaitForSeconds(0.01f);

        var coconutFarm = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CoconutFarmObject>()[0];
        
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
        LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(coconutFarm);

        var workButons = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionButton, "");

        foreach (var workButton in workButons)
        {
            workButton.Blocked = true;
        }
        
        var upgradeButton = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton, "")[0];
        
        upgradeButton.Blocked = false;
        
        var rect = GetFreeArrowUI();
        
        rect.transform.position = upgradeButton.GetComponent<RectTransform>().position;

        var endPos = new Vector3(rect.anchoredPosition.x, 150f);
        
        MoveArrowUI(rect, endPos, new Vector3(0.5f, 0), new Vector2(0.5f, 0), ArrowSide.Top, rotateZ: 75f);
        
        ShowHint(hintText: LocalizationManager.GetLocalizedString("hint_2_11"), startAnchorPosition: new Vector2(0.65f, 0.34f), endAnchorPosition: new Vector2(0.65f, 0.34f), autoHideTime: 1f);
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnCoconutFarmWorkActionClicked;
    }
    
    /// <summary>
    /// Any action click ends the guided steps; the handler does not check that the upgrade itself
    /// was clicked.
    /// </summary>
    private void OnCoconutFarmWorkActionClicked(BaseObjectAction action, BaseInObject @object)
    {
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnCoconutFarmWorkActionClicked; 

        HideArrows();
        HideAllHints();
        
        StartCoroutine(IEShowFinalHint());
    }

    /// <summary>
    /// After 0.1 s, shows the last hint; ShowFinalHint then schedules the tutorial to stop.
    /// </summary>
    IEnumerator IEShowFinalHint()
    {
        yield return new WaitForSeconds(0.1f);
        ShowFinalHint();
    }

    /// <summary>
    /// Places the arrow 15 world units left of the first PanelLevelState item. The end position
    /// passed to MoveArrowUI is the arrow's current anchored position, so the arrow does not travel
    /// to a new spot.
    /// </summary>
    private void ShowFinalHint()
    {
        var status = LocalSingletonBehaviour<GamePlayBlockController>.I
            .GetUIItems(GamePlayBlockItemUITypes.PanelLevelState, "")[0];

        var rect = GetFreeArrowUI();
        
        rect.transform.position = status.GetComponent<RectTransform>().position + Vector3.left * 15f;

        MoveArrowUI(rect, rect.anchoredPosition, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Bot, rotateZ: 195f);
        
        // The trailing 3f equals the 3-second wait in IEWaitFinalHint, after which StopTutorial
        // runs.
        ShowHint(true, LocalizationManager.GetLocalizedString("hint_2_12"), new Vector2(0.65f, 1f), new Vector2(0.65f, 1f), -430f, null, true, 3f);
        
        StartCoroutine(IEWaitFinalHint());
    }

    IEnumerator IEWaitFinalHint()
    {
        yield return new WaitForSeconds(3f);
        StopTutorial();
    }
    
    /// <summary>
    /// Stops coroutines first, so no pending step subscribes a handler after this cleanup has run.
    /// </summary>
    protected override void RemoveAllCallbacks()
    {
        StopAllCoroutines();
        LocalSingletonBehaviour<GamePlayBlockController>.I.ClearHandlingUIItems();
        
        // Clears the Blocked flag on UI items only; object blocking is not reset here.
        foreach (var item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI())
        {
            item.Blocked = false;
        }

        // Removes every step handler whether or not it is subscribed; removing a delegate that is
        // not attached leaves the event unchanged.
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTownHallSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTownHallSelected1;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnHireWorkerActionClicked;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnBuildingPlaceSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayBuildingPlaceSelected;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnBuildCleaningShopActionClicked;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCleaningShopSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayCleaningShopSelected;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkCleaningShopActionClicked;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTradingPostSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayTradingPostSelected;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnSellActionClicked;
        
        // Needs the PanelSell window to be registered, even when the tutorial ends before the sell
        // step.
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.GetWindow(nameof(PanelSell)).GetComponent<PanelSell>().OnSold -=
            OnPanelSold;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCoconutFarmSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayCoconutFarmSelected;
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnCoconutFarmWorkActionClicked;
    }
}
