/// <summary>
/// Build action for the sandbox, naming its config key, object name and build icon.
/// </summary>
public class BuildSandboxAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_sandbox01";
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
			return "build_sandbox";
		}
	}
}
