/*
 * Stone obstacle whose action list is a single break action, created in Awake with the stone as
 * target before base Awake runs.
 */
using System.Collections.Generic;

public class ObstacleStoneObject : ObstacleObject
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
			new BreakObstacleStoneAction
			{
				ObstacleObject = this
			}
		};
		base.Awake();
	}
}
