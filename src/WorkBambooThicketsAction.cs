/*
 * Bamboo thickets work action, keyed by the building's upgrade level, that is available and
 * visible only once the thickets have grown.
 */
using System.Linq;

public class WorkBambooThicketsAction : WorkBuildingAction {

	public override string Key {
		get {
			return string.Format("{0}{1:00}", "act_work_bamboo_thickets", BuildingObject.Upgrade);
		}
	}

	public override string ObjectName {
		get {
			return "bamboo_thickets";
		}
	}

	public override string IconName {
		get {
			return "work_bamboo";
		}
	}

	public override bool Available {
		get {
			return (BuildingObject as BambooThicketsObject).Growed;
		}
	}

	public override bool Visible () {
		if (!(BuildingObject as BambooThicketsObject).Growed) {
			return false;
		}
		// Hidden while the water-buying action is visible; a BuyWaterBambooThicketsAction must be
		// in the building's action list, since the result is dereferenced.
		return !BuildingObject.ObjectActions.FirstOrDefault(x => x is BuyWaterBambooThicketsAction).Visible();
	}
}
