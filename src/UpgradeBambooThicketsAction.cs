/// <summary>
/// Bamboo thickets upgrade action whose key names the next level, so upgrade 1 gives
/// act_build_bamboo_thickets02.
/// </summary>
public class UpgradeBambooThicketsAction : UpgradeBuildingAction {

	public override string Key {
		get {
			return string.Format("{0}{1:00}", "act_build_bamboo_thickets", BuildingObject.Upgrade + 1);
		}
	}

	public override string ObjectName {
		get {
			return "bamboo_thickets";
		}
	}
}
