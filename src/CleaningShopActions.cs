/*
 * Cleaning shop actions: a fixed level-1 build, an upgrade keyed by the next level, and a work
 * action keyed by ActionUgprade instead of the building's Upgrade.
 */
using UnityEngine;

public class BuildCleaningShopAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_cleaning_shop01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "cleaning_shop";
        }
    }

    public override string IconName
    {
        get
        {
            return "build_cleaning_shop";
        }
    }
}
public class UpgradeCleaningShopAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 2 gives "act_build_cleaning_shop03", one level past the current one.
            return string.Format("{0}{1:00}", "act_build_cleaning_shop", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "cleaning_shop";
        }
    }
}
public class WorkCleaningShopAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // ActionUgprade 3 gives "act_work_cleaning_shop03", and values of 100 or more print
            // all their digits.
            return string.Format("{0}{1:00}", "act_work_cleaning_shop", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "cleaning_shop";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_coconut_pulp";
        }
    }
}
