/*
 * A bakery building that adds an upgrade action, four work actions at upgrade levels 1 to 4 and a
 * demolish action to its action list. While any work action runs, it plays the bakery sound and
 * sets the Works flag on both fire animators until the action ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BakeryObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator fireBigAnimator;
    [SerializeField]
    private Animator fireSmallAnimator;
    
    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions { get => objectActions; set => objectActions = value; }

    protected override void AddAdditionalActions()
    {
        // The upgrade cap comes from the build action whose ObjectName matches this one. If no
        // such action is listed, the current Upgrade value is used instead.
        BuildObjectAction buildAction = (BuildObjectAction)objectActions
            .FirstOrDefault(x => (x is BuildObjectAction) && x.ObjectName == ObjectName);
        UpgradeBuildingAction = new UpgradeBakeryAction { BuildingObject = this, MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel};

        this.objectActions.AddRange(new List<BaseObjectAction>
        {
            UpgradeBuildingAction,
            new WorkBakeryAction { BuildingObject = this, ActionUgprade = 1},
            new WorkBakeryAction { BuildingObject = this, ActionUgprade = 2},
            new WorkBakeryAction { BuildingObject = this, ActionUgprade = 3},
            new WorkBakeryAction { BuildingObject = this, ActionUgprade = 4},
            new BreakBuildingAction()
        });
    }

    protected override void UseBegin(BaseObjectAction action)
    {
        // The Works flags set here stay on until UseEnd receives a work action.
        if(action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_bakery");
            fireBigAnimator.SetBool("Works", true);
            fireSmallAnimator.SetBool("Works", true);
        }
    }
    
    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            fireBigAnimator.SetBool("Works", false);
            fireSmallAnimator.SetBool("Works", false);
        }
    }
}
