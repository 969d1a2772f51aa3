/*
 * Grill actions: a fixed level-1 build, an upgrade keyed by the next level, and a work action
 * keyed by ActionUgprade instead of the building's Upgrade.
 */
using UnityEngine;

public class BuildGrillAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_grill01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "grill";
        }
    }

    public override string IconName
    {
        get
        {
            return "build_grill";
        }
    }
}
public class UpgradeGrillAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 1 gives "act_build_grill02", following the "act_build_grill01" build Key.
            return string.Format("{0}{1:00}", "act_build_grill", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "grill";
        }
    }
}
public class WorkGrillAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // ActionUgprade 4 gives "act_work_grill04", padded to at least two digits.
            return string.Format("{0}{1:00}", "act_work_grill", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "grill";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_grilled_fish";
        }
    }
}
