/// <summary>
/// Press work action whose key appends ActionUgprade as two digits, so level 3 gives
/// "act_work_press03".
/// </summary>
public class WorkPressAction : WorkBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_work_press", this.ActionUgprade);
		}
	}

	public override string ObjectName
	{
		get
		{
			return "press";
		}
	}

	public override string IconName
	{
		get
		{
			return "work_fruit_mash";
		}
	}
}
