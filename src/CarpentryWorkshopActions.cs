/*
 * Carpentry workshop actions: a fixed level-1 build, an upgrade keyed by the next level, and a
 * work action keyed by ActionUgprade instead of the building's Upgrade.
 */
using UnityEngine;

public class BuildCarpentryWorkshopAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_carpentry_workshop01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "carpentry_workshop";
        }
    }

    public override string IconName
    {
        get
        {
            return "build_carpentry_workshop";
        }
    }
}
public class UpgradeCarpentryWorkshopAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 1 gives "act_build_carpentry_workshop02", because the build Key
            // "act_build_carpentry_workshop01" already covers the first level.
            return string.Format("{0}{1:00}", "act_build_carpentry_workshop", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "carpentry_workshop";
        }
    }
}
public class WorkCarpentryWorkshopAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // This is keyed by ActionUgprade rather than BuildingObject.Upgrade: a value of 1
            // gives "act_work_carpentry_workshop01".
            return string.Format("{0}{1:00}", "act_work_carpentry_workshop", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "carpentry_workshop";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_fishing_rod";
        }
    }
}
