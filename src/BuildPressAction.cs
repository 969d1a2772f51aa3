/// <summary>
/// Build action for the press, naming its config key, object name and build icon.
/// </summary>
public class BuildPressAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_press01";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "press";
		}
	}

	public override string IconName
	{
		get
		{
			return "build_press";
		}
	}
}
