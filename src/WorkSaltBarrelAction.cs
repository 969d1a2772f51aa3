/// <summary>
/// Salt barrel work action whose key appends ActionUgprade as two digits, so level 2 gives
/// "act_work_salt_barrel02".
/// </summary>
public class WorkSaltBarrelAction : WorkBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_work_salt_barrel", this.ActionUgprade);
		}
	}

	public override string ObjectName
	{
		get
		{
			return "salt_barrel";
		}
	}

	public override string IconName
	{
		get
		{
			return "work_salty_fish";
		}
	}
}
