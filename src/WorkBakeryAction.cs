/// <summary>
/// Bakery work action whose key carries its ActionUgprade tier in two digits, so tier 3 gives
/// act_work_bakery03.
/// </summary>
public class WorkBakeryAction : WorkBuildingAction {

	public override string Key {
		get {
			return string.Format("{0}{1:00}", "act_work_bakery", ActionUgprade);
		}
	}

	public override string ObjectName {
		get {
			return "bakery";
		}
	}

	public override string IconName {
		get {
			return "work_coconut_cake";
		}
	}
}
