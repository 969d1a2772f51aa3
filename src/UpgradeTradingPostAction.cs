/// <summary>
/// Trading post upgrade keyed by "act_build_trading_post" plus the next level as two digits, so
/// level 1 gives "...02".
/// </summary>
public class UpgradeTradingPostAction : UpgradeBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_build_trading_post", (base.BuildingObject.Upgrade + 1));
		}
	}

	public override string ObjectName
	{
		get
		{
			return "trading_post";
		}
	}
}
