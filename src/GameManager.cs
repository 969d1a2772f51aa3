/*
 * Builds and runs one level. DoInit turns the level's path layer into a navigation Graph and
 * spawns every object in the object layer. It wraps markets, building places and buildings in
 * BuildingObjectController instances, and records objects by Node in a lookup that all the query
 * methods read. After init, the first click after the start panel closes starts a coroutine that
 * adds up elapsed time until the game ends. Resource changes go through AddResources and
 * TakeResources, which update the resource store, push saved-up counts to level tasks and raise
 * events. Finishing the last task, or calling DoPassLevel, turns elapsed time into stars and ends
 * the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LevelConstruct;
using LevelTasks;
using Map;
using Zalmero.MedievalVillageDefenders;

public class GameManager : LocalSingletonBehaviour<GameManager>
{
    [SerializeField] private GameObject workerPrefab;
    [SerializeField] private GameObject knightPrefab;

    [SerializeField] VoidHightlightChecker voidHightlightChecker;

    [SerializeField] Camera cam;

    private bool isFinishPanel = false;

    /// <summary>
    /// Elapsed level seconds, advanced only by TimeGhanger and overwritten by DoPassLevel to fall
    /// inside a star bracket.
    /// </summary>
    private float time = 0;
    /// <summary>
    /// Starts true, but the field initializer does not touch Time.timeScale; only the IsPause
    /// setter changes it.
    /// </summary>
    private bool isPause = true;

    private bool inited = false;

    /// <summary>
    /// Maps path point IDs to Nodes. DoInit fills it from the path layer, and SpawnObjectItem adds
    /// nodes it creates under fresh GUID keys.
    /// </summary>
    Dictionary<string, Node> pointNodes = new Dictionary<string, Node>();
    /// <summary>
    /// Registry holding one object per Node; every lookup and query method reads it. Building
    /// places stay registered here, and the building built on a place is reached through the
    /// place's controller instead.
    /// </summary>
    Dictionary<Node, BaseInObject> Objects = new Dictionary<Node, BaseInObject>();
    /// <summary>
    /// Layer objects that are neither markets, building places nor buildings; only DoInit adds to
    /// it.
    /// </summary>
    HashSet<BaseInObject> simpleObjects = new HashSet<BaseInObject>();

    public HashSet<BuildingObjectController> BuildingObjectControllersObjects = new HashSet<BuildingObjectController>();

    public HashSet<TradingPostObject> TradingPostObjects = new HashSet<TradingPostObject>();

    public HashSet<BuildingObjectController> ProductionBuildsControllers = new HashSet<BuildingObjectController>();
    public GameObject CanvasUI;
    public GameObject CanvasUIMain;
    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public event Action<float> OnTimeChanged = delegate { };
    public event Action<List<Resource>, BaseCharacter> OnResourcesAdded = delegate { };
    public event Action<List<Resource>, BaseInObject> OnResourcesTaked = delegate { };
    public event Action<List<Resource>> OnResourcesChanged = delegate { };
    public event Action<bool> OnLevelWasEnd = delegate { };
    public event Action<int> OnScoreChanged = delegate { };
    public event Action<BaseInObject> OnObjectSuccessDestroy = delegate { };
    public event Action<BuildingObjectController> OnBuildingSuccessDestroy = delegate { };
    public event Action<BuildingObjectController> OnBuildingSuccessBuild = delegate { };
    public event Action<BuildingObjectController> OnBuildingSuccessUpgrade = delegate { };
    public event Action<BaseInObject> OnObjectIdleWorkStart = delegate { };
    public event Action<BaseInObject> OnObjectIdleWorkStop = delegate { };

    GameObject parentObjects;

    public HashSet<BaseInObject> SimpleObjects { get => simpleObjects; }

    /// <summary>
    /// Lazily creates the root GameObject that every spawned object is parented to. The Unity bool
    /// check also treats a destroyed root as missing, so it is recreated.
    /// </summary>
    private GameObject ParentObjects
    {
        get
        {
            if (!parentObjects)
            {
                parentObjects = new GameObject("Objects");
                parentObjects.transform.position = Vector3.zero;
            }
            return parentObjects;
        }
    }

    public float PassedTime { get => time; }
    public float LevelTime { get; private set; }
    public float LevelStar1 { get; private set; }
    public float LevelStar2 { get; private set; }
    public float LevelStar3 { get; private set; }
    public int LevelNumber { get; private set; }

    public Graph Graph { get; private set; }

    public GameObject WorkerPrefab { get => workerPrefab; }
    public GameObject KnightPrefab { get => knightPrefab; }

    public bool GameInited { get => inited; }

    public OverseerController InputUserHandler { get => OverseerController.I; }

    public bool IsInit { get => inited; }

    public bool GameStarted { get; private set; }

    public bool PanelStartClosed { get; private set; }

    public bool GameIsEnd { get; private set; }

    /// <summary>
    /// The setter also sets Time.timeScale to 0 or 1. With scale 0, Time.deltaTime is 0, so
    /// TimeGhanger adds no time while paused.
    /// </summary>
    public bool IsPause
    {
        get => isPause;
        set
        {
            isPause = value;
            Time.timeScale = value ? 0.0F : 1.0F;
        }
    }

    public int HiredWorkers { get; private set; }

    public bool IsFinishPanel { get => isFinishPanel; set => isFinishPanel = value; }

    public Camera Camera => cam;
    public bool PuzzleObjectExists { get; private set; }

    public BuildingObjectController TownHallObjectBuildingController { get; private set; }
    /// <summary>
    /// Call once per level: pointNodes is never cleared, so a second call throws on duplicate point
    /// IDs. Layer 0 must be an ObjectLayer and layer 1 a PathLayer; otherwise the as-casts give
    /// null and the loops below throw.
    /// </summary>
    public void DoInit(Level level, int levelNumber)
    {
        GuideManager.I.Init(levelNumber);
        LevelNumber = levelNumber;
        LevelTime = level.TotalTime;
        LevelStar1 = level.Time1;
        LevelStar2 = level.Time2;
        LevelStar3 = level.Time3;

        ObjectLayer objectLayer = level.LayerContainer.Layers[0] as ObjectLayer;
        PathLayer pathLayer = level.LayerContainer.Layers[1] as PathLayer;

        Graph = new Graph();

        // Local point table used while building the graph; a duplicate point ID makes Add throw.
        Dictionary<string, Node> Points = new Dictionary<string, Node>();

        foreach (PathPoint p in pathLayer.PathGraph.Points)
        {
            Points.Add(p.ID, new Node(p.Position));
            pointNodes.Add(p.ID, Points[p.ID]);
        }
        // Each joint links two existing points; an ID missing from Points throws
        // KeyNotFoundException.
        foreach (PathJoint j in pathLayer.PathGraph.Joints)
        {
            Graph.AddNode(Points[j.Point1ID], Points[j.Point2ID]);
        }

        // Copies the keys into a list so their processing order can be changed below.
        List<string> ObjectKeys = new List<string>();
        foreach (string key in objectLayer.LayerObjectContainer.Objects.Keys)
        {
            ObjectKeys.Add(key);
        }

        int index = -1;
        // Finds a Town_hall template whose first settings list starts with a TownHall building
        // type. If none matches, index stays -1 and the order is left alone.
        var townHallKey = ObjectKeys.FirstOrDefault(x => objectLayer.LayerObjectContainer.Objects[x].Type == ObjectTemplateType.Town_hall
                                                    && objectLayer.LayerObjectContainer.Objects[x].SettingsItems[0].Count > 0
                                                    && objectLayer.LayerObjectContainer.Objects[x].SettingsItems[0][0].Type == (int)BuildingType.TownHall);

        if (!string.IsNullOrEmpty(townHallKey))
        {
            index = ObjectKeys.IndexOf(townHallKey);
        }

        if (index >= 0)
        {
            // Moves the town hall key to index 0 so it is spawned and processed before every other
            // object.
            ObjectKeys.MoveElement(index, 0);
        }

        foreach (string objectKey in ObjectKeys)
        {
            // Each object gets its own Node at its position, linked into the graph with the path
            // points it lists; unknown point IDs are skipped.
            Node objectNode = new Node(objectLayer.LayerObjectContainer.Objects[objectKey].Position);
            foreach (string id in objectLayer.LayerObjectContainer.Objects[objectKey].PointIDs)
            {
                if (Points.ContainsKey(id))
                    Graph.AddNode(objectNode, Points[id]);
            }
            BaseInObject currentObject = SpawnObject(objectLayer.LayerObjectContainer.Objects[objectKey]).GetComponent<BaseInObject>();
            currentObject.Node = objectNode;

            if (currentObject.GetComponent<PuzzleObject>() != null)
            {
                PuzzleObjectExists = true;
            }

            // For an obstacle whose first action is BreakObstacleAction, the first settings list
            // gives what it costs and the second what it yields. The action's worker count is
            // appended to the cost.
            ObstacleObject obstacle = currentObject.GetComponent<ObstacleObject>();
            if (obstacle != null && obstacle.ObjectActions.Count > 0 && obstacle.ObjectActions[0] is BreakObstacleAction)
            {
                List<Resource> resNeed = GetObjectResources(objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[0]);
                List<Resource> resGive = GetObjectResources(objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[1]);
                resNeed.Add(new Resource(Resource.Types.Worker, obstacle.ObjectActions[0].CountNeedWorkers));
                (obstacle.ObjectActions[0] as BreakObstacleAction).SetOverrideNeedResources(resNeed);
                (obstacle.ObjectActions[0] as BreakObstacleAction).SetOverrideGiveResources(resGive);
            }

            // Markets, building places and built buildings each get a new controller named after
            // their layer key.
            if (currentObject.GetComponent<MarketPlace>() != null || currentObject.GetComponent<BuildingPlace>() != null || currentObject.GetComponent<BuildingObject>() != null)
            {

                BuildingObjectController buildingController = new GameObject("BuildingObjectController, " + objectKey).AddComponent<BuildingObjectController>();
                buildingController.Flip = objectLayer.LayerObjectContainer.Objects[objectKey].Flip;
                buildingController.SetActions(GetObjectActions(objectLayer.LayerObjectContainer.Objects[objectKey]));
                BuildingObjectControllersObjects.Add(buildingController);

                // For bungalows, the controller's CustomData is the first settings list minus its
                // first entry. For example, items (a,1),(b,5),(c,3) leave resources for b and c.
                if (objectLayer.LayerObjectContainer.Objects[objectKey].Type == ObjectTemplateType.Bungalow)
                {
                    List<Resource> customData = GetObjectResources(objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[0]);
                    customData.RemoveAt(0);
                    buildingController.CustomData = customData;
                }
                // The market placeholder is replaced by a level-1 Market prefab. Its trades are
                // built from the two settings lists, paired by index.
                if (currentObject.GetComponent<MarketPlace>())
                {
                    GameObject prefab = GlobalSingletonBehaviour<ResourceManager>.I.GetObjectPrefab(BuildingType.Market, 1);
                    GameObject buildingObject = SpawnObject(prefab, currentObject.transform.position, Quaternion.identity, currentObject.Node, buildingController.Flip);
                    List<BaseObjectAction> actions = new List<BaseObjectAction>();

                    List<Resource> resNeed = GetObjectResources(objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[0]);
                    List<Resource> resGive = GetObjectResources(objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[1]);

                    // The number of trades is the shorter list's length. For example, 3 needs and
                    // 2 gives make 2 trades, and the third need is dropped. Each trade also needs
                    // its own worker count.
                    for (int i = 0; i < Mathf.Min(resNeed.Count, resGive.Count); i++)
                    {
                        WorkMarketAction marketAction = new WorkMarketAction() { BuildingObject = buildingObject.GetComponent<BuildingObject>() };
                        marketAction.ResourcesToNeedTrade = new List<Resource> { resNeed[i], new Resource(Resource.Types.Worker, marketAction.CountNeedWorkers) };
                        marketAction.ResourcesToGiveTrade = new List<Resource> { resGive[i] };
                        actions.Add(marketAction);
                    }

                    buildingObject.GetComponent<BuildingObject>().SetActions(actions, true);
                    buildingController.BaseBuildingObject = buildingObject.GetComponent<BuildingObject>();
                    buildingController.InitObject(buildingObject.GetComponent<BuildingObject>());
                    buildingObject.GetComponent<BuildingObject>().BuildingObjectController = buildingController;
                    // Registered here and currentObject set to null so the registration at the end
                    // of the loop does not add this node twice.
                    Objects.Add(objectNode, buildingObject.GetComponent<BuildingObject>());

                    Destroy(currentObject.gameObject);
                    currentObject = null;
                }
                else
                {
                    // A building is spawned only when the first settings item has a positive
                    // Value. Its Type selects the building kind and its Value the level passed to
                    // GetObjectPrefab. With Value 0 nothing is spawned here.
                    if (objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[0].Count > 0 && objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[0][0].Value > 0)
                    {

                    GameObject prefab = GlobalSingletonBehaviour<ResourceManager>.I.GetObjectPrefab((BuildingType)objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[0][0].Type, objectLayer.LayerObjectContainer.Objects[objectKey].SettingsItems[0][0].Value);
                        GameObject buildingObject = SpawnObject(prefab, currentObject.transform.position, Quaternion.identity, currentObject.Node, buildingController.Flip);
                        buildingObject.GetComponent<BuildingObject>().SetActions(GetObjectActions(objectLayer.LayerObjectContainer.Objects[objectKey]), true);
                        buildingController.BaseBuildingObject = buildingObject.GetComponent<BuildingObject>();
                        buildingController.InitObject(buildingObject.GetComponent<BuildingObject>());

                        // The town hall controller is read from the spawned TownHallObject's own
                        // controller reference.
                        if (buildingObject.GetComponent<TownHallObject>())
                        {
                            TownHallObjectBuildingController = buildingObject.GetComponent<TownHallObject>().BuildingObjectController;
                        }

                        // A building standing on a building place is not registered; the place
                        // stays in Objects, and GetObject<T> and GetObjects<T> reach the building
                        // through its controller.
                        if (!currentObject.GetComponent<BuildingPlace>())
                        {
                            Objects.Add(objectNode, buildingObject.GetComponent<BuildingObject>());
                        }
                    }

                    // Links the place and its controller both ways and gives the place the build
                    // actions listed in the second settings list.
                    if (currentObject.GetComponent<BuildingPlace>())
                    {
                        buildingController.BuildingPlace = currentObject.GetComponent<BuildingPlace>();
                        currentObject.GetComponent<BuildingPlace>().BuildingObjectController = buildingController;
                        currentObject.GetComponent<BuildingPlace>().SetActions(GetObjectActions(objectLayer.LayerObjectContainer.Objects[objectKey]));
                    }

                    // When the layer object is itself a building, a "building_place01" place is
                    // spawned at its position and linked to the controller. The original is
                    // destroyed, and the place is not registered in Objects.
                    if (currentObject.GetComponent<BuildingObject>())
                    {
                        LayerObject layerObject = new LayerObject("building_place01", currentObject.Position, string.Empty, objectLayer.LayerObjectContainer.Objects[objectKey].Flip, null, null, null);
                        BuildingPlace buildingPlace = SpawnObject(layerObject).GetComponent<BuildingPlace>();
                        buildingPlace.BuildingObjectController = buildingController;
                        buildingController.BuildingPlace = buildingPlace;
                        Destroy(currentObject.gameObject);
                        currentObject = null;
                    }
                }
            }
            else
            {
                simpleObjects.Add(currentObject);
            }
            // Registers objects that were not replaced above: simple objects and building places.
            if (currentObject != null)
            {
                Objects.Add(objectNode, currentObject);
            }
        }

        // When several puzzle objects exist, one is kept at random and the rest are destroyed and
        // unregistered; PuzzleObjectExists stays true.
        List<PuzzleObject> puzzleObjects = GetObjects<PuzzleObject>();
        if (puzzleObjects.Count > 1)
        {
            PuzzleObject keptPuzzleObject = puzzleObjects.Random();
            foreach (PuzzleObject puzzleObject in puzzleObjects)
            {
                if (puzzleObject != keptPuzzleObject)
                {
                    Destroy(puzzleObject.gameObject);
                    Objects.Remove(puzzleObject.Node);
                }
            }
        }

        // Start coins are added without overdraw. The dynamic start resources below are passed
        // with overdraw set to true.
        List<Resource> startRes = new List<Resource>();
        startRes.Add(new Resource(Resource.Types.Coin, level.StartCoin));
        AddResources(startRes);

        // The value array is read by the type array's indices, so it must be at least as long.
        if (level.StartDynamicResourceTypes != null && level.StartDynamicResourceValue != null)
        {
            List<Resource> startResources = new List<Resource>();
            for (int i = 0; i < level.StartDynamicResourceTypes.Length; i++)
            {
                startResources.Add(new Resource((Resource.Types)level.StartDynamicResourceTypes[i], level.StartDynamicResourceValue[i]));
            }
            AddResources(startResources, true);
        }

        GameResourceManager.I.StartWorkers = level.StartWorker;
        GameResourceManager.I.StartCapacity = level.StartCapacity;

        // Hooks are attached before inited is set, because inited lets Update start the level.
        LevelTaskController.I.OnTaskComplete += OnTaskComplete;
        voidHightlightChecker.OnClickVoid += OnClickVoid;
        inited = true;

        GameGUIManager.I.CalculateStarPositions(level);

        ThiefSpawner.I.DoInit(level.ThiefSpawns);
        BirdSpawner.I.DoInit(level.BirdSpawns);

        // Emits 0 so time listeners show a fresh clock before the time coroutine exists.
        OnTimeChanged(0);
    }

    /// <summary>
    /// Turns each settings item into a Resource with the item's Value as its count. A Type above
    /// the number of defined Resource.Types values falls back to Bamboo; any other Type is cast
    /// directly. An empty list gives an empty result.
    /// </summary>
    public List<Resource> GetObjectResources(List<ObjectSettingsItem> items)
    {
        List<Resource.Types> types = Enum.GetValues(typeof(Resource.Types)).Cast<Resource.Types>().ToList();
        var list = new List<Resource>();
        foreach (ObjectSettingsItem item in items)
        {
            Resource.Types type = Resource.Types.Bamboo;
            int count = item.Value;

            if (item.Type > types.Count)
            {
                type = Resource.Types.Bamboo;
            }
            else
            {
                type = (Resource.Types)item.Type;
            }

            list.Add(new Resource(type, count));
        }
        return list;
    }

    /// <summary>
    /// Reads only the second settings list. Each item's Type picks the build action and its Value
    /// becomes that action's MaxLevel; Market entries give null and are skipped.
    /// </summary>
    private List<BaseObjectAction> GetObjectActions(LayerObject layerObject)
    {
        List<BaseObjectAction> actions = new List<BaseObjectAction>();

        foreach (ObjectSettingsItem setting in layerObject.SettingsItems[1])
        {
            var action = BuildingType2Action((BuildingType)setting.Type);
            if (action != null)
            {
                (action as BuildObjectAction).MaxLevel = setting.Value;
                actions.Add(action);
            }
        }

        return actions;
    }

    /// <summary>
    /// Any BuildingType not listed throws a plain Exception, which aborts DoInit partway through.
    /// </summary>
    private BaseObjectAction BuildingType2Action(BuildingType type)
    {
        switch (type)
        {
            case BuildingType.Bakery:
                return new BuildBakeryAction();
            case BuildingType.Bamboo:
                return new BuildBambooThicketsAction();
            case BuildingType.Bungalow:
                return new BuildBungalowAction();
            case BuildingType.CarpentryWorkshop:
                return new BuildCarpentryWorkshopAction();
            case BuildingType.CleaningWorkshop:
                return new BuildCleaningShopAction();
            case BuildingType.CoconutFarm:
                return new BuildCoconutFarmAction();
            case BuildingType.Dehydrator:
                return new BuildDehydratorAction();
            case BuildingType.FishermansHut:
                return new BuildFishermansHutAction();
            case BuildingType.Grill:
                return new BuildGrillAction();
            case BuildingType.IceCreamShop:
                return new BuildIceCreamShopAction();
            case BuildingType.JewelryWorkshop:
                return new BuildJewelryWorkshopAction();
            case BuildingType.Jungle:
                return new BuildJungleAction();
            case BuildingType.Market:
                return null;
            case BuildingType.Mill:
                return new BuildMillAction();
            case BuildingType.Mixer:
                return new BuildMixerAction();
            case BuildingType.MuesliFactory:
                return new BuildMuesliFactoryAction();
            case BuildingType.Press:
                return new BuildPressAction();
            case BuildingType.SaltBarrel:
                return new BuildSaltBarrelAction();
            case BuildingType.Sandbox:
                return new BuildSandboxAction();
            case BuildingType.SushiWorkshop:
                return new BuildSushiWorkshopAction();
            case BuildingType.TownHall:
                return new BuildTownHallAction();
            case BuildingType.TradingPost:
                return new BuildTradingPostAction();
            case BuildingType.WeavingWorkshop:
                return new BuildWeavingWorkshopAction();
            default:
                throw new Exception();
        }
    }

    private void OnClickVoid()
    {
        // Clicking empty space clears the current selection.
        InteractObjectController.I.SelectObject(null);
    }

    void Update()
    {
        // Starts the level on the first left click after init and after the start panel is closed;
        // GameStarted prevents any further starts.
        if (Input.GetMouseButtonDown(0) && !GameStarted && GameInited && PanelStartClosed)
        {
            StartLevel();
        }
    }

    public void HandleSuccessDestroyObject(BaseInObject @object)
    {
        OnObjectSuccessDestroy.Invoke(@object);
    }

    public void HandleSuccessDestroyBuilding(BuildingObjectController objectController)
    {
        OnBuildingSuccessDestroy.Invoke(objectController);
    }

    public void HandleSuccessBuildBuilding(BuildingObjectController objectController)
    {
        OnBuildingSuccessBuild.Invoke(objectController);
    }

    public void HandleSuccessUpgradeBuilding(BuildingObjectController objectController)
    {
        OnBuildingSuccessUpgrade.Invoke(objectController);
    }

    public void HandleObjectIdleWorkStart(BaseInObject @object)
    {
        OnObjectIdleWorkStart.Invoke(@object);
    }

    public void HandleObjectIdleWorkStop(BaseInObject @object)
    {
        OnObjectIdleWorkStop.Invoke(@object);
    }

    public float GetFinishActionDurationWork(float baseActionDuration)
    {
        return baseActionDuration;
    }

    /// <summary>
    /// Refreshes saved-up tasks and resource listeners after counting the hire.
    /// </summary>
    public void HireWorker()
    {
        HiredWorkers++;
        DoResourcesChanged();
    }

    public void OnPanelStartOkClicked()
    {
        // Setting PanelStartClosed lets the next click in Update start the level.
        PanelStartClosed = true;
        GameGUIManager.I.ShowStartTipText();
        LevelTaskPingController.I.StartPing();
        GameGUIManager.I.ShowRetractablePanels();
    }

    void StartLevel()
    {
        GameGUIManager.I.HideStartTipText();
        LevelTaskPingController.I.PingEnable = true;
        TutorialManager.I.LoadTutorial(LevelNumber);
        // Time only begins to count here, not in DoInit.
        StartCoroutine(TimeGhanger());
        GameStarted = true;
    }

    void OnTaskComplete(Task task)
    {
        AudioWrapper.I.PlaySfx("complete_task");

        // Every completed task plays the sound, but the level finishes only once all tasks are
        // done; -1 asks DoFinishLevel to derive stars from time.
        if (LevelTaskController.I.AllTaskDone())
        {
            DoFinishLevel(-1);
        }
    }

    /// <summary>
    /// With -1, stars come from PassedTime, checked from the tightest limit first. For example,
    /// with Time3=60, Time2=90 and Time1=120, 75 seconds gives 2 stars and 130 seconds gives 0.
    /// Setting GameIsEnd ends the TimeGhanger loop on its next frame.
    /// </summary>
    private void DoFinishLevel(int stars = -1)
    {
        if (stars == -1)
        {
            stars = 0;
            if (PassedTime <= LevelStar3)
            {
                stars = 3;
            }
            else if (PassedTime <= LevelStar2)
            {
                stars = 2;
            }
            else if (PassedTime <= LevelStar1)
            {
                stars = 1;
            }
        }
        //выдаем  звездочкоавард
        if (stars == 3 && !UserData.I.GetLevel3StarsStatus(LevelNumber))
        {
            // The stars award is given only the first time this level is finished with 3 stars;
            // the saved status blocks repeats.
            AwardHandler.I.UpdateAward("award_stars", 1);
            UserData.I.SaveLevel3StarsStatus(LevelNumber, true);
        }
        
        // Raised with true on every finish, whatever the star count.
        OnLevelWasEnd(true);
        GameIsEnd = true;
        if (stars > 0)
        {
            // The progress flag is set only when at least one star was earned, but AddStars runs
            // for 0 stars too.
            TransitionManager.I.MustShowStarsProgress = true;
        }
        GameBonusesProgressManager.I.AddStars(stars, LevelNumber);
    }

    public Vector3 WorldPositionToCanvas(Vector3 worldPosition)
    {
        return RectTransformUtility.WorldToScreenPoint(cam, worldPosition);
    }

    public void DoPassLevel(int stars)
    {
        // Detached before DoAllTasks so this handler no longer reacts to task completions; the
        // level is finished once, below.
        LevelTaskController.I.OnTaskComplete -= OnTaskComplete;
        LevelTaskController.I.DoAllTasks();

        // Sets time one second inside the wanted bracket so the displayed time matches the stars.
        // For example, 2 stars with Time2=90 gives 89, and 0 stars with Time1=120 gives 121. Any
        // other value leaves time unchanged.
        switch (stars)
        {
            case 3:
                time = LevelStar3 - 1;
                break;
            case 2:
                time = LevelStar2 - 1;
                break;
            case 1:
                time = LevelStar1 - 1;
                break;
            case 0:
                time = LevelStar1 + 1;
                break;
        }
        OnTimeChanged(time);
        DoFinishLevel(stars);
    }

    /// <summary>
    /// Returns null for an unknown point ID.
    /// </summary>
    public Node GetPointNode(string pointID)
    {
        if (pointNodes.ContainsKey(pointID))
        {
            return pointNodes[pointID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Unknown IDs are skipped; the order of the input list is kept.
    /// </summary>
    public List<Node> GetPointNodes(List<string> pointIDs)
    {
        List<Node> pNodes = new List<Node>();
        foreach (string pointID in pointIDs)
        {
            if (pointNodes.ContainsKey(pointID))
            {
                pNodes.Add(pointNodes[pointID]);
            }
        }
        return pNodes;
    }

    /// <summary>
    /// The store is updated first, so handlers of both events already see the new totals.
    /// </summary>
    public void AddResources(List<Resource> resource, bool overdraw = false, BaseCharacter character = null)
    {
        GameResourceManager.I.AddResources(resource, overdraw);
        OnResourcesAdded(resource, character);
        DoResourcesChanged();
    }

    public void TakeResources(List<Resource> resource, BaseInObject baseObject)
    {
        GameResourceManager.I.TakeResources(resource);
        // Listeners get the list as returned by ChangeSign, not the list that was taken.
        OnResourcesTaked(GameResourceManager.I.ChangeSign(resource), baseObject);
        DoResourcesChanged();
    }

    /// <summary>
    /// For each raw resource type, the task key "act_save_up_" plus the type's string name is set
    /// to the current count. Coins use the separate key "act_save_up_gold".
    /// </summary>
    public void DoResourcesChanged()
    {
        foreach (Resource.Types type in GameResourceManager.I.RAW_RESOURCES)
        {
            int count = GameResourceManager.I.GetCountResource(type, GameResourceManager.I.Resources);
            LevelTaskController.I.UpdateTaskSet($"act_save_up_{ResourceManager.ResourceTypeToString(type)}", count);
        }

        LevelTaskController.I.UpdateTaskSet("act_save_up_gold", GameResourceManager.I.GetCountResource(Resource.Types.Coin, GameResourceManager.I.Resources));

        OnResourcesChanged(GameResourceManager.I.Resources);
    }

    /// <summary>
    /// One object per Node: adding at an occupied node replaces the earlier entry.
    /// </summary>
    public void AddObject(BaseInObject obj)
    {
        if (Objects.ContainsKey(obj.Node))
        {
            Objects[obj.Node] = obj;
        }
        else
        {
            Objects.Add(obj.Node, obj);
        }
    }

    public void RemoveObject(BaseInObject obj)
    {
        if (Objects.ContainsKey(obj.Node))
        {
            Objects.Remove(obj.Node);
        }
    }

    /// <summary>
    /// Nodes with no registered object are skipped.
    /// </summary>
    public List<BaseInObject> GetObjects(List<Node> nodes)
    {
        List<BaseInObject> bObjects = new List<BaseInObject>();
        foreach (Node node in nodes)
        {
            if (Objects.ContainsKey(node))
            {
                bObjects.Add(Objects[node]);
            }
        }
        return bObjects;
    }

    public bool IsObject(Node node)
    {
        return Objects.ContainsKey(node);
    }

    /// <summary>
    /// Throws KeyNotFoundException for an unregistered node; IsObject checks first.
    /// </summary>
    public BaseInObject GetObject(Node node)
    {
        return Objects[node];
    }

    /// <summary>
    /// Matches the action's exact runtime type; an action of a derived type is not returned.
    /// </summary>
    public List<BaseInObject> GetSimpleObjects(Type action)
    {
        return Objects.Values.Where(x => x is ISimpleObject && (x as ISimpleObject).Action.GetType() == action).ToList();
    }

    public List<BaseInObject> GetObjectsWithResource(Resource.Types resourceType)
    {
        return null;
    }

    /// <summary>
    /// Looks at registered objects first. If none is a T, it looks for a building of type T
    /// standing on a registered building place. Returns null when neither is found.
    /// </summary>
    public T GetObject<T>() where T : BaseInObject
    {
        T result = (T)Objects.Values.FirstOrDefault(x => x is T);

        if (result == null)
        {
            BaseInObject place = Objects.Values.FirstOrDefault(x => x is BuildingPlace && (x as BuildingPlace).BuildingObjectController.BaseBuildingObject is T);
            if (place != null)
            {
                result = (T)(BaseInObject)((place as BuildingPlace).BuildingObjectController.BaseBuildingObject);
            }
        }

        return result;
    }

    /// <summary>
    /// Collects directly registered matches first, then buildings of type T reached through
    /// building places.
    /// </summary>
    public List<T> GetObjects<T>() where T : BaseInObject
    {
        var list = new List<T>();
        foreach (var item in Objects.Values.Where(x => x is T))
        {
            list.Add((T)item);
        }

        foreach (var item in Objects.Values.Where(x => x is BuildingPlace && (x as BuildingPlace).BuildingObjectController.BaseBuildingObject is T))
        {
            BaseInObject buildingObject = (item as BuildingPlace).BuildingObjectController.BaseBuildingObject;
            list.Add((T)buildingObject);
        }

        return list;
    }

    public BaseInObject GetNearestObject(Vector3 position, string namePart = "")
    {
        // Matching is case-insensitive by substring, so the default empty namePart matches every
        // object. Returns the closest match, or null when nothing matches.
        return Objects.Values.Where(x => x != null && x.gameObject.name.ToLower().Contains(namePart.ToLower())).OrderBy(x => Vector3.Distance(position, x.transform.position)).FirstOrDefault();
    }

    public BaseInObject GetObjectOnNamePart(string namePart)
    {
        // Returns the first match in dictionary order, not the nearest one.
        return Objects.Values.Where(x => x != null && x.gameObject.name.ToLower().Contains(namePart.ToLower())).FirstOrDefault();

    }

    public List<BaseInObject> GetNearestObjects(Vector3 position, string namePart = "")
    {
        return Objects.Values.Where(x => x != null && x.gameObject.name.ToLower().Contains(namePart.ToLower())).OrderBy(x => Vector3.Distance(position, x.transform.position)).ToList();
    }

    public void StopNoPathPulsationAll()
    {
        // The null check uses Unity's overloaded comparison, so destroyed objects still in the
        // registry are skipped too.
        foreach (BaseInObject obj in Objects.Values)
        {
            if (obj != null)
            {
                obj.StopNoPathPulsate();
            }
        }
    }
    #region SPAWNING_OBJECTS

    /// <summary>
    /// Instantiates the prefab named by the layer object under the shared root. Flip is a negative
    /// X scale, and click and hover are routed to InteractObjectController. The Node is not set
    /// here; DoInit assigns it.
    /// </summary>
    public GameObject SpawnObject(LayerObject obj)
    {
        GameObject go = Instantiate(ResourceManager.I.GetObjectPrefab(obj.Name));
        go.transform.parent = ParentObjects.transform;
        go.transform.position = obj.Position;
        go.transform.localScale = new Vector3(obj.Flip ? -1 : 1, 1, 1);
        go.GetComponent<BaseInObject>().OnClick += (@object) => InteractObjectController.I.OnClickObject(@object);
        go.GetComponent<BaseInObject>().OnEnter += (@object) => InteractObjectController.I.OnHoverObject(@object);
        go.GetComponent<BaseInObject>().OnExit += (@object) => InteractObjectController.I.OnHoverObject(null);
        return go;
    }

    /// <summary>
    /// Copies position, rotation and Node from an existing object and takes flip from that object's
    /// LayerObject.
    /// </summary>
    public GameObject SpawnObject(string fullKey, BaseInObject baseObject)
    {
        GameObject go = Instantiate(ResourceManager.I.GetObjectPrefab(fullKey));
        go.transform.parent = ParentObjects.transform;
        go.transform.position = baseObject.transform.position;
        go.transform.rotation = baseObject.transform.rotation;
        go.GetComponent<BaseInObject>().Node = baseObject.Node;
        go.transform.localScale = new Vector3(baseObject.LayerObject.Flip ? -1 : 1, 1, 1);
        go.GetComponent<BaseInObject>().OnClick += (@object) => InteractObjectController.I.OnClickObject(@object);
        go.GetComponent<BaseInObject>().OnEnter += (@object) => InteractObjectController.I.OnHoverObject(@object);
        go.GetComponent<BaseInObject>().OnExit += (@object) => InteractObjectController.I.OnHoverObject(null);
        return go;
    }

    public GameObject SpawnObject(string fullKey, Vector3 position, Quaternion rotation, Node node, bool flip)
    {
        GameObject go = Instantiate(ResourceManager.I.GetObjectPrefab(fullKey));
        go.transform.parent = ParentObjects.transform;
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.GetComponent<BaseInObject>().Node = node;
        go.transform.localScale = new Vector3(flip ? -1 : 1, 1, 1);
        go.GetComponent<BaseInObject>().OnClick += (@object) => InteractObjectController.I.OnClickObject(@object);
        go.GetComponent<BaseInObject>().OnEnter += (@object) => InteractObjectController.I.OnHoverObject(@object);
        go.GetComponent<BaseInObject>().OnExit += (@object) => InteractObjectController.I.OnHoverObject(null);
        return go;
    }

    public GameObject SpawnObject(GameObject prefab, Vector3 position, Quaternion rotation, Node node, bool flip)
    {
        GameObject go = Instantiate(prefab);
        go.transform.parent = ParentObjects.transform;
        go.transform.position = position;
        go.transform.rotation = rotation;
        go.GetComponent<BaseInObject>().Node = node;
        go.transform.localScale = new Vector3(flip ? -1 : 1, 1, 1);
        go.GetComponent<BaseInObject>().OnClick += (@object) => InteractObjectController.I.OnClickObject(@object);
        go.GetComponent<BaseInObject>().OnEnter += (@object) => InteractObjectController.I.OnHoverObject(@object);
        go.GetComponent<BaseInObject>().OnExit += (@object) => InteractObjectController.I.OnHoverObject(null);
        return go;
    }

    /// <summary>
    /// Returns null when no prefab exists for the key. Flip is not applied here, so the prefab's
    /// own scale is kept.
    /// </summary>
    public GameObject SpawnObject(string fullKey, Node node)
    {
        GameObject asset = ResourceManager.I.GetObjectPrefab(fullKey);
        if (asset == null)
        {
            return null;
        }
        GameObject go = Instantiate(asset);
        go.GetComponent<BaseInObject>().Node = node;
        go.transform.parent = ParentObjects.transform;
        go.transform.position = node.Position;
        go.GetComponent<BaseInObject>().OnClick += (@object) => InteractObjectController.I.OnClickObject(@object);
        go.GetComponent<BaseInObject>().OnEnter += (@object) => InteractObjectController.I.OnHoverObject(@object);
        go.GetComponent<BaseInObject>().OnExit += (@object) => InteractObjectController.I.OnHoverObject(null);
        return go;
    }

    public GameObject SpawnObjectItem(Resource.Types type, int upgrade, Vector3 position, Node from, Node node)
    {
        // The prefab key is the type name followed by the upgrade padded to two digits, so upgrade
        // 3 gives the name plus "03".
        GameObject go = Instantiate(ResourceManager.I.GetObjectPrefab($"{type.ToString()}{upgrade:00}"));

        // With no target node, a new node is created at the position, stored under a GUID key and
        // linked to from; from must already be in the graph.
        if (node == null)
        {
            node = new Node(position);
            pointNodes.Add(Guid.NewGuid().ToString(), node);
            Graph.AddNode(from, node);
        }

        go.GetComponent<BaseInObject>().Node = node;
        go.transform.parent = ParentObjects.transform;
        go.transform.position = position;
        go.GetComponent<BaseInObject>().OnClick += (@object) => InteractObjectController.I.OnClickObject(@object);
        go.GetComponent<BaseInObject>().OnEnter += (@object) => InteractObjectController.I.OnHoverObject(@object);
        go.GetComponent<BaseInObject>().OnExit += (@object) => InteractObjectController.I.OnHoverObject(null);
        // Unlike the other spawn helpers, this one also registers the item in Objects.
        AddObject(go.GetComponent<BaseInObject>());
        return go;
    }
    #endregion

    /// <summary>
    /// Runs once per frame until GameIsEnd. Time grows only in Normal and Crazy modes, yet the
    /// current value is emitted every frame in all modes. Pausing adds nothing because
    /// Time.deltaTime is 0 at time scale 0.
    /// </summary>
    private IEnumerator TimeGhanger()
    {
        while (!GameIsEnd)
        {

            if (UserData.I.GameMode == GameMode.Normal || UserData.I.GameMode == GameMode.Crazy)
            {
                time += Time.deltaTime;
            }
            OnTimeChanged(time);
            yield return null;
        }
    }
}
