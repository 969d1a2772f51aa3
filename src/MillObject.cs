/*
 * Mill production building that registers an upgrade action, four work actions of tiers 1 to 4, a
 * repair action and a break action. It plays the mill sound and runs the wing animation while a
 * work action is in use.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MillObject : ProductionBuildingObject {

    [SerializeField] private Animator wingAnimator;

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
		// MaxLevel comes from the build action in the list with this object's name, or from the
		// current Upgrade level when none is found.
		var buildObjectAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
		UpgradeBuildingAction = new UpgradeMillAction() { BuildingObject = this, MaxLevel = buildObjectAction == null ? Upgrade : buildObjectAction.MaxLevel };
		// Appends to objectActions, so the list must already be assigned.
		objectActions.AddRange(new List<BaseObjectAction>() {
			UpgradeBuildingAction,
			new WorkMillAction { BuildingObject = this, ActionUgprade = 1 },
			new WorkMillAction { BuildingObject = this, ActionUgprade = 2 },
			new WorkMillAction { BuildingObject = this, ActionUgprade = 3 },
            new WorkMillAction { BuildingObject = this, ActionUgprade = 4 },
			new RepairMillAction { BuildingObject = this },
            new BreakBuildingAction(),
		});
	}

	protected override void UseBegin (BaseObjectAction action) {
		if (action is WorkBuildingAction) {
            AudioWrapper.I.PlaySfx("work_mill");
			// UseEnd clears this same flag for work actions, so the wings stop when work ends.
			wingAnimator.SetBool("Works", true);
		}
	}

	protected override void UseEnd(BaseObjectAction action) {
        if (action is WorkBuildingAction) {
			wingAnimator.SetBool("Works", false);
		}
	}
}
