/*
 * Bungalow actions: build, repair, upgrade and two coin work actions, all keyed by the bungalow's
 * Upgrade except the fixed level-1 build Key. The repair and work actions cast BuildingObject to
 * BungalowObject and read its state to decide visibility. WorkBungalowAction looks up its sibling
 * repair and Work2 actions in BuildingObject.ObjectActions and is hidden whenever either of them
 * is shown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildBungalowAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_bungalow01";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "bungalow";
		}
	}

	public override string IconName
	{
		get
		{
			return "build_bungalow";
		}
	}
}
public class RepairBungalowAction : BaseObjectAction
{
    /// <summary>
    /// Only CurrentCoinUse is read here, and any positive value hides the repair action.
    /// </summary>
    public int CurrentCoinUse = 0;
    public int MaxCoinUse = 0;

    public override string Key
    {
        get
        {
            // This uses the current Upgrade, so Upgrade 2 gives "act_repair_bungalow02".
            return string.Format("{0}{1:00}", "act_repair_bungalow", BuildingObject.Upgrade);
        }
    }

    public override string IconName
    {
        get
        {
            return "icon_build";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "bungalow";
        }
    }

	public override Worker.ActionStages WorkerActionStage
	{
		get
		{
			return Worker.ActionStages.Build;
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
        // Tutorial bungalows never show repair. Otherwise it shows only with no coin use pending,
        // no idle progress and no coin ready.
        if ((BuildingObject as BungalowObject).TutorialBehaviour)
            return false;

        return CurrentCoinUse <= 0 && (BuildingObject as BungalowObject).IdleProgress == null && (BuildingObject as BungalowObject).CoinReady == false;
    }
}
public class UpgradeBungalowAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // This targets the next level: Upgrade 1 gives "act_build_bungalow02", following the
            // "act_build_bungalow01" Key of the initial build.
            return string.Format("{0}{1:00}", "act_build_bungalow", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "bungalow";
        }
    }
}
public class Work2BungalowAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            return string.Format("{0}{1:00}", "act_work2_bungalow", BuildingObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "bungalow";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_coin";
        }
    }

    public override bool Available
    {
        get
        {
            // Both Available and Visible depend only on a pending SpecialOffer.
            return (BuildingObject as BungalowObject).SpecialOffer != null;
        }
    }

    public override bool Visible()
    {
        return (BuildingObject as BungalowObject).SpecialOffer != null;
    }

    private List<Resource> needResources;
    public override List<Resource> NeedResources
    {
        get
        {
            // When NeedWorkers is false, an empty list is returned instead of the captured cost.
            if (NeedWorkers)
                return needResources;

            return new List<Resource>();
        }
    }

    public Work2BungalowAction(BuildingObject buildingObject)
    {
        BuildingObject = buildingObject;
        // Key reads BuildingObject.Upgrade, so BuildingObject is set first. The cost is captured
        // once here from that level's config and is not refreshed if the bungalow upgrades later.
        this.needResources = ObjectCopier.Clone(ConfigManager.Instance.GetPlayerAction(Key).NeedResources);
    }
}
public class WorkBungalowAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            return string.Format("{0}{1:00}", "act_work_bungalow", BuildingObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "bungalow";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_coin";
        }
    }

    public override bool Available
    {
        get
        {
            return (BuildingObject as BungalowObject).CoinReady;
        }
    }

    public override bool Visible()
    {      
        if((BuildingObject as BungalowObject).CoinReady == false)
            return false;

        // FirstOrDefault gives null when a sibling is missing, so ObjectActions must hold both a
        // RepairBungalowAction and a Work2BungalowAction for the Visible calls below.
        var repairAction = BuildingObject.ObjectActions.FirstOrDefault(x=> x is RepairBungalowAction);
        var work2Action = BuildingObject.ObjectActions.FirstOrDefault(x => x is Work2BungalowAction);

        // Collecting coins gives way to a shown repair action first, then to a shown special-offer
        // action.
        if (repairAction.Visible())
            return false;

        if (work2Action.Visible())
            return false;

        return true;
    }
}
