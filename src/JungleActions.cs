/*
 * Jungle actions: build, a water purchase, upgrade and harvest. The water action shows only while
 * the jungle has no water pending, no idle progress and is not grown. The harvest action finds
 * that water action in BuildingObject.ObjectActions and stays hidden while it is shown, so
 * watering comes before harvesting.
 */
using System.Linq;
using UnityEngine;

public class BuildJungleAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_jungle01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "jungle";
        }
    }

    public override string IconName
    {
        get
        {
            return "build_jungle";
        }
    }
}
public class BuyWaterJungleAction : BaseObjectAction
{
    /// <summary>
    /// Only CurrentWater is read here, and any positive amount hides the water action.
    /// </summary>
    public int CurrentWater = 0;
    public int MaxWater = 0;

    public override string IconName
    {
        get
        {
            return "work_water";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "jungle";
        }
    }

    public override string Key
    {
        get
        {
            // This uses the repair Key prefix with the current Upgrade: 2 gives
            // "act_repair_jungle02".
            return string.Format("{0}{1:00}", "act_repair_jungle", BuildingObject.Upgrade);
        }
    }

    public BuildingObject BuildingObject
    {
        get
        {
            if (Metadata.ContainsKey("BuildingObject"))
                return Metadata["BuildingObject"] as BuildingObject;

            return null;
        }
        set
        {
            if (Metadata.ContainsKey("BuildingObject"))
                Metadata["BuildingObject"] = value;
            else
                Metadata.Add("BuildingObject", value);
        }
    }

    public override bool Visible()
    {
        // BuildingObject must be a JungleObject, and all three conditions must hold for the
        // purchase to show.
        return CurrentWater <= 0 && (BuildingObject as JungleObject).IdleProgress == null && (BuildingObject as JungleObject).Growed == false;
    }
}
public class UpgradeJungleAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // This targets the next level: Upgrade 1 gives "act_build_jungle02".
            return string.Format("{0}{1:00}", "act_build_jungle", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "jungle";
        }
    }
}
public class WorkJungleAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // This is keyed by BuildingObject.Upgrade, unlike the workshop work actions, which use
            // ActionUgprade.
            return string.Format("{0}{1:00}", "act_work_jungle", BuildingObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "jungle";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_fruit";
        }
    }

    public override bool Available
    {
        get
        {
            return (BuildingObject as JungleObject).Growed;
        }
    }

    public override bool Visible()
    {
        if ((BuildingObject as JungleObject).Growed == false)
            return false;

        // This is null if no BuyWaterJungleAction is registered, and the Visible call below then
        // throws, so the jungle must carry one.
        var requestWater = BuildingObject.ObjectActions.FirstOrDefault(x => x is BuyWaterJungleAction);

        if (requestWater.Visible())
            return false;

        return true;
    }
}
