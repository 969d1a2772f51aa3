/*
 * Sets up a weaving workshop's production actions. It adds an upgrade action, one work action for
 * each of levels 1 to 4, and a break action. While a work action runs, the workshop plays a sound
 * and turns on both working-light animations. The lights are switched off when the action ends.
 */
using RENDATIA;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Newtonsoft.Json.Linq;

public class WeavingWorkshopObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator light01Animator;
    [SerializeField]
    private Animator light02Animator;
    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions
    {
        get => objectActions;
        set => objectActions = value;
    }

    protected override void AddAdditionalActions()
    {
        // If no build action matches this object's name, the current Upgrade level serves as the
        // upgrade cap.
        BuildObjectAction buildObjectAction =
            (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName);

        this.UpgradeBuildingAction = new UpgradeWeavingWorkshopAction
        {
            BuildingObject = this,
            MaxLevel = buildObjectAction == null ? this.Upgrade : buildObjectAction.MaxLevel
        };

        // Appends four work actions that differ only in ActionUgprade (1 to 4), placed after the
        // upgrade action and before the break action.
        objectActions.AddRange(new List<BaseObjectAction> {
                            this.UpgradeBuildingAction,
                            new WorkWeavingWorkshopAction { BuildingObject = this, ActionUgprade = 1},
                            new WorkWeavingWorkshopAction { BuildingObject = this, ActionUgprade = 2},
                            new WorkWeavingWorkshopAction { BuildingObject = this, ActionUgprade = 3},
                            new WorkWeavingWorkshopAction { BuildingObject = this, ActionUgprade = 4},
                            new BreakBuildingAction(),
                        });
    }

    protected override void UseBegin(BaseObjectAction action)
    {
        // The sound plays once when work begins. UseEnd only switches the lights off and stops no
        // sound.
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_weaving_workshop");
            light01Animator.SetBool("Works", true);
            light02Animator.SetBool("Works", true);
        }
    }

    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            light01Animator.SetBool("Works", false);
            light02Animator.SetBool("Works", false);
        }
    }
}
