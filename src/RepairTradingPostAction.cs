/// <summary>
/// Trading post repair with the fixed key "act_repair_trading_post01" and the upgrade icon.
/// </summary>
public class RepairTradingPostAction : RepairBuildingAction
{
	public override string Key
	{
		get
		{
			return "act_repair_trading_post01";
		}
	}

	public override string IconName
	{
		get
		{
			return "icon_upgrade";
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
