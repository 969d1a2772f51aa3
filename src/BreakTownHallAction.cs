/// <summary>
/// Town hall break action that is never shown and reports the object name "house".
/// </summary>
public class BreakTownHallAction : BreakBuildingAction
{
	public override bool Visible()
	{
		return false;
	}

	public override string ObjectName
	{
		get
		{
			return "house";
		}
	}
}
