/*
 * Sushi workshop production building. It registers an upgrade action, four tiered work actions and
 * a break action, and animates its sign, plus an optional shine, while a work action runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SushiWorkshop : ProductionBuildingObject
{
    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions { get { return objectActions; } set { objectActions = value; } }

    [SerializeField]
    private Animator shineAnimator;

    [SerializeField]
    private Animator signAnimator;

    /// <summary>
    /// Expects ObjectActions to be assigned beforehand. MaxLevel falls back to the current Upgrade
    /// when no BuildObjectAction exists for this object's name.
    /// </summary>
    protected override void AddAdditionalActions()
    {
        BuildObjectAction buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);

        UpgradeBuildingAction = new UpgradeSushiWorkshopAction
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };
        objectActions.AddRange(new List<BaseObjectAction> {
            UpgradeBuildingAction,
            new WorkSushiWorkshopAction { BuildingObject = this, ActionUgprade = 1 },
            new WorkSushiWorkshopAction { BuildingObject = this, ActionUgprade = 2 },
            new WorkSushiWorkshopAction { BuildingObject = this, ActionUgprade = 3 },
            new WorkSushiWorkshopAction { BuildingObject = this, ActionUgprade = 4 },
            new BreakBuildingAction()
        });
    }

    protected override void UseBegin(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_sushi_workshop");

            // The shine animator is optional and skipped when unassigned, while the sign animator
            // is required for every work action.
            if (shineAnimator != null)
                shineAnimator.SetBool("Works", true);

            signAnimator.SetBool("Works", true);
        }
    }

    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            if (shineAnimator != null)
                shineAnimator.SetBool("Works", false);

            // Clears the same Works flags set in UseBegin, again only for work actions.
            signAnimator.SetBool("Works", false);
        }
    } 
}
