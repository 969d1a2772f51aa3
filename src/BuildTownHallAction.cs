/// <summary>
/// Build action for the town hall, giving its config key, object name and build icon.
/// </summary>
public class BuildTownHallAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_town_hall01";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "town_hall";
		}
	}

	public override string IconName
	{
		get
		{
			return "build_town_hall";
		}
	}
}
