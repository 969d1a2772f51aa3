/*
 * Runs a fixed, step-by-step guided sequence on top of BaseTutorial. It blocks every game object,
 * then unblocks one target at a time, points arrows at it and shows a localized hint. It then
 * waits for a selection, an action click, a timer, a resource count or a game event before moving
 * on. Each step subscribes the next handler to an InteractObjectController, action-panel or
 * GameManager event, and most handlers remove themselves first, so each step advances once. The
 * steps run in this order: cleaning shop work, NoResourcePlace, town hall upgrade, trading post
 * upgrade, coconut pulp, dry bush, chest, and finally a sandbox selection that calls StopTutorial.
 * RemoveAllCallbacks undoes the subscriptions and UI blocks from any point in the chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds no fields of its own; all progress lives in which handler is currently subscribed and
/// which coroutine is running, with state read from the LocalSingletonBehaviour singletons.
/// </summary>
public class Tutorial04 : BaseTutorial
{
	/// <summary>
	/// Runs base.Launch before anything else, then blocks every object from GetAllObjects so that
	/// only objects unblocked by later steps respond to the player.
	/// </summary>
	public override void Launch ()
	{
		base.Launch();

		foreach(BaseInObject obj in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
		{
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(obj);
		}

		
		// The scene must contain at least one ObstacleDryBushObject; the first one returned is
		// only pointed at here and stays blocked until WaitForCoconutPulp unblocks it.
		BaseInObject dryBush = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<ObstacleDryBushObject>()[0];
		MoveArrow(dryBush.transform.position, ArrowSide.RightBot, 30, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_1"), new Vector2(0.5f, 0.35f), new Vector2(0.5f, 0.35f));

		// Leads into the cleaning shop step after a click or a 3 second timeout.
		StartCoroutine(WaitClickOrTimeStart());
	}
	
	/// <summary>
	/// The 0.1 second wait means that a press during that window is not counted by
	/// GetMouseButtonDown. The loop then subtracts Time.deltaTime each frame, so at 60 fps the hint
	/// lasts about 180 frames unless the left button is pressed in one of them.
	/// </summary>
	private IEnumerator WaitClickOrTimeStart()
	{
		yield return new WaitForSeconds(0.1f);

		float timeDown = 3.0f;
		while(timeDown > 0.0f && !Input.GetMouseButtonDown(0))
		{
			timeDown -= Time.deltaTime;
			yield return null;
		}

		HideHint(false);
		HideArrows();
		yield return new WaitForSeconds(0.1f);

		// Only the first cleaning shop is unblocked; every other object is still blocked from
		// Launch.
		var cleaningShop = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CleaningShopObject>()[0];
		LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(cleaningShop);
		MoveArrow(cleaningShop.transform.position, ArrowSide.RightBot, 45, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_2"), new Vector2(0.55f, 0.6f), new Vector2(0.55f, 0.6f));

		// Subscribed last, after the arrow and hint are shown.
		LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnCleaningShopSelected;
	}


    /// <summary>
    /// OnObjectSelected fires for any selection, so a null selection or any other type is ignored
    /// and the handler stays subscribed. On a match it unsubscribes, drops only the newest arrow,
    /// blocks the shop again and waits for the action panel to rebuild its items.
    /// </summary>
    private void OnCleaningShopSelected(ISelectableObject cleaningShop)
    {
		if (cleaningShop != null && cleaningShop is CleaningShopObject)
		{
			LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCleaningShopSelected;
			HideLastArrow();
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(cleaningShop as BaseInObject);

			// The panel buttons are looked up only after OnItemsUpdated fires, so they exist for
			// the selected shop.
			LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayCleaningShopSelected;
		}
    }

	/// <summary>
	/// Acts as a one-shot bridge: it unsubscribes itself before starting the coroutine, so later
	/// panel rebuilds do not restart this step.
	/// </summary>
	private void DelayCleaningShopSelected()
	{
		LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayCleaningShopSelected;

		StartCoroutine(IECleaningShopSelected());
	}

	/// <summary>
	/// Waits 0.01 seconds after the panel update before querying its UI items. It blocks the void
	/// highlight checker and the rebuild button, leaving the work button as the target.
	/// </summary>
	private IEnumerator IECleaningShopSelected()
	{
        yield return new WaitForSeconds(0.01f);

        var cleaningShop = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<CleaningShopObject>()[0];

		LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);
		LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.PanelActionRebuildButton);

		LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(cleaningShop);

		GamePlayBlockItemUI workButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
		RectTransform arrow = GetFreeArrowUI();
		// The arrow first takes the button's world position. dst then keeps that anchored x and
		// replaces y with 150, so the arrow lines up horizontally with the button at a fixed
		// height.
		arrow.position = workButton.GetComponent<RectTransform>().position;
		Vector3 dst = new Vector3(arrow.anchoredPosition.x, 150);

		MoveArrowUI(arrow, dst, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75, 35);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_3"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f));

		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnWorkCleaningShopActionClicked;

	}

	/// <summary>
	/// Fires on the first action click of any kind once subscribed. It clears all guidance and
	/// switches to waiting for the "NoResourcePlace" notification, which NoResourcePlace below
	/// receives.
	/// </summary>
	private void OnWorkCleaningShopActionClicked(BaseObjectAction action, BaseInObject @object)
	{
		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkCleaningShopActionClicked;

		HideArrows();
        HideAllHints();

		// The handler stops observing on its first call, so this step runs once.
		StartObserveEvent("NoResourcePlace");
	}

	/// <summary>
	/// Blocks every SandboxObject and hires a worker through GameManager. It then points one UI
	/// arrow at the first capacity panel (anchored y 60) and one world arrow 80 units above the
	/// notification's sender.
	/// </summary>
	private void NoResourcePlace(Notification notification)
	{
		StopObserveEvent("NoResourcePlace");

        List<BaseInObject> places = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<SandboxObject>();
        foreach (var item in places)
        {
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(item);
        }
		
		LocalSingletonBehaviour<GameManager>.I.HireWorker();

		var label = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelCapacity)[0];
		RectTransform arrow = GetFreeArrowUI();
		arrow.position = label.GetComponent<RectTransform>().position;
		Vector3 dst = new Vector3(arrow.anchoredPosition.x, 60);

        MoveArrowUI(arrow, dst, new Vector3(0.5f, 1f), new Vector2(0.5f, 1f), ArrowSide.Bot, 100, 35);

        MoveArrow(notification.sender.transform.position + Vector3.up * 80, ArrowSide.Bot, 45, 15);


        // The 7.0 passed here matches the 7 second countdown in WaitClickOrTime started just
        // below.
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_9"), new Vector2(0.38f, 1.0f), new Vector2(0.38f, 1.0f), -400, null, true, 7.0f);

		StartCoroutine(WaitClickOrTime());
	}

	/// <summary>
	/// Unlike WaitClickOrTimeStart, this has no initial 0.1 second wait, so a press in the first
	/// frame ends it immediately. Otherwise it counts down 7 seconds the same way.
	/// </summary>
	private IEnumerator WaitClickOrTime()
	{
		float timeDown = 7.0f;
		while (timeDown > 0.0f && !Input.GetMouseButtonDown(0))
		{
			timeDown -= Time.deltaTime;
			yield return null;
		}

		HideHint(false);
		HideArrows();
		yield return new WaitForSeconds(0.1f);

		// Unblocks only the first TownHallObject; the arrow uses LeftBot where the earlier steps
		// used RightBot.
		var townHall = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TownHallObject>()[0];
		LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(townHall);
		MoveArrow(townHall.transform.position, ArrowSide.LeftBot, 45, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_10"), new Vector2(0.475f, 0.575f), new Vector2(0.475f, 0.575f));

		LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnTownHallSelected;
	}

	/// <summary>
	/// Ignores selections that are null or not a TownHallObject. On a match it unsubscribes, blocks
	/// the void highlight checker and the hall itself, and defers to the panel rebuild.
	/// </summary>
	private void OnTownHallSelected(ISelectableObject townHall)
	{
		if (townHall != null && townHall is TownHallObject)
		{
			LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTownHallSelected;
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);

			HideArrows();
			HideHint(false);

			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(townHall as BaseInObject);
			LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnTownHallSelected;
		}
    }

	private void DelayOnTownHallSelected()
	{
		LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTownHallSelected;

		StartCoroutine(IEDelayOnTownHallSelected());
	}

	/// <summary>
	/// Every PanelActionButton is blocked before the first upgrade button is unblocked. The unblock
	/// must stay after the loop in case the upgrade button is among those items, or the loop would
	/// block it again.
	/// </summary>
	private IEnumerator IEDelayOnTownHallSelected()
	{
        yield return new WaitForSeconds(0.01f);

        var actionButtons = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionButton);
		foreach (var item in actionButtons)
		{
			item.Blocked = true;
		}

		var upgradeButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton)[0];
        upgradeButton.Blocked = false;


        RectTransform arrow = GetFreeArrowUI();
        arrow.position = upgradeButton.GetComponent<RectTransform>().position;
        Vector3 dst = new Vector3(arrow.anchoredPosition.x, 150);

        MoveArrowUI(arrow, dst, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75, 35);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_11"), new Vector2(0.65f, 0.34f), new Vector2(0.65f, 0.34f));
        
		// The click handler only clears guidance, while the next step waits for
		// OnBuildingSuccessUpgrade, so nothing new is shown between the click and a completed
		// upgrade.
		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnTownHallActionUpgradeClicked;
		LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade += OnTownHallUpgrade;
	}

	private void OnTownHallActionUpgradeClicked(BaseObjectAction action, BaseInObject @object)
	{
		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnTownHallActionUpgradeClicked;

		HideArrows();
		HideAllHints();
    }

	/// <summary>
	/// Advances on the first successful upgrade that GameManager reports; the townHall argument is
	/// not checked. It unsubscribes itself before unblocking the first trading post.
	/// </summary>
	private void OnTownHallUpgrade(BuildingObjectController townHall)
	{
		LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade -= OnTownHallUpgrade;

		var tradingPost = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<TradingPostObject>()[0];
		LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(tradingPost);

		MoveArrow(tradingPost.transform.position, ArrowSide.LeftBot, 45, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_12"), new Vector2(0.55f, 0.5f), new Vector2(0.55f, 0.5f));

		LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnSelectedTradingPost;
	}

	/// <summary>
	/// Follows the same filter-and-defer pattern as the town hall: only a TradingPostObject
	/// selection advances the step.
	/// </summary>
	private void OnSelectedTradingPost(ISelectableObject tradingPost)
	{
		if(tradingPost != null && tradingPost is TradingPostObject)
		{
			LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnSelectedTradingPost;
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);

			HideArrows();
			HideHint(false);

			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(tradingPost as BaseInObject);
			LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnSelectedTradingPost;
		}
    }

	private void DelayOnSelectedTradingPost()
	{
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnSelectedTradingPost;

		StartCoroutine(IEDelayOnSelectedTradingPost());
	}

	/// <summary>
	/// Repeats the town hall button setup: block every action button, unblock the first upgrade
	/// button, then point at it with hint_4_13.
	/// </summary>
	private IEnumerator IEDelayOnSelectedTradingPost()
	{
		yield return new WaitForSeconds(0.01f);

		var actionButtons = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionButton);
		foreach (var item in actionButtons)
		{
			item.Blocked = true;
		}

		var upgradeButton = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionUpgradeButton)[0];
		upgradeButton.Blocked = false;

        RectTransform arrow = GetFreeArrowUI();
        arrow.position = upgradeButton.GetComponent<RectTransform>().position;
        Vector3 dst = new Vector3(arrow.anchoredPosition.x, 150);

        MoveArrowUI(arrow, dst, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75, 35);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_13"), new Vector2(0.65f, 0.34f), new Vector2(0.65f, 0.34f));
        
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnTradingPostActionUpgradeClicked;
	}

	/// <summary>
	/// Unlike the town hall, no upgrade-success event is awaited here; the click alone moves on to
	/// polling for coconut pulp.
	/// </summary>
	private void OnTradingPostActionUpgradeClicked(BaseObjectAction action, BaseInObject @object)
	{
		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnTradingPostActionUpgradeClicked;

		HideArrows();
		HideAllHints();

		StartCoroutine(WaitForCoconutPulp());
    }

	/// <summary>
	/// After 0.3 seconds it polls once per frame until the CoconutPulp count in
	/// GameResourceManager.Resources reaches at least 1. It then unblocks the first dry bush, the
	/// one pointed at in Launch.
	/// </summary>
	private IEnumerator WaitForCoconutPulp()
	{
		yield return new WaitForSeconds(0.3f);
		while(LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.CoconutPulp, LocalSingletonBehaviour<GameResourceManager>.I.Resources) < 1)
		{
			yield return null;
		}

		var dryBush = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<ObstacleDryBushObject>()[0];
		LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(dryBush);
        MoveArrow(dryBush.transform.position, ArrowSide.RightBot, 45, 15);
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_4"), new Vector2(0.46f, 0.3f), new Vector2(0.46f, 0.3f));

		LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnSelectedObstDryBush;
	}

	/// <summary>
	/// Only an ObstacleDryBushObject selection advances. The bush is blocked again and the step
	/// waits for the action panel update.
	/// </summary>
	private void OnSelectedObstDryBush(ISelectableObject obstDryBush)
	{
		if(obstDryBush != null && obstDryBush is ObstacleDryBushObject)
		{
			LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnSelectedObstDryBush;
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);

			HideArrows();
			HideHint(false);

			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(obstDryBush as BaseInObject);
			LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnSelectedObstDryBush;
		}
		
	}

	private void DelayOnSelectedObstDryBush()
	{
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnSelectedObstDryBush;

		StartCoroutine(IEDelayOnSelectedObstDryBush());
    }

	/// <summary>
	/// Re-blocks every object, including the bush, before pointing at the first work button. Only
	/// the panel action can then continue the step.
	/// </summary>
	private IEnumerator IEDelayOnSelectedObstDryBush()
	{
		yield return new WaitForSeconds(0.01f);

		foreach(var item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
		{
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(item);
		}

        var button = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
		RectTransform arrow = GetFreeArrowUI();
		arrow.position = button.GetComponent<RectTransform>().position;
		Vector3 dst = new Vector3(arrow.anchoredPosition.x, 150);
		
		MoveArrowUI(arrow, dst, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75, 35);
        
        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_5"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f));

		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnDestroyActionClicked;
	}

	/// <summary>
	/// Hides just the hint and the newest arrow, then passes the clicked action and object on so
	/// the coroutine can watch that object.
	/// </summary>
	private void OnDestroyActionClicked(BaseObjectAction action, BaseInObject @object)
	{
		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnDestroyActionClicked;

		HideHint(false);
		HideLastArrow();

		StartCoroutine(IEOnDestroyActionClicked(action, @object));
	}

	/// <summary>
	/// Polls every frame until the clicked object's Node reports IsFree, then waits another 0.1
	/// seconds before the chest step. If the node never frees, the chest step never starts.
	/// </summary>
	private IEnumerator IEOnDestroyActionClicked(BaseObjectAction action, BaseInObject @object)
	{
		while(!@object.Node.IsFree)
		{
			yield return null;
		}

		yield return new WaitForSeconds(0.1f);

		//wait for destroy dry bush
		var chest = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<ObstacleChestObject>()[0];
		LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(chest);

		MoveArrow(chest.transform.position, ArrowSide.RightBot, 30, 15);
		ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_6"), new Vector2(0.46f, 0.27f), new Vector2(0.46f, 0.27f));

		LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnObstChestSelected; 
	}

	/// <summary>
	/// Only an ObstacleChestObject selection advances; the chest is then blocked and the step
	/// defers to the panel rebuild.
	/// </summary>
	private void OnObstChestSelected(ISelectableObject obstChest)
	{
		if (obstChest != null && obstChest is ObstacleChestObject)
		{
			LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnObstChestSelected;
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockUI(GamePlayBlockItemUITypes.VoidHighlightChecker);

			HideArrows();
			HideHint(false);

			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(obstChest as BaseInObject);
			LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated += DelayOnObstChestSelected;
		}
    }

	private void DelayOnObstChestSelected()
	{
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnObstChestSelected;

		StartCoroutine(IEDelayOnObstChestSelected());
    }

	/// <summary>
	/// Unlike the bush step, no objects or UI items are blocked here; only the arrow and hint_4_7
	/// point to the first work button.
	/// </summary>
	private IEnumerator IEDelayOnObstChestSelected()
	{
		yield return new WaitForSeconds(0.01f);
		var button = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelActionWorkButton)[0];
		RectTransform arrow = GetFreeArrowUI();
		arrow.position = button.GetComponent<RectTransform>().position;
		Vector3 dst = new Vector3(arrow.anchoredPosition.x, 150);

		MoveArrowUI(arrow, dst, new Vector3(0.5f, 0f), new Vector2(0.5f, 0f), ArrowSide.Top, 75, 35);

		ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_7"), new Vector2(0.475f, 0.34f), new Vector2(0.475f, 0.34f));

		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked += OnDestroyChestActionClicked;
	}

	private void OnDestroyChestActionClicked(BaseObjectAction action, BaseInObject @object)
	{
		LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnDestroyChestActionClicked;

		HideHint(false);
		HideLastArrow();

		StartCoroutine(IEOnDestroyChestActionClicked(action, @object));
	}

	/// <summary>
	/// Waits a fixed 7.1 seconds rather than polling the node. It then blocks every object and
	/// unblocks every SandboxObject; at least two sandboxes must exist, because places[0] and
	/// places[1] each get an arrow.
	/// </summary>
	private IEnumerator IEOnDestroyChestActionClicked(BaseObjectAction action, BaseInObject @object)
	{
		//wait for destroy chest
		yield return new WaitForSeconds(7.1f);

		foreach (var item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllObjects())
		{
			LocalSingletonBehaviour<GamePlayBlockController>.I.BlockObject(item);
		}

		var places = LocalSingletonBehaviour<GamePlayBlockController>.I.GetObjects<SandboxObject>();
		foreach(var item in places)
		{
			LocalSingletonBehaviour<GamePlayBlockController>.I.UnblockObject(item);
		}

		var label = LocalSingletonBehaviour<GamePlayBlockController>.I.GetUIItems(GamePlayBlockItemUITypes.PanelLevelState)[0];
		RectTransform arrow = GetFreeArrowUI();
		arrow.position = label.GetComponent<RectTransform>().position + Vector3.left * 15;
		// dst is the arrow's current anchored position, so the arrow stays 15 units left of the
		// level-state label instead of moving to a fixed height.
		Vector3 dst = arrow.anchoredPosition;

		MoveArrowUI(arrow, dst, new Vector3(0.5f, 0.5f), new Vector2(0.5f, 0.5f), ArrowSide.Bot, 100, 35);
		
		MoveArrow(places[0].transform.position, ArrowSide.Right, 30, 15);
		MoveArrow(places[1].transform.position, ArrowSide.Top, 30, 15);

        ShowHint(false, LocalizationManager.GetLocalizedString("hint_4_8"), new Vector2(0.5f, 0.65f), new Vector2(0.5f, 0.65f));

		LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected += OnOnObjectSelectedSandbox;
	}

	/// <summary>
	/// Any SandboxObject selection calls StopTutorial. This handler does not unsubscribe itself;
	/// RemoveAllCallbacks removes it along with the others.
	/// </summary>
	private void OnOnObjectSelectedSandbox(ISelectableObject sandbox)
	{
		if(sandbox != null && sandbox is SandboxObject)
		{
			StopTutorial();
		}
	}

	/// <summary>
	/// Stops coroutines first so that a pending step cannot subscribe again after cleanup. It then
	/// clears the handled UI items and sets Blocked to false on every UI item. Removing a delegate
	/// that is not subscribed has no effect in C#, so every handler is removed whichever step was
	/// active.
	/// </summary>
	protected override void RemoveAllCallbacks()
	{
		StopAllCoroutines();

		LocalSingletonBehaviour<GamePlayBlockController>.I.ClearHandlingUIItems();
		foreach (GamePlayBlockItemUI item in LocalSingletonBehaviour<GamePlayBlockController>.I.GetAllUI())
		{
			item.Blocked = false;
		}

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnSelectedObstDryBush;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnSelectedObstDryBush;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnDestroyActionClicked;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnObstChestSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnObstChestSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnDestroyChestActionClicked;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnOnObjectSelectedSandbox;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnTownHallSelected;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnTownHallSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnTownHallActionUpgradeClicked;
        LocalSingletonBehaviour<GameManager>.I.OnBuildingSuccessUpgrade -= OnTownHallUpgrade;

        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnSelectedTradingPost;
        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayOnSelectedTradingPost;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnTradingPostActionUpgradeClicked;
        LocalSingletonBehaviour<InteractObjectController>.I.OnActionClicked -= OnWorkCleaningShopActionClicked;          

        LocalSingletonBehaviour<GameGUIManager>.I.PanelActions.OnItemsUpdated -= DelayCleaningShopSelected;
        LocalSingletonBehaviour<InteractObjectController>.I.OnObjectSelected -= OnCleaningShopSelected;
    }
}
