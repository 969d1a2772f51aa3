/*
 * Dehydrator actions: a fixed level-1 build, an upgrade keyed by the next level, and a work action
 * keyed by ActionUgprade instead of the building's Upgrade.
 */
using UnityEngine;

public class BuildDehydratorAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_dehydrator01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "dehydrator";
        }
    }

    public override string IconName
    {
        get
        {
            return "build_dehydrator";
        }
    }
}
public class UpgradeDehydratorAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 1 gives "act_build_dehydrator02", because the build Key ending in 01 covers
            // the first level.
            return string.Format("{0}{1:00}", "act_build_dehydrator", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "dehydrator";
        }
    }
}
public class WorkDehydratorAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // ActionUgprade 2 gives "act_work_dehydrator02", padded to at least two digits.
            return string.Format("{0}{1:00}", "act_work_dehydrator", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "dehydrator";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_dried_fruits";
        }
    }
}
