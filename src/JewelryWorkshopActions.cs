/*
 * Jewelry workshop actions: a fixed level-1 build, an upgrade keyed by the next level, and a work
 * action keyed by ActionUgprade instead of the building's Upgrade.
 */
using UnityEngine;

public class BuildJewelryWorkshopAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_jewelry_workshop01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "jewelry_workshop";
        }
    }

    public override string IconName
    {
        get
        {
            return "build_jewelry_workshop";
        }
    }
}
public class UpgradeJewelryWorkshopAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 1 gives "act_build_jewelry_workshop02", because the build Key ending in 01
            // covers the first level.
            return string.Format("{0}{1:00}", "act_build_jewelry_workshop", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "jewelry_workshop";
        }
    }
}
public class WorkJewelryWorkshopAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // ActionUgprade 3 gives "act_work_jewelry_workshop03", padded to at least two digits.
            return string.Format("{0}{1:00}", "act_work_jewelry_workshop", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "jewelry_workshop";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_necklace";
        }
    }    
}
