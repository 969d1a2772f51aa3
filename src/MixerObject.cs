/*
 * Mixer production building that registers an upgrade action, four work actions of tiers 1 to 4
 * and a break action. It plays the mixer sound and runs the blender animation while a work action
 * is in use.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class MixerObject : ProductionBuildingObject {

    [SerializeField] private Animator blenderAnimator;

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
		UpgradeBuildingAction = new UpgradeMixerAction() { BuildingObject = this, MaxLevel = buildObjectAction == null ? Upgrade : buildObjectAction.MaxLevel };
		// Appends to objectActions, so the list must already be assigned.
		objectActions.AddRange(new List<BaseObjectAction>() {
			UpgradeBuildingAction,
			new WorkMixerAction { BuildingObject = this, ActionUgprade = 1 },
			new WorkMixerAction { BuildingObject = this, ActionUgprade = 2 },
			new WorkMixerAction { BuildingObject = this, ActionUgprade = 3 },
            new WorkMixerAction { BuildingObject = this, ActionUgprade = 4 },
            new BreakBuildingAction(),
		});
	}

	protected override void UseBegin (BaseObjectAction action) {
		if (action is WorkBuildingAction) {
            AudioWrapper.I.PlaySfx("work_mixer");
			// UseEnd clears this same flag for work actions, so the blender stops when work ends.
			blenderAnimator.SetBool("Works", true);
		}
	}

	protected override void UseEnd(BaseObjectAction action) {
        if (action is WorkBuildingAction) {
			blenderAnimator.SetBool("Works", false);
		}
	}
}
