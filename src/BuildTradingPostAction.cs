/// <summary>
/// Build action for the trading post, giving its config key, object name and build icon.
/// </summary>
public class BuildTradingPostAction : BuildObjectAction
{
	public override string Key
	{
		get
		{
			return "act_build_trading_post01";
		}
	}

	public override string ObjectName
	{
		get
		{
			return "trading_post";
		}
	}

	public override string IconName
	{
		get
		{
			return "build_trading_post";
		}
	}
}
