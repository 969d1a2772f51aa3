/*
 * Sandbox production building with a limited charge count. Each completed work action fills the
 * worker's backpack and spends one charge; a refresh action rolls a new count, and an icon signals
 * when none are left. It carries its own copy of the work cycle to add these charge steps. For
 * build, upgrade and break actions, it also clears idle progress and notifies GameManager. The
 * charge setter keeps RefreshSandboxAction informed, so the actions must be registered before
 * charges are first set.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Map;

public class SandboxObject : ProductionBuildingObject, IIdleProductionObject
{
    [SerializeField]
    private GameObject idleWorkbarPrefab;

    [SerializeField]
    private int maxCharges = 5;

    [SerializeField]
    private GameObject noChargesIcon;

    [SerializeField]
    private GameObject refreshEffect;

    private int currentCharges;

    public int CurrentCharges
    {
        get
        {
            return currentCharges;
        }
        // Every assignment refreshes the no-charges icon, copies current and max charges into the
        // RefreshSandboxAction and signals a resources change. It requires that action to be
        // present in ObjectActions, which is why AddAdditionalActions adds it before assigning
        // charges.
        set
        {
            currentCharges = value;
            UpdateNoChargesIcon();

            RefreshSandboxAction refreshAction = (RefreshSandboxAction)ObjectActions.FirstOrDefault(x => x is RefreshSandboxAction);
            refreshAction.CurrentCharges = currentCharges;
            refreshAction.MaxCharges = maxCharges;

            LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
        }
    }

    private HudBar idleWorkBar;
    /// <summary>
    /// Created on first access under the UI canvas at offsetWorkBar from the building, and left
    /// inactive until shown.
    /// </summary>
    private HudBar IdleWorkBar
    {
        get
        {
            if (idleWorkBar == null)
            {
                GameObject workBarObject = Instantiate(idleWorkbarPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
                idleWorkBar = workBarObject.GetComponent<HudBar>();
                idleWorkBar.transform.position = transform.position + (Vector3)offsetWorkBar;
                workBarObject.SetActive(false);
            }

            return idleWorkBar;
        }
    }

    public override event Action<string> OnBuilt = (a) => { };

    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions { get { return objectActions; } set { objectActions = value; } }


    public bool ShowInPanelActions { get { return false; } }

    private ObjectIdleProgress idleProgress;
    /// <summary>
    /// This class only ever clears it. While it is null, the no-charges icon follows CurrentCharges
    /// alone.
    /// </summary>
    public ObjectIdleProgress IdleProgress
    { get
        {
            return idleProgress;
        }
    }

    protected override void AddAdditionalActions()
    {
        BuildObjectAction buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);

        UpgradeBuildingAction = new UpgradeSandboxAction
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };
        objectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction, 
            new WorkSandboxAction { BuildingObject = this },
            new BreakBuildingAction(),
            new RefreshSandboxAction { BuildingObject = this }
        });

        // Random.Range with int bounds excludes the upper one, so a new sandbox starts with 3, 4
        // or 5 charges.
        CurrentCharges = UnityEngine.Random.Range(3, 6);
    }

    public void ResetGrowing()
    {
        UpdateNoChargesIcon();
    }

    /// <summary>
    /// Follows the base production cycle but never calls UseBegin or UseEnd, and never raises
    /// OnUseStart or OnUseEnd. It adds the idle reset, charge use and refresh handling.
    /// </summary>
    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        ObjectTaskProgress taskProgress = GetTaskProgress(action);

        TrySetActiveBuildEffect(action, true);

        AddWaitingCharacters(action, 1);

        while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources))
            yield return null;

        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);

        float timer = durationWork;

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

        if (action is WorkBuildingAction)
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_sandbox");
        
        // Building, upgrading or breaking drops any idle progress, hides the idle bar and tells
        // GameManager that idle work has started for this object.
        if (action is BreakBuildingAction || action is BuildObjectAction || action is UpgradeBuildingAction)
        {
            idleProgress = null;
            IdleWorkBar.gameObject.SetActive(false);

            LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
        }


        if (durationWork > 1)
            WorkBar.gameObject.SetActive(true);

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);

        while (timer >= 0)
        {
            if (!taskProgress.Paused || taskProgress.Time / durationWork < 0.95f)
            {
                timer -= DeltaTimeWork;
                taskProgress.Time = durationWork - timer;

                if (durationWork > 1)
                {
                    WorkBar.gameObject.SetActive(true);
                    WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork); //work
                }
            }

            if (taskProgresses.Count == 1 && durationWork > 1)
            {
                WorkBar.gameObject.SetActive(true);
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork); //work
            }

            yield return null;
        }

        TrySetActiveBuildEffect(null, false);

        bool noResourcesPlaceSfx = false;

        while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources))
        {
            StuckWithFullStorage = true;

            if (!noResourcesPlaceSfx)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                noResourcesPlaceSfx = true;
            }

            WorkBar.UpdateBar(noPlaceForResourceWorkbarIcon, taskProgress.Icon, durationWork - timer, durationWork);
            yield return null;
        }

        StuckWithFullStorage = false;

        var pontPos = transform.position;

        if (durationWork > 1)
            WorkBar.gameObject.SetActive(false);

        // Unlike the base chain, there is no repair branch, and a finished refresh is checked
        // last.
        if (action is UpgradeSandboxAction)
            OnUpgrade(action.Key, Upgrade + 1);
        else if (action is WorkSandboxAction)
        {
            List<Resource> producedResources = ObjectCopier.Clone(action.GiveResources.Where(x => !x.IsServiceResource()).ToList());

            Worker worker = character as Worker;
            worker.FillBackpack(producedResources, false, (resources) => {
                foreach (Resource x in resources)
                {
                    GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward(string.Format("award_{0}", ResourceManager.ResourceTypeToString(x.Type)), x.Count);
                    LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(string.Format("act_produce_{0}", ResourceManager.ResourceTypeToString(x.Type)), x.Count);
                }
            });

            // Each completed work action spends one charge. With 1 left, the icon appears as the
            // count reaches 0, provided no idle progress exists.
            CurrentCharges--;
            UpdateNoChargesIcon();
        }         
        else if (action is BreakBuildingAction)
            PreDestroyBuilding();
        else if (action is BuildObjectAction)
            OnBuilt(action.Key);
        else if (action is RefreshSandboxAction)
        {
            // Refreshing rolls a fresh 3 to 5 charges, replacing whatever remained, and spawns the
            // effect 80 units above the building.
            CurrentCharges = UnityEngine.Random.Range(3,6);

            Instantiate(refreshEffect, transform.position + Vector3.up * 80, Quaternion.identity);
        }

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
        SetWaitingCharacters(action, 0);
        ClearSendedCharacters(action);
        PlayOnEndUse(pontPos);

        RemoveTaskProgress(action);

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    /// <summary>
    /// Shown only when the sandbox is out of charges and has no idle progress.
    /// </summary>
    private void UpdateNoChargesIcon()
    {
        noChargesIcon.SetActive(IdleProgress == null && CurrentCharges == 0);
    }
}
