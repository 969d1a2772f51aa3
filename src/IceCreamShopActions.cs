/*
 * Ice cream shop actions: a fixed level-1 build, an upgrade keyed by the next level, and a work
 * action keyed by ActionUgprade instead of the building's Upgrade.
 */
using UnityEngine;

public class BuildIceCreamShopAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_ice_cream_shop01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "ice_cream_shop";
        }
    }
    public override string IconName
    {
        get
        {
            return "build_ice_cream_shop";
        }
    }
}
public class UpgradeIceCreamShopAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 2 gives "act_build_ice_cream_shop03", one level past the current one.
            return string.Format("{0}{1:00}", "act_build_ice_cream_shop", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "ice_cream_shop";
        }
    }
}
public class WorkIceCreamShopAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // ActionUgprade 1 gives "act_work_ice_cream_shop01"; the building's own Upgrade is not
            // used here.
            return string.Format("{0}{1:00}", "act_work_ice_cream_shop", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "ice_cream_shop";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_ice_cream";
        }
    }
}
