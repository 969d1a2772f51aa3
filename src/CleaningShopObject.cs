/*
 * A production building with four work actions keyed by ActionUgprade 1 to 4, plus an upgrade and
 * a break action; a single hammer animator runs while work is in progress.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CleaningShopObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator hammerAnimator;

    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions
    {
        get { return objectActions; }
        set { objectActions = value; }
    }
    
    /// <summary>
    /// The upgrade cap follows the matching build action's MaxLevel, falling back to the current
    /// Upgrade level when none is listed.
    /// </summary>
    protected override void AddAdditionalActions()
    {
        var buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
        UpgradeBuildingAction = new UpgradeCleaningShopAction()
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };
        ObjectActions.AddRange(new List<BaseObjectAction>()
        {
            UpgradeBuildingAction,
            new WorkCleaningShopAction() { BuildingObject = this, ActionUgprade = 1 },
            new WorkCleaningShopAction() { BuildingObject = this, ActionUgprade = 2 },
            new WorkCleaningShopAction() { BuildingObject = this, ActionUgprade = 3 },
            new WorkCleaningShopAction() { BuildingObject = this, ActionUgprade = 4 },
            new BreakBuildingAction()
        });
    }

    /// <summary>
    /// Work actions play the shop sound and set the hammer's Works flag, which UseEnd resets when a
    /// work action finishes.
    /// </summary>
    protected override void UseBegin(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_cleaning_shop");
            hammerAnimator.SetBool("Works", true);
        }
    }
    
    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            hammerAnimator.SetBool("Works", false);
        }
    }
}
