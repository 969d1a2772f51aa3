/// <summary>
/// Build action for the weaving workshop, supplying its config key, object name and build icon.
/// </summary>
public class BuildWeavingWorkshopAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_weaving_workshop01";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "weaving_workshop";
		}
	}

	public override string IconName
	{
		get
		{
			return "build_weaving_workshop";
		}
	}
}
