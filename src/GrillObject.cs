/*
 * Sets up a grill production building with an upgrade action, four work actions for upgrade levels
 * 1 to 4 and a break action, and it animates its smoke while a work action is running.
 */
using LevelConstruct;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GrillObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator smokeAnimator;

    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions { get => objectActions; set => objectActions = value; }

    protected override void AddAdditionalActions()
    {
        var buildAction = objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName) as BuildObjectAction;

        // The max level falls back to the current level when no build action exists for this
        // object name.
        UpgradeBuildingAction = new UpgradeGrillAction() { BuildingObject = this, MaxLevel = buildAction != null ? buildAction.MaxLevel : Upgrade };
        objectActions.AddRange(new List<BaseObjectAction>{
                UpgradeBuildingAction,
                new WorkGrillAction(){BuildingObject = this, ActionUgprade = 1},
                new WorkGrillAction(){BuildingObject = this, ActionUgprade = 2},
                new WorkGrillAction(){BuildingObject = this, ActionUgprade = 3},
                new WorkGrillAction(){BuildingObject = this, ActionUgprade = 4},
                new BreakBuildingAction(),
            });
    }

    /// <summary>
    /// Work actions play the grill sound and start the smoke; UseEnd stops the smoke again for the
    /// same action types.
    /// </summary>
    protected override void UseBegin(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_grill");
            smokeAnimator.SetBool("Works", true);
        }
    }

    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            smokeAnimator.SetBool("Works", false);
        }
    }
}
