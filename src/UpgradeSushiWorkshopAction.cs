/// <summary>
/// Sushi workshop upgrade keyed by "act_build_sushi_workshop" plus the next level as two digits, so
/// level 1 gives "...02".
/// </summary>
public class UpgradeSushiWorkshopAction : UpgradeBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_build_sushi_workshop", (base.BuildingObject.Upgrade + 1));
		}
	}

	public override string ObjectName
	{
		get
		{
			return "sushi_workshop";
		}
	}
}
