/*
 * Fruit press building. Its action list gains an upgrade action, four work actions for upgrade
 * levels one to four, and a break action. Work actions play the press sound and drive the fruit,
 * wheel and juice animators between UseBegin and UseEnd.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PressObject : ProductionBuildingObject
{
	[SerializeField]
	private Animator fruitsAnimator;

	[SerializeField]
	private Animator wheelAnimator;

	[SerializeField]
	private Animator juiceAnimator;

	private List<BaseObjectAction> objectActions;

	public override List<BaseObjectAction> ObjectActions
	{
		get
		{
			return this.objectActions;
		}
		set
		{
			this.objectActions = value;
		}
	}

	protected override void AddAdditionalActions()
	{
		// MaxLevel comes from a build action with the same object name if the list has one.
		// Otherwise it equals the current Upgrade, so a level 2 press without one fails the
		// upgrade check 3 <= 2 and is never offered an upgrade.
		BuildObjectAction buildAction = (BuildObjectAction)objectActions.FirstOrDefault((BaseObjectAction x) => x is BuildObjectAction && x.ObjectName == ObjectName);
		UpgradeBuildingAction = new UpgradePressAction
		{
			BuildingObject = this,
			MaxLevel = ((buildAction == null) ? Upgrade : buildAction.MaxLevel)
		};
		// Each work action shows only once Upgrade reaches its ActionUgprade, so a level 2 press
		// offers work levels 1 and 2.
		objectActions.AddRange(new List<BaseObjectAction>
		{
			UpgradeBuildingAction,
			new WorkPressAction
			{
				BuildingObject = this,
				ActionUgprade = 1
			},
			new WorkPressAction
			{
				BuildingObject = this,
				ActionUgprade = 2
			},
			new WorkPressAction
			{
				BuildingObject = this,
				ActionUgprade = 3
			},
			new WorkPressAction
			{
				BuildingObject = this,
				ActionUgprade = 4
			},
			new BreakBuildingAction()
		});
	}

	protected override void UseBegin(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_press");
			fruitsAnimator.SetBool("Works", true);
			wheelAnimator.SetBool("Works", true);
			juiceAnimator.SetBool("Works", true);
		}
	}

	/// <summary>
	/// Only work actions reset the animators, matching UseBegin, so upgrade and break actions never
	/// start or stop them.
	/// </summary>
	protected override void UseEnd(BaseObjectAction action)
	{
		if (action is WorkBuildingAction)
		{
			fruitsAnimator.SetBool("Works", false);
			wheelAnimator.SetBool("Works", false);
			juiceAnimator.SetBool("Works", false);
		}
	}
}
