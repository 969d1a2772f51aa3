/*
 * Salt barrel production building. It registers an upgrade action, four tiered work actions and a
 * break action, and turns on its tube animation and work sound for work actions only.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SaltBarrelObject : ProductionBuildingObject
{ 
    private List<BaseObjectAction> objectActions;
    public override List<BaseObjectAction> ObjectActions { get { return objectActions; } set { objectActions = value; } }

    [SerializeField]
    private Animator tubeAnimator;

    /// <summary>
    /// Assumes ObjectActions is already assigned. The upgrade cap comes from the BuildObjectAction
    /// matching this object's name; without one, MaxLevel equals the level already reached.
    /// </summary>
    protected override void AddAdditionalActions()
    {
        BuildObjectAction buildAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);

        UpgradeBuildingAction = new UpgradeSaltBarrelAction
        {
            BuildingObject = this,
            MaxLevel = buildAction == null ? Upgrade : buildAction.MaxLevel
        };
        objectActions.AddRange(new List<BaseObjectAction> {
            UpgradeBuildingAction,
            new WorkSaltBarrelAction { BuildingObject = this, ActionUgprade = 1 },
            new WorkSaltBarrelAction { BuildingObject = this, ActionUgprade = 2 },
            new WorkSaltBarrelAction { BuildingObject = this, ActionUgprade = 3 },
            new WorkSaltBarrelAction { BuildingObject = this, ActionUgprade = 4 },
            new BreakBuildingAction()
        });
    }

    protected override void UseBegin(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_salt_barrel");
            tubeAnimator.SetBool("Works", true);
        }
    }

    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
        {
            // Only work actions reset Works, matching UseBegin, so upgrades and breaks leave the
            // animator untouched.
            tubeAnimator.SetBool("Works", false);
        }
    } 
}
