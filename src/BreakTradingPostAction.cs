using System.Linq;

public class BreakTradingPostAction : BreakBuildingAction
{
	public override bool Visible()
	{
		int num = LocalSingletonBehaviour<GameManager>.I.TradingPostObjects.Count;
		if (num == 1)
		{
			return false;
		}
		int num2 = LocalSingletonBehaviour<OverseerController>.I.Flags.Where((Flag x) => x.Action is BreakTradingPostAction).Count();
		int num3 = LocalSingletonBehaviour<OverseerController>.I.OrderObjects.Where((Flag x) => x.Action is BreakTradingPostAction).Count();
		int num4 = LocalSingletonBehaviour<GameManager>.I.TradingPostObjects.Where((TradingPostObject x) => x.IsDestroying).Count();
		if (num - (num2 + num3 + num4) <= 1)
		{
			return false;
		}

		return true;
	}

	public override string ObjectName
	{
		get
		{
			return "trade_post";
		}
	}
}
