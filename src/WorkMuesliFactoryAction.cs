/// <summary>
/// Muesli factory work action whose key appends ActionUgprade as two digits, so level 4 gives
/// "act_work_muesli_factory04".
/// </summary>
public class WorkMuesliFactoryAction : WorkBuildingAction
{
	public override string Key
	{
		get
		{
			return string.Format("{0}{1:00}", "act_work_muesli_factory", this.ActionUgprade);
		}
	}

	public override string ObjectName
	{
		get
		{
			return "muesli_factory";
		}
	}

	public override string IconName
	{
		get
		{
			return "work_muesli";
		}
	}
}
