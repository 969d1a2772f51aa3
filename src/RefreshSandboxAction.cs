/// <summary>
/// Sandbox rake action keyed by "act_repair_sandbox" plus the building's upgrade level as two
/// digits, so level 3 gives "act_repair_sandbox03". The building is stored in Metadata under
/// "BuildingObject", and workers are hidden. The action shows only when charges are at or below
/// zero and the sandbox has neither idle progress nor a last progress.
/// </summary>
public class RefreshSandboxAction : BaseObjectAction
{
	public int CurrentCharges;

	public int MaxCharges;

	public override string IconName
	{
		get
		{
			return "work_rake";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "sandbox";
		}
	}

	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_repair_sandbox", this.BuildingObject.Upgrade);
		}
	}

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

	public override bool WorkersVisible
	{
		get
		{
			return false;
		}
	}

	public override bool Visible()
	{
		return this.CurrentCharges <= 0 && (this.BuildingObject as SandboxObject).IdleProgress == null && (this.BuildingObject as SandboxObject).GetLastProgress() == null;
	}
}
