/*
 * Chest obstacle with one break action bound to itself in Awake.
 */
using System.Collections.Generic;

public class ObstacleChestObject : ObstacleObject
{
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

	protected override void Awake()
	{
		this.objectActions = new List<BaseObjectAction>
		{
			new BreakObstacleChestAction
			{
				ObstacleObject = this
			}
		};
		base.Awake();
	}

	/// <summary>
	/// ObstacleObject.Use calls this only for the main character of a group, before the work timer
	/// starts, so the chest sound plays once per job.
	/// </summary>
	protected override void UseBegin(BaseObjectAction action)
	{
		if (action is BreakObstacleChestAction)
		{
			GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("work_chest");
		}
	}
}
