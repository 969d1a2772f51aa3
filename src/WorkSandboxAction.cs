/*
 * Sandbox work action keyed by the building's current upgrade level, shown exactly when the
 * sandbox's refresh action is hidden.
 */
using System.Linq;

public class WorkSandboxAction : WorkBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_work_sandbox", this.BuildingObject.Upgrade);
		}
	}

	public override string ObjectName
	{
		get
		{
			return "sandbox";
		}
	}

	public override string IconName
	{
		get
		{
			return "work_seashells";
		}
	}

	public override bool Visible()
	{
		// Needs a RefreshSandboxAction in the building's action list for this check to run.
		return !this.BuildingObject.ObjectActions.FirstOrDefault((BaseObjectAction x) => x is RefreshSandboxAction).Visible();
	}
}
