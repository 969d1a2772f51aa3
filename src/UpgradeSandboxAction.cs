/// <summary>
/// Sandbox upgrade keyed by "act_build_sandbox" plus the next level as two digits, so level 1 gives
/// "act_build_sandbox02".
/// </summary>
public class UpgradeSandboxAction : UpgradeBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_build_sandbox", (base.BuildingObject.Upgrade + 1));
		}
	}

	public override string ObjectName
	{
		get
		{
			return "sandbox";
		}
	}
}
