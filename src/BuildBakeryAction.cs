/// <summary>
/// Build action whose key, object name and icon name are fixed strings for the bakery.
/// </summary>
public class BuildBakeryAction : BuildObjectAction {

	public override string Key {
		get {
			return "act_build_bakery01";
		}
	}

	public override string ObjectName {
		get {
			return "bakery";
		}
	}

	public override string IconName {
		get {
			return "build_bakery";
		}
	}
}
