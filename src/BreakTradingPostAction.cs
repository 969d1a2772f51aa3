/*
 * Hides the trading post break action when breaking another post would leave none. It subtracts
 * posts already flagged, ordered or being destroyed from the total before deciding.
 */
using System.Linq;

public class BreakTradingPostAction : BreakBuildingAction
{
	public override bool Visible()
	{
		int tradingPostCount = LocalSingletonBehaviour<GameManager>.I.TradingPostObjects.Count;
		if (tradingPostCount == 1)
		{
			return false;
		}
		int breaksStarted = LocalSingletonBehaviour<OverseerController>.I.Flags.Where((Flag x) => x.Action is BreakTradingPostAction).Count();
		int breaksOrdered = LocalSingletonBehaviour<OverseerController>.I.OrderObjects.Where((Flag x) => x.Action is BreakTradingPostAction).Count();
		int postsDestroying = LocalSingletonBehaviour<GameManager>.I.TradingPostObjects.Where((TradingPostObject x) => x.IsDestroying).Count();
		// Example: 3 posts with one break flagged and none ordered or destroying gives 3 - 1 = 2,
		// so the action still shows. With two pending it hides.
		if (tradingPostCount - (breaksStarted + breaksOrdered + postsDestroying) <= 1)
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
