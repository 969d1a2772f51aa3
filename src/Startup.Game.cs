/*
 * The Game scene: the camera, the ground whose click deselects, the managers, the action panel with
 * its button templates, the level state, resource and task panels, the notices, and the windows (the
 * start window, selling, the guide, dialogs, the finish). Once it stands, the level that
 * TransitionManager.TargetLevel names is read from Resources/Levels and started.
 */
using System;
using System.Linq;
using LevelConstruct;
using Map;
using Newtonsoft.Json;
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zalmero.MedievalVillageDefenders;

public static partial class Startup
{
    /// <summary>
    /// Creates the scene's objects in dependency order: canvases first, since later panels hang
    /// under Canvas; the Windows manager before any window, since windows must be its descendants
    /// for RENDATIA_WindowManager.GetWindow to find them; and each component before Set wires it
    /// into the objects that use it.
    /// </summary>
    private static void BuildGame(Transform root)
    {
        var cam = World<Camera>("Main Camera", root);
        // The camera sits at the same point, (960, 540), as the canvas and ground, and z = -10
        // puts it in front of objects at z 0.
        cam.transform.position = new Vector3(960, 540, -10);
        var canvasUI = Ui("CanvasUI", root, typeof(Canvas));
        // Two canvases: CanvasUI becomes GameManager.CanvasUI and parents the thieves' danger
        // icons, while Canvas holds the panels and windows below and becomes
        // GameManager.CanvasUIMain.
        var canvas = Ui("Canvas", root, typeof(Canvas)).transform;
        canvas.position = new Vector3(960, 540);

        var ground = World<VoidHightlightChecker>("Ground", root);
        ground.transform.position = new Vector3(960, 540);
        ground.gameObject.AddComponent<BoxCollider2D>();
        // Blockable tags the ground with a GamePlayBlockItemUI listing VoidHighlightChecker, the
        // same tagging used on the panels and buttons below.
        Blockable(ground, GamePlayBlockItemUITypes.VoidHighlightChecker);

        var game = World<GameManager>("GameManager", root);
        Set(game, "workerPrefab", Resources.Load<GameObject>("Worker"));
        Set(game, "voidHightlightChecker", ground);
        Set(game, "cam", cam);
        game.CanvasUI = canvasUI;
        game.CanvasUIMain = canvas.gameObject;

        // Each of these six managers gets an object of its own, named after its type.
        foreach (var type in new[] { typeof(InteractObjectController), typeof(GameResourceManager), typeof(GamePlayBlockController), typeof(LevelTaskBuildingController), typeof(TutorialManager), typeof(PuzzleManager) })
        {
            Node(type.Name, root, false, type);
        }
        // Every window below is created under this transform, which is the subtree
        // RENDATIA_WindowManager.GetWindow searches.
        var windows = Ui<RENDATIA_WindowManager>("Windows", canvas).transform;

        var gui = World<GameGUIManager>("GameGUIManager", root);
        Set(gui, "panelActions", PanelActions(canvas));
        var state = Ui<PanelLevelState>("PanelLevelState", canvas);
        state.GetComponent<RectTransform>().anchoredPosition = new Vector2(700, 480);
        Blockable(state, GamePlayBlockItemUITypes.PanelLevelState);
        // Star1 to Star3 in that order, since PanelLevelState.SetStarTimes pairs marks with star
        // times by index.
        Set(state, "starMarks", Enumerable.Range(1, 3).Select(i => Ui<Image>($"Star{i}", state.transform).rectTransform).ToArray());
        Set(state, "puzzleFoundedIndicator", Image("Puzzle", state.transform, "puzzle_found").gameObject);
        Set(gui, "panelLevelState", state);
        var resources = PanelResources(canvas);
        Set(gui, "panelResources", resources);
        var tasks = Ui("Tasks", canvas);
        tasks.GetComponent<RectTransform>().anchoredPosition = new Vector2(-800, 300);
        Set(World<LevelTaskController>("LevelTaskController", root), "taskTemplate", Ui<TaskBlock>("Task", tasks.transform));
        var noResources = Ui<PanelNoResources>("PanelNoResources", canvas, typeof(CanvasGroup));
        // Starts hidden, like the tap-to-start tip and the path-blocked notice.
        noResources.gameObject.SetActive(false);
        Set(noResources, "prefabElementResources", Resources.Load<GameObject>("ResourceElement"));
        Set(gui, "panelNoResources", noResources);
        var tip = Localized("StartTip", canvas, "gui_lbl_tap_to_start");
        tip.gameObject.SetActive(false);
        Set(gui, "startTipText", tip.gameObject);
        // These three panels are handed over as the retractable ones, and the loop below then
        // switches all three off.
        Set(gui, "retractablePanels", new[] { state.gameObject, resources.gameObject, tasks });
        Set(gui, "popupPrefab", Resources.Load<ResourceElementGUI>("ResourceElement"));
        foreach (var panel in new[] { state.gameObject, resources.gameObject, tasks })
        {
            panel.SetActive(false);
        }

        var pathBlocked = Ui<PanelPathBlocked>("PanelPathBlocked", canvas);
        Localized("Text", pathBlocked.transform, "gui_lbl_path_blocked");
        pathBlocked.gameObject.SetActive(false);
        // NoPathController shares the object because OverseerController.OnPathBlocked fetches it
        // with GetComponent on its own object.
        var overseer = Node("OverseerController", root, false, typeof(OverseerController), typeof(NoPathController)).GetComponent<OverseerController>();
        Set(overseer, "pathMarkerPrefab", Resources.Load<GameObject>("PathMarker"));
        // The notice OnPathBlocked opens when the town hall cannot reach an object.
        Set(overseer, "panelPathBlocked", pathBlocked);
        Set(World<LevelTaskPingController>("LevelTaskPingController", root), "pinPrefab", Resources.Load<GameObject>("Pin"));

        var thieves = World<ThiefSpawner>("ThiefSpawner", root);
        Set(thieves, "thiefPrefab", Resources.Load<GameObject>("Thief"));
        Set(thieves, "dangerousIconPrefab", Resources.Load<GameObject>("DangerousIcon"));
        Set(thieves, "dangerousIconParent", canvasUI.transform);
        var birds = World<BirdSpawner>("BirdSpawner", root);
        // Fields bird1Prefab to bird3Prefab take prefabs Bird1 to Bird3.
        for (int i = 1; i <= 3; i++)
        {
            Set(birds, $"bird{i}Prefab", Resources.Load<GameObject>($"Bird{i}"));
        }
        // Two bird spawn points, children of the spawner, both at x 2000, one at y 900 and one at
        // y 750.
        Set(birds, "spawns", new[] { 900f, 750f }.Select(y =>
        {
            var spawn = World<Transform>("BirdSpawn", birds.transform);
            spawn.position = new Vector3(2000, y);
            return spawn;
        }).ToArray());

        var guide = World<GuideManager>("GuideManager", root);
        Set(guide, "guideButton", Button("Guide", canvas, guide.OnButtonGuideClicked));
        Set(guide, "panelGuide", PanelGuide(windows));

        var start = Window("PanelStart", windows);
        // PanelStart is switched on here so the level opens with it shown.
        start.SetActive(true);
        // The localized template is formatted with TransitionManager.TargetLevel, the same number
        // StartGame loads.
        Label("Level", start.transform, string.Format(LocalizationManager.GetLocalizedString("gui_lbl_level_number"), TransitionManager.I.TargetLevel));
        Button("Ok", start.transform, () =>
        {
            // Closing goes through the window manager by name, so PanelStart must stay a
            // descendant of Windows; GameManager hears of the click only after the window is
            // hidden.
            RENDATIA_WindowManager.I.CloseWindow(windowName: "PanelStart");
            GameManager.I.OnPanelStartOkClicked();
        });
        PanelSell(windows);
        var yesNo = Window("PanelYesNo", windows, typeof(PanelYesNo)).GetComponent<PanelYesNo>();
        Button("Yes", yesNo.transform, yesNo.Yes);
        Button("No", yesNo.transform, yesNo.No);
        var ok = Window("PanelCommonOk", windows, typeof(PanelCommonOk)).GetComponent<PanelCommonOk>();
        Button("Ok", ok.transform, ok.Ok);
        var finish = Window("PanelFinish", windows, typeof(PanelFinish)).GetComponent<PanelFinish>();
        Localized("Text", finish.transform, "gui_lbl_level_complete");
        // Stars sit at x = -300 + 150i: -150, 0 and 150 for i = 1 to 3; PanelFinish shows the
        // first n of them for n stars earned.
        Set(finish, "stars", Enumerable.Range(1, 3).Select(i =>
        {
            var star = Image($"Star{i}", finish.transform, "star");
            star.rectTransform.anchoredPosition = new Vector2(-300 + 150 * i, 100);
            return star.gameObject;
        }).ToArray());
        // Left empty here; PanelFinish fills it with the formatted time when it is enabled.
        Set(finish, "timeText", Label("Time", finish.transform, ""));
        Button("Ok", finish.transform, finish.Ok);
    }

    /// <summary>Reads the level the map chose and starts it, tasks first.</summary>
    private static void StartGame()
    {
        int number = GlobalSingletonBehaviour<TransitionManager>.I.TargetLevel;
        // Level 3 loads Levels/Level03 and level 12 loads Levels/Level12; with no such TextAsset,
        // Resources.Load returns null and reading text throws.
        var json = Resources.Load<TextAsset>($"Levels/Level{number:00}").text;
        // TypeNameHandling.Auto honours $type entries in the JSON, so members declared as base
        // types come back as the concrete types the file names.
        var level = JsonConvert.DeserializeObject<Level>(json, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto });
        // Tasks reach LevelTaskController before GameManager.DoInit gets the level and its number.
        LevelTaskController.I.DoInit(level.Tasks);
        GameManager.I.DoInit(level, number);
    }

    private static T Blockable<T>(T component, params GamePlayBlockItemUITypes[] types) where T : Component
    {
        // Returns the same component so calls can be nested, as in the coin and capacity blocks.
        Set(component.gameObject.AddComponent<GamePlayBlockItemUI>(), "types", types);
        return component;
    }

    private static Image Image(string name, Transform parent, string sprite)
    {
        var image = Ui<Image>(name, parent);
        // Loads the sprite by its Resources name; a name with no sprite leaves the image without
        // one.
        image.sprite = Resources.Load<Sprite>(sprite);
        return image;
    }

    private static LocalizationItem Localized(string name, Transform parent, string stringId)
    {
        // The text and its LocalizationItem share one object; stringId names the localized string
        // it shows.
        var item = Ui<TextMeshProUGUI>(name, parent, typeof(LocalizationItem)).GetComponent<LocalizationItem>();
        item.stringId = stringId;
        return item;
    }

    private static Button Button(string name, Transform parent, UnityAction onClick, params GamePlayBlockItemUITypes[] types)
    {
        // With three arguments C# prefers an overload taking no params array over this one's
        // expanded form, so this delegates instead of calling itself; blocking is added only when
        // types are given.
        var button = Button(name, parent, onClick);
        return types.Length > 0 ? Blockable(button, types) : button;
    }

    private static PanelActions PanelActions(Transform canvas)
    {
        var panel = Ui<PanelActions>("PanelActions", canvas, typeof(TweenAnchoredPosition));
        var tween = panel.GetComponent<TweenAnchoredPosition>();
        tween.from = new Vector2(0, -1000);
        tween.to = new Vector2(0, -380);
        // The panel starts at the tween's from, (0, -1000), and the tween moves it towards (0,
        // -380).
        panel.GetComponent<RectTransform>().anchoredPosition = tween.from;
        Set(panel, "tween", tween);
        // Three upgrade pips, Pip1 to Pip3.
        Set(panel, "objectUpgradeImages", Enumerable.Range(1, 3).Select(i => Image($"Pip{i}", panel.transform, "upgrade_pip")).ToArray());
        var left = Ui("Left", panel.transform).transform;
        var right = Ui("Right", panel.transform).transform;
        // Cancel holds the progress icon and bar and the full-storage cancel button.
        var cancel = Ui("Cancel", panel.transform).transform;
        Set(panel, "leftButtonsPanel", left);
        Set(panel, "rightButtonsPanel", right);
        Set(panel, "cancelPanel", cancel);
        Set(panel, "progressIconImage", Ui<Image>("ProgressIcon", cancel));
        Set(panel, "progressBarFillImage", Ui<Image>("ProgressBar", cancel));
        // Every left-side work template shares these two block types; the right-side buttons pair
        // PanelActionButton with a type of their own.
        var work = new[] { GamePlayBlockItemUITypes.PanelActionButton, GamePlayBlockItemUITypes.PanelActionWorkButton };
        Set(panel, "workActionTemplate", ActionItem<ObjectActionItemUI>("Work", left, work));
        Set(panel, "waterActionTemplate", ActionItem<BuyWaterObjectActionItemUI>("Water", left, work));
        Set(panel, "repairBungalowActionTemplate", ActionItem<RepairBungalowObjectActionItemUI>("RepairBungalow", left, work));
        Set(panel, "sandboxActionTemplate", ActionItem<RefreshSandboxObjectActionItemUI>("RefreshSandbox", left, work));
        Set(panel, "buildActionTemplate", ActionItem<ObjectActionItemUI>("Build", left, work));
        Set(panel, "noWorkersActionTemplate", ActionItem<ObjectActionItemUI>("Act", left, work));
        Set(panel, "upgradeActionItem", ActionItem<ObjectActionItemUI>("Upgrade", right, GamePlayBlockItemUITypes.PanelActionButton, GamePlayBlockItemUITypes.PanelActionUpgradeButton));
        Set(panel, "breakActionItem", ActionItem<ObjectActionItemUI>("Break", right, GamePlayBlockItemUITypes.PanelActionButton, GamePlayBlockItemUITypes.PanelActionRebuildButton));
        Set(panel, "cancelRebuildActionItem", ActionItem<ObjectActionItemUI>("Back", right, GamePlayBlockItemUITypes.PanelActionButton, GamePlayBlockItemUITypes.PanelActionBackButton));
        Set(panel, "cancelFullStorageActionItem", ActionItem<ObjectActionItemUI>("CancelFullStorage", cancel, GamePlayBlockItemUITypes.PanelActionButton));
        return panel;
    }

    /// <summary>An action button: its icon, what it gives, and the worker and resource it costs.</summary>
    private static T ActionItem<T>(string name, Transform parent, params GamePlayBlockItemUITypes[] types) where T : ObjectActionItemUI
    {
        // Button and Image sit on the item's own object, so the button's icon is that Image;
        // Workers and Cost are child resource elements.
        var item = Ui<T>(name, parent, typeof(Button), typeof(Image));
        Set(item, "button", item.GetComponent<Button>());
        Set(item, "icon", item.GetComponent<Image>());
        Set(item, "workerResourceElement", Ui<ResourceElementGUI>("Workers", item.transform));
        Set(item, "additionalResourceElement", Ui<ResourceElementGUI>("Cost", item.transform));
        return Blockable(item, types);
    }

    private static PanelResources PanelResources(Transform canvas)
    {
        var panel = Ui<PanelResources>("PanelResources", canvas);
        panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 480);
        Set(panel, "coinBlock", Blockable(Block<ResourceBlock>("Coins", panel.transform, Resource.Types.Coin), GamePlayBlockItemUITypes.PanelResourceCoins));
        var capacity = Block<ResourceProgressBlock>("Capacity", panel.transform, Resource.Types.Capacity);
        Set(capacity, "progressBar", Image("Bar", capacity.transform, "capacity_bar"));
        Set(panel, "capacityBlock", Blockable(capacity, GamePlayBlockItemUITypes.PanelCapacity));
        var raw = Ui("Raw", panel.transform).transform;
        // The raw-resource template is a Bamboo block, switched off, built beside the Raw
        // container that rawResourceContent points to.
        var template = Block<ResourceBlock>("Resource", panel.transform, Resource.Types.Bamboo).gameObject;
        template.SetActive(false);
        Set(panel, "rawResourceContent", raw);
        Set(panel, "rawResourceTemplate", template);
        return panel;
    }

    /// <summary>A resource counter whose text pulses and whose red flash fades.</summary>
    private static T Block<T>(string name, Transform parent, Resource.Types type) where T : ResourceBlock
    {
        var block = Ui<T>(name, parent);
        Set(block, "type", type);
        // Scaller on the text lets a change pulse it.
        Set(block, "text", Ui<TextMeshProUGUI>("Text", block.transform, typeof(Scaller)));
        Set(block, "redImage", Ui<Image>("Red", block.transform, typeof(RedFade)));
        // The icon key matches ResourceManager.GetResourceSprite: CoconutCake becomes
        // resource_coconut_cake.
        Set(block, "icon", Image("Icon", block.transform, $"resource_{ResourceManager.ResourceTypeToString(type)}"));
        return block;
    }

    private static void PanelSell(Transform windows)
    {
        var panel = Window("PanelSell", windows, typeof(PanelSell)).GetComponent<PanelSell>();
        // Six rows stacked 70 apart: y = 250 - 70i gives 180 for Row1 down to -170 for Row6.
        Set(panel, "sellItems", Enumerable.Range(1, 6).Select(i =>
        {
            var row = Ui<SellItemUIElement>($"Row{i}", panel.transform);
            row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 250 - 70 * i);
            // Sell passes 1 to DoSell; SellAll calls DoSellAll and carries the extra
            // PanelSellItemSoldAllButton type.
            Button("Sell", row.transform, () => row.DoSell(1), GamePlayBlockItemUITypes.PanelSellButton);
            Button("SellAll", row.transform, row.DoSellAll, GamePlayBlockItemUITypes.PanelSellButton, GamePlayBlockItemUITypes.PanelSellItemSoldAllButton);
            return row;
        }).ToArray());
        var cells = Ui("Cells", panel.transform).transform;
        // The cell template is a blockable button whose click goes to the cell's HandleClick.
        var cell = Blockable(Ui<SellCellItemUIElement>("Cell", cells, typeof(Button)), GamePlayBlockItemUITypes.PanelSellSlotButton);
        cell.GetComponent<Button>().onClick.AddPersistentListener(cell.HandleClick);
        Set(panel, "cellTemplate", cell.gameObject);
        Set(panel, "cellContent", cells);
        Set(panel, "costSoldSum", Blockable(Ui<TextMeshProUGUI>("Sum", panel.transform), GamePlayBlockItemUITypes.PanelSellSoldSum));
        // Ok and Cancel share PanelSellButton; only Ok adds PanelSellOkButton.
        Button("Ok", panel.transform, panel.OnOkClicked, GamePlayBlockItemUITypes.PanelSellButton, GamePlayBlockItemUITypes.PanelSellOkButton);
        Button("Cancel", panel.transform, panel.OnCancelClicked, GamePlayBlockItemUITypes.PanelSellButton);
    }

    private static PanelGuide PanelGuide(Transform windows)
    {
        var panel = Window("PanelGuide", windows, typeof(PanelGuide)).GetComponent<PanelGuide>();
        var pages = Ui("Pages", panel.transform).transform;
        // The Page button, switched off, is the template for guide navigation, its clicks going to
        // OnClick.
        var page = Ui<GuideNavButton>("Page", pages, typeof(Button));
        page.GetComponent<Button>().onClick.AddPersistentListener(page.OnClick);
        page.gameObject.SetActive(false);
        Set(panel, "guideNavButtonTemplate", page);
        Set(panel, "guideNavButtonContainer", pages);
        Button("Close", panel.transform, panel.OnButtonCloseClicked);
        return panel;
    }
}
