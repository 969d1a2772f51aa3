/*
 * Mill actions: build, repair, upgrade and work. The repair Key is fixed at the first level
 * whatever the mill's Upgrade, while the upgrade and work Keys vary by level.
 */
using UnityEngine;

public class BuildMillAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_mill01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "mill";
        }
    }

    public override string IconName
    {
        get
        {
            return "build_mill";
        }
    }
}
public class RepairMillAction : RepairBuildingAction
{
    public override string Key
    {
        get
        {
            // The Key is constant, so every mill level reads the same repair config entry.
            return "act_repair_mill01";
        }
    }

    public override string IconName
    {
        get
        {
            // This uses the upgrade icon rather than the build icon that the bungalow repair
            // shows.
            return "icon_upgrade";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "mill";
        }
    }
}
public class UpgradeMillAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 1 gives "act_build_mill02".
            return string.Format("{0}{1:00}", "act_build_mill", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "mill";
        }
    }
}
public class WorkMillAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // This is keyed by ActionUgprade: 2 gives "act_work_mill02".
            return string.Format("{0}{1:00}", "act_work_mill", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "mill";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_coconut_flour";
        }
    }
}
