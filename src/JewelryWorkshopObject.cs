/*
 * Jewelry workshop production building that registers an upgrade action, four work actions of
 * tiers 1 to 4 and a break action. It plays the workshop sound whenever a work action begins.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class JewelryWorkshopObject : ProductionBuildingObject {

	private List<BaseObjectAction> objectActions;

	public override List<BaseObjectAction> ObjectActions {
		get {
			return objectActions;
		}

		set {
			objectActions = value;
		}
	}

	protected override void AddAdditionalActions() {
		var buildObjectAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
		// MaxLevel comes from the build action in the list with this object's name; when none is
		// found, the current Upgrade level is used instead.
		UpgradeBuildingAction = new UpgradeJewelryWorkshopAction() { BuildingObject = this, MaxLevel = buildObjectAction == null ? Upgrade : buildObjectAction.MaxLevel };
		// Appends to objectActions, so the list must already be assigned before this runs, as the
		// lookup above also requires.
		objectActions.AddRange(new List<BaseObjectAction>() {
			UpgradeBuildingAction,
			new WorkJewelryWorkshopAction { BuildingObject = this, ActionUgprade = 1 },
			new WorkJewelryWorkshopAction { BuildingObject = this, ActionUgprade = 2 },
			new WorkJewelryWorkshopAction { BuildingObject = this, ActionUgprade = 3 },
            new WorkJewelryWorkshopAction { BuildingObject = this, ActionUgprade = 4 },
            new BreakBuildingAction(),
		});
	}

	protected override void UseBegin(BaseObjectAction action) {
		// Only work actions make a sound, and nothing happens when use ends.
		if (action is WorkBuildingAction) {
			AudioWrapper.I.PlaySfx("work_jewelry_workshop");
		}
	}

	protected override void UseEnd(BaseObjectAction action) {
	}
}
