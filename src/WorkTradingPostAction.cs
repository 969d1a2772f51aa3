/*
 * Trading post sale action keyed by the building's current upgrade level, with the resources
 * chosen for sale held in Metadata under "ResourcesToSell".
 */
using System.Collections.Generic;

public class WorkTradingPostAction : WorkBuildingAction
{
	public List<Resource> ResourcesToSell
	{
		get
		{
			if (base.Metadata.ContainsKey("ResourcesToSell"))
			{
				return base.Metadata["ResourcesToSell"] as List<Resource>;
			}
			return null;
		}
		set
		{
			if (base.Metadata.ContainsKey("ResourcesToSell"))
			{
				base.Metadata["ResourcesToSell"] = value;
			}
			else
			{
				base.Metadata.Add("ResourcesToSell", value);
			}
		}
	}

	public override List<Resource> NeedResources
	{
		get
		{
			List<Resource> needResources = ConfigManager.Instance.GetPlayerAction(this.Key).NeedResources;
			// The cost is a copy of the resources to sell followed by the config cost. Entries are
			// appended, not merged, so a type present in both lists appears twice. The stored sale
			// list itself is not altered.
			List<Resource> list = ObjectCopier.Clone(this.ResourcesToSell);
			list.AddRange(needResources);
			return list;
		}
	}

	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_work_trading_post", this.BuildingObject.Upgrade);
		}
	}

	public override string ObjectName
	{
		get
		{
			return "trading_post";
		}
	}

	public override string IconName
	{
		get
		{
			return "work_coin";
		}
	}
}
