/// <summary>
/// Build action whose key, object name and icon name are fixed strings for the bamboo thickets.
/// </summary>
public class BuildBambooThicketsAction : BuildObjectAction {

	public override string Key {
		get {
			return "act_build_bamboo_thickets01";
		}
	}

	public override string ObjectName {
		get {
			return "bamboo_thickets";
		}
	}

	public override string IconName {
		get {
			return "build_bamboo_thickets";
		}
	}
}
