/*
 * Fisherman's hut actions: a fixed level-1 build, an upgrade keyed by the next level, and a work
 * action keyed by ActionUgprade instead of the building's Upgrade.
 */
using UnityEngine;

public class BuildFishermansHutAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_fishermans_hut01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "fishermans_hut";
        }
    }

    public override string IconName
    {
        get
        {
            return "build_fishermans_hut";
        }
    }
}
public class UpgradeFishermansHutAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 3 gives "act_build_fishermans_hut04", one level past the current one.
            return string.Format("{0}{1:00}", "act_build_fishermans_hut", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "fishermans_hut";
        }
    }
}
public class WorkFishermansHutAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // ActionUgprade 1 gives "act_work_fishermans_hut01"; the building's own Upgrade is not
            // used here.
            return string.Format("{0}{1:00}", "act_work_fishermans_hut", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "fishermans_hut";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_fish";
        }
    }
}
