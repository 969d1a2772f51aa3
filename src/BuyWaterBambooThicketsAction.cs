/*
 * Water-buying action for a bamboo thickets building. It keeps its target building in the Metadata
 * dictionary and is visible only while the thickets are dry, not growing and not yet grown.
 */
using UnityEngine;

public class BuyWaterBambooThicketsAction : BaseObjectAction {

	public int CurrentWater, MaxWater;

	public override string IconName {
		get {
			return "work_water";
		}
	}

	public override string ObjectName {
		get {
			return "bamboo_thickets";
		}
	}

	public override string Key {
		get {
			// The key carries the building's upgrade level in two digits, so upgrade 2 gives
			// act_repair_bamboo_thickets02.
			return string.Format("{0}{1:00}", "act_repair_bamboo_thickets", BuildingObject.Upgrade);
		}
	}

	public BuildingObject BuildingObject {
		get {
			if (Metadata.ContainsKey("BuildingObject")) {
				return Metadata["BuildingObject"] as BuildingObject;
			}
			return null;
		}
		set {
			if (Metadata.ContainsKey("BuildingObject")) {
				Metadata["BuildingObject"] = value;
				return;
			}
			Metadata.Add("BuildingObject", value);
		}
	}

	public override bool Visible() {
		// BuildingObject is cast to BambooThicketsObject here and dereferenced, so it must be one.
		return CurrentWater <= 0 && (BuildingObject as BambooThicketsObject).IdleProgress == null && 
			!(BuildingObject as BambooThicketsObject).Growed;
	}
}
