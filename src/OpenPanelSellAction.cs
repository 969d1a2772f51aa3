/// <summary>
/// Trading post action keyed to opening the sell panel, shown with the sell icon, and flagged both
/// as needing workers and as handled with no workers.
/// </summary>
public class OpenPanelSellAction : WorkBuildingAction
{
	public override string Key
	{
		get
		{
			return "act_open_trading_sell_panel";
		}
	}

	public override string IconName
	{
		get
		{
			return "icon_sell";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "trade_post";
		}
	}

	public override bool NeedWorkers
	{
		get
		{
			return true;
		}
	}

	public override bool HandleActionNoWorkers
	{
		get
		{
			return true;
		}
	}
}
