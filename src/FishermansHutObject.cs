/*
 * Sets up a fisherman's hut production building with an upgrade action, four work actions for
 * upgrade levels 1 to 4 and a break action. When a work action starts, the work sound plays and
 * the boat and wave animators get their Works flag raised. The flag is lowered when the action
 * ends.
 */
using LevelConstruct;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FishermansHutObject : ProductionBuildingObject
{
    [SerializeField]
    private Animator boatAnimator;
    [SerializeField]
    private Animator waveAnimator;

    private List<BaseObjectAction> objectActions;

    public override List<BaseObjectAction> ObjectActions { get => objectActions; set => objectActions = value; }

    protected override void AddAdditionalActions()
    {
        var buildAction = objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName) as BuildObjectAction;

        // The max level falls back to the current level when no build action exists for this
        // object name.
        UpgradeBuildingAction = new UpgradeFishermansHutAction() { BuildingObject = this, MaxLevel = buildAction != null ? buildAction.MaxLevel : Upgrade };
        objectActions.AddRange(new List<BaseObjectAction>{
                UpgradeBuildingAction,
                new WorkFishermansHutAction(){BuildingObject = this, ActionUgprade = 1},
                new WorkFishermansHutAction(){BuildingObject = this, ActionUgprade = 2},
                new WorkFishermansHutAction(){BuildingObject = this, ActionUgprade = 3},
                new WorkFishermansHutAction(){BuildingObject = this, ActionUgprade = 4},
                new BreakBuildingAction(),
            });
    }

    protected override void UseBegin(BaseObjectAction action)
    {
        if(action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_fishermans_hut");
            boatAnimator.SetBool("Works", true);
            waveAnimator.SetBool("Works", true);
        }
    }

    /// <summary>
    /// Mirrors UseBegin so both animators return to idle after the work ends.
    /// </summary>
    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            boatAnimator.SetBool("Works", false);
            waveAnimator.SetBool("Works", false);
        }
    }
}
