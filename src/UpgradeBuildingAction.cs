/*
 * Base upgrade action for buildings. It keeps its target building and maximum level in Metadata,
 * and prices itself from the config entry for its Key with the global building cost bonus applied.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeBuildingAction : BaseObjectAction
{
	private List<Resource> originalResource;

	public BuildingObject BuildingObject
	{
		get
		{
			if (base.Metadata.ContainsKey("BuildingObject"))
			{
				return base.Metadata["BuildingObject"] as BuildingObject;
			}
			return null;
		}
		set
		{
			if (base.Metadata.ContainsKey("BuildingObject"))
			{
				base.Metadata["BuildingObject"] = value;
			}
			else
			{
				base.Metadata.Add("BuildingObject", value);
			}
		}
	}

	public override string IconName
	{
		get
		{
			return "icon_upgrade";
		}
	}

	public override Worker.ActionStages WorkerActionStage
	{
		get
		{
			return Worker.ActionStages.Build;
		}
	}

	public override bool Visible()
	{
		// Example: with Upgrade 2 and MaxLevel 3 it shows if CanUpgrade is true. At Upgrade 3, or
		// at 0 and below, it hides.
		return this.BuildingObject.Upgrade > 0 && this.BuildingObject.CanUpgrade && this.BuildingObject.Upgrade + 1 <= MaxLevel;
	}

	public virtual int MaxLevel
	{
		get
		{
			if (base.Metadata.ContainsKey("MaxLevel"))
			{
				return (int)base.Metadata["MaxLevel"];
			}
			// With no stored value the maximum is 1, so Upgrade + 1 is always above it and no
			// upgrade is offered.
			return 1;
		}
		set
		{
			if (base.Metadata.ContainsKey("MaxLevel"))
			{
				base.Metadata["MaxLevel"] = value;
			}
			else
			{
				base.Metadata.Add("MaxLevel", value);
			}
		}
	}

	public override List<Resource> NeedResources
	{
		get
		{
			if (originalResource == null)
			{
				// The config list is read once and kept. Each call then cuts a fresh copy, so the
				// discount never changes the cached counts.
				originalResource = ConfigManager.Instance.GetPlayerAction(Key).NeedResources;
			}
			List<Resource> list = ObjectCopier.Clone(originalResource);
			foreach (Resource item in list)
			{
				// Example: a count of 10 with a 30 percent bonus becomes round(7.0) = 7. The clamp
				// lifts any result below 1 up to 1, so no cost drops to zero.
				int count = Mathf.RoundToInt(item.Count * (1f - GlobalSingletonBehaviour<GameBonusesManager>.I.GetBuildingCostBonusValue() / 100f));
				count = Mathf.Clamp(count, 1, count);
				item.Count = count;
			}
			return list;
		}
	}
}
