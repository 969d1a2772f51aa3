/// <summary>
/// Base work action for buildings. It uses the cut worker stage, hides workers, and keeps its
/// building in Metadata under "BuildingObject". On a production building it shows once Upgrade
/// reaches ActionUgprade, so a level 2 building shows work levels 1 and 2. On any other building it
/// shows whenever Upgrade is above zero.
/// </summary>
public class WorkBuildingAction : BaseObjectAction
{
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
			return "icon_work";
		}
	}

	public override Worker.ActionStages WorkerActionStage
	{
		get
		{
			return Worker.ActionStages.Cut;
		}
	}

	public override bool Visible()
	{
		if (this.BuildingObject is ProductionBuildingObject)
		{
			return this.BuildingObject.Upgrade >= this.ActionUgprade;
		}
		return this.BuildingObject.Upgrade > 0;
	}

	public override bool WorkersVisible
	{
		get
		{
			return false;
		}
	}

	public int ActionUgprade
	{
		get;
		set;
	}
}
