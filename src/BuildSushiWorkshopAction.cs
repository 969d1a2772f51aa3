/// <summary>
/// Build action for the sushi workshop, supplying its config key, object name and build icon.
/// </summary>
public class BuildSushiWorkshopAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_sushi_workshop01";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "sushi_workshop";
		}
	}

	public override string IconName
	{
		get
		{
			return "build_sushi_workshop";
		}
	}
}
