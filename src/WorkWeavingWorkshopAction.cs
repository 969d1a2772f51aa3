/// <summary>
/// Weaving workshop work action whose key appends ActionUgprade as two digits, so level 1 gives
/// "act_work_weaving_workshop01".
/// </summary>
public class WorkWeavingWorkshopAction : WorkBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_work_weaving_workshop", this.ActionUgprade);
		}
	}

	public override string ObjectName
	{
		get
		{
			return "weaving_workshop";
		}
	}

	public override string IconName
	{
		get
		{
			return "work_bracelet";
		}
	}
}
