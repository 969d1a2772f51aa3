/// <summary>
/// Town hall upgrade keyed by "act_build_town_hall" plus the next level as two digits, so level 2
/// gives "...03".
/// </summary>
public class UpgradeTownHallAction : UpgradeBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_build_town_hall", (base.BuildingObject.Upgrade + 1));
		}
	}

	public override string ObjectName
	{
		get
		{
			return "town_hall";
		}
	}
}
