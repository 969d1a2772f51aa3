/*
 * A production building whose work action comes in four variants, one per ActionUgprade value 1 to
 * 4, alongside its upgrade and break actions; starting and ending work toggles its two hook
 * animators together.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CarpentryWorkshopObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator hook01Animator;
    [SerializeField]
    private Animator hook02Animator;

    private List<BaseObjectAction> objectActions;
    
    public override List<BaseObjectAction> ObjectActions
    {
        get { return objectActions; }
        set { objectActions = value; }
    }
    
    /// <summary>
    /// The upgrade cap is the matching build action's MaxLevel, or the current Upgrade level when
    /// no such action is listed.
    /// </summary>
    protected override void AddAdditionalActions()
    {
        var buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
        UpgradeBuildingAction = new UpgradeCarpentryWorkshopAction()
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };
        ObjectActions.AddRange(new List<BaseObjectAction>()
        {
            UpgradeBuildingAction,
            new WorkCarpentryWorkshopAction() { BuildingObject = this, ActionUgprade = 1 },
            new WorkCarpentryWorkshopAction() { BuildingObject = this, ActionUgprade = 2 },
            new WorkCarpentryWorkshopAction() { BuildingObject = this, ActionUgprade = 3 },
            new WorkCarpentryWorkshopAction() { BuildingObject = this, ActionUgprade = 4 },
            new BreakBuildingAction()
        });
    }

    /// <summary>
    /// Any WorkBuildingAction plays the workshop sound and sets Works on both hooks; UseEnd below
    /// clears the flag on both when the same kind of action finishes.
    /// </summary>
    protected override void UseBegin(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_carpentry_workshop");
            hook01Animator.SetBool("Works", true);
            hook02Animator.SetBool("Works", true);
        }
    }
    
    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            hook01Animator.SetBool("Works", false);
            hook02Animator.SetBool("Works", false);
        }
    }
}
