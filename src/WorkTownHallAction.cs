/*
 * Town hall work action keyed by the building's current upgrade level, flagged as needing no
 * workers and as handled without them.
 */
using System.Collections.Generic;
using System.Linq;

public class WorkTownHallAction : WorkBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_work_town_hall", this.BuildingObject.Upgrade);
		}
	}

	public override string ObjectName
	{
		get
		{
			return "town_hall";
		}
	}

	public override string IconName
	{
		get
		{
			return "work_worker";
		}
	}

	public override bool NeedWorkers
	{
		get
		{
			return false;
		}
	}

	public override bool HandleActionNoWorkers
	{
		get
		{
			return true;
		}
	}

	public override List<Resource> NeedResources
	{
		get
		{
			List<Resource> list = ObjectCopier.Clone(ConfigManager.Instance.GetPlayerAction(this.Key).NeedResources);
			// Copies the config cost and multiplies its first coin entry by MaxWorkers + 1. For
			// example, 10 coins with 3 max workers costs 40. The config list must contain a coin
			// entry.
			list.FirstOrDefault((Resource x) => x.Type == Resource.Types.Coin).Count *= (this.BuildingObject as TownHallObject).MaxWorkers + 1;
			return list;
		}
	}
}
