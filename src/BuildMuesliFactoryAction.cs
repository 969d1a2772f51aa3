/// <summary>
/// Build action for the muesli factory, giving its config key, object name and build icon.
/// </summary>
public class BuildMuesliFactoryAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_muesli_factory01";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "muesli_factory";
		}
	}

	public override string IconName
	{
		get
		{
			return "build_muesli_factory";
		}
	}
}
