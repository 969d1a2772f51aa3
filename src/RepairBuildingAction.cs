/// <summary>
/// Repair action using the build worker stage, with its building stored in Metadata under
/// "BuildingObject". It is visible only while that building's Upgrade equals -1, so a building at
/// level 0 or higher never offers repair.
/// </summary>
public class RepairBuildingAction : BaseObjectAction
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

	public override Worker.ActionStages WorkerActionStage
	{
		get
		{
			return Worker.ActionStages.Build;
		}
	}

	public override bool Visible()
	{
		return this.BuildingObject.Upgrade.Equals(-1);
	}
}
