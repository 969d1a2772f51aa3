/// <summary>
/// Muesli factory upgrade keyed by "act_build_muesli_factory" plus the next level, so level 1 gives
/// "...02".
/// </summary>
public class UpgradeMuesliFactoryAction : UpgradeBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_build_muesli_factory", (base.BuildingObject.Upgrade + 1));
		}
	}

	public override string ObjectName
	{
		get
		{
			return "muesli_factory";
		}
	}
}
