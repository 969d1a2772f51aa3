/*
 * Runs a trading post where the town's raw resources are sold for coins. The player picks
 * resources in the PanelSell window, which HandleNoWorkersAction opens. A confirmed sale becomes a
 * WorkTradingPostAction that is sent through OverseerController. When the Use coroutine completes
 * that action, the worker's backpack is filled with the coin value of the goods. Upgrade, repair,
 * break and build actions share the same timed coroutine. Cells and Capacity come from the config
 * entry for the building's current level.
 */
using RENDATIA;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Newtonsoft.Json.Linq;

public class TradingPostObject : BuildingObject
{
    [SerializeField]
    private GameObject screenResourceItemPrefab;

    /// <summary>
    /// Cells and Capacity limit what the sell panel offers. Both are read from the config in
    /// AddAdditionalActions.
    /// </summary>
    [HideInInspector]
    public int Cells;
    [HideInInspector]
    public int Capacity;

    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions 
    { 
        get => objectActions;
        set => objectActions = value;
    }

    /// <summary>
    /// Initialised with an empty delegate, so the Invoke in Use works even when nobody has
    /// subscribed.
    /// </summary>
    public override event Action<string> OnBuilt = delegate { };

    protected override void AddAdditionalActions()
    {
        // This lookup must run before objectActions is replaced below, because the new list no
        // longer holds the build action.
        BuildObjectAction buildObjectAction =
            (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName);

        this.UpgradeBuildingAction = new UpgradeTradingPostAction
        {
            BuildingObject = this,
            MaxLevel = buildObjectAction == null ? this.Upgrade : buildObjectAction.MaxLevel
        };

        // Replaces the list rather than appending to it, leaving only upgrade, open-sell and
        // repair actions.
        objectActions = new List<BaseObjectAction> {
                            this.UpgradeBuildingAction,
                            new OpenPanelSellAction { BuildingObject = this },
                            new RepairTradingPostAction { BuildingObject = this },
                        };

        base.Awake();

        // Set custom cells & capacity after awake()
        PlayerAction playerAction = ConfigManager.Instance.GetPlayerAction($"act_build_{this.UpgradeBuildingAction.ObjectName}{Upgrade:00}");
        Cells = LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Cell, playerAction.GiveResources);
        Capacity = LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Capacity, playerAction.GiveResources);

        // Only posts that are already built (level above zero) are registered with GameManager.
        if (Upgrade > 0)
        {
            LocalSingletonBehaviour<GameManager>.I.TradingPostObjects.Add(this);
        }
    }

    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        ObjectTaskProgress taskProgress = GetTaskProgress(action);

        TrySetActiveBuildEffect(action, true);
        // Flags the post as being destroyed as soon as a break action starts, before any waiting
        // or timing.
        if (action is BreakTradingPostAction)
            IsDestroying = true;

        AddWaitingCharacters(action, 1);
        // Waits until the number of characters that NeedResources requires have arrived.
        while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources))
            yield return null;

        // Начинаем расчет затраченного времени.
        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);

        float timer = durationWork;

        // Если обращаются к Зданию не напрямую.
        if (!mainInGroup)
        {
            while (timer >= 0)
            {
                timer -= DeltaTimeWork;

                yield return null;
            }

            RemoveSendedCharacters(action, character);

            yield break;
        }


        if (durationWork > 1)
            WorkBar.gameObject.SetActive(true);

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);

        while (timer >= 0)
        {
            if (!taskProgress.Paused)
            {
                timer -= DeltaTimeWork;

                taskProgress.Time = durationWork - timer;
            }

            // Unlike the town hall, the bar is refreshed every frame even while paused, and it
            // then shows the frozen progress.
            if (durationWork > 1)
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);


            yield return null;
        }

        TrySetActiveBuildEffect(null, false);
        Vector3 onEndUsePos = this.transform.position;

        if (durationWork > 1)
            WorkBar.gameObject.SetActive(false);

        if (action is UpgradeTradingPostAction)
            this.OnUpgrade(action.Key, Upgrade + 1);
        else if (action is WorkTradingPostAction)
        {
            // The coin amount is GetCostOfResources applied to the resources chosen in the sell
            // panel. It is placed into the acting worker's backpack as one Coin resource.
            var saleResources = ((WorkTradingPostAction)action).ResourcesToSell;
            int costOfResources = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResources(saleResources);
            Worker worker = character as Worker;

            worker.FillBackpack(new List<Resource>() { new Resource(Resource.Types.Coin, costOfResources) }, false, null);
        }
        else if (action is BreakTradingPostAction)
        {
            // Breaking finishes by handing the building over to PreDestroyBuilding.
            this.PreDestroyBuilding();
        }
        else if (action is BuildObjectAction)
        {
            // Passes the action's key to OnBuilt subscribers.
            OnBuilt.Invoke(action.Key);
        }

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);

        SetWaitingCharacters(action, 0);
        ClearSendedCharacters(action);

        PlayOnEndUse(onEndUsePos);

        // Действие закончилось, постройка свободна...
        RemoveTaskProgress(action);
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    public override void HandleNoWorkersAction(BaseObjectAction action)
    {
        var panel = LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>();
        // The panel is given only the resource types for which IsRawResource is true, together
        // with this level's Cells and Capacity limits.
        panel.Init(ObjectCopier.Clone(LocalSingletonBehaviour<GameResourceManager>.I.Resources.Where(x => LocalSingletonBehaviour<GameResourceManager>.I.IsRawResource(x.Type)).ToList()), Cells, Capacity);
        // Both handlers remove themselves and each other. Whichever way the panel closes,
        // reopening it never stacks duplicate subscriptions.
        panel.OnAbort += OnPanelAbort;
        panel.OnSold += OnPanelSold;
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.OpenWindow(null, null, "PanelSell", false, true, false);
    }

    private void OnPanelAbort()
    {
        var panel = LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>();
        panel.OnAbort -= OnPanelAbort;
        panel.OnSold -= OnPanelSold;
    }

    private void OnPanelSold(List<Resource> resources)
    {
        var panel = LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.GetWindow("PanelSell").GetComponent<PanelSell>();
        panel.OnAbort -= OnPanelAbort;
        panel.OnSold -= OnPanelSold;

        // A null or empty sale starts no action, and no worker is sent.
        if (resources != null && resources.Count > 0)
        {
            BaseObjectAction action = new WorkTradingPostAction { BuildingObject = this, ResourcesToSell = resources };
            LocalSingletonBehaviour<OverseerController>.I.InteractWithObject(this, action);
        }
    }
}
