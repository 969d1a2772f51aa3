/// <summary>
/// Supplies the fixed object and icon names for the sushi workshop work action, and a key that
/// changes with the upgrade level.
/// </summary>
public class WorkSushiWorkshopAction : WorkBuildingAction
{
	public override string Key
	{
		get
		{
			// The format pads ActionUgprade to at least two digits, so a value of 3 gives
			// "act_work_sushi_workshop03".
			return string.Format("{0}{1:00}", "act_work_sushi_workshop", this.ActionUgprade);
		}
	}

	public override string ObjectName
	{
		get
		{
			return "sushi_workshop";
		}
	}

	public override string IconName
	{
		get
		{
			return "work_sushi";
		}
	}
}
