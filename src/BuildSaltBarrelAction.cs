/// <summary>
/// Build action for the salt barrel, supplying its config key, object name and build icon.
/// </summary>
public class BuildSaltBarrelAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_salt_barrel01";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "salt_barrel";
		}
	}

	public override string IconName
	{
		get
		{
			return "build_salt_barrel";
		}
	}
}
