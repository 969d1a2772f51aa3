/*
 * Tracks which gameplay objects and UI items are blocked and answers queries about them. Objects
 * can be blocked in four ways: a global flag, by type, one by one, or per building controller. UI
 * items must register through AddItemUI before BlockUI, BlockAllUI and their unblock counterparts
 * can flag them. BlockUI and UnblockUI also record their rule, so that items registered later
 * still get blocked. Filters are strings such as "name:Gate,desired_position:3;4": the "name" key
 * matches a substring, and "desired_position" sorts the results by distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GamePlayBlockController : LocalSingletonBehaviour<GamePlayBlockController> {
    /// <summary>
    /// Registered UI items; the UI blocking calls only flag items in this set.
    /// </summary>
    private HashSet<GamePlayBlockItemUI> availableToBlockUIItems = new HashSet<GamePlayBlockItemUI>();

    /// <summary>
    /// Remembered UI rules, keyed by item type and the raw, unparsed filter string. The value true
    /// means block and false means unblock. Filters with the same pairs in a different order become
    /// separate keys.
    /// </summary>
    private Dictionary<Tuple<GamePlayBlockItemUITypes, string>, bool> handlingUIItems = new Dictionary<Tuple<GamePlayBlockItemUITypes, string>, bool>();

    /// <summary>
    /// Checked first in ObjectBlocked and overrides all the per-type and per-object sets while it
    /// is set.
    /// </summary>
    private bool allObjectsBlocked = false;

    private bool allUIBlocked = false;

    /// <summary>
    /// Matched with IsInstanceOfType, so a blocked base type also blocks its subclasses.
    /// </summary>
    private HashSet<Type> blockedObjectTypes = new HashSet<Type>();

    private HashSet<BaseInObject> blockedObjects = new HashSet<BaseInObject>();

    /// <summary>
    /// Buildings are stored by controller, so ObjectBlocked maps a BuildingObject to its controller
    /// before the lookup.
    /// </summary>
    private HashSet<BuildingObjectController> blockedBuildings = new HashSet<BuildingObjectController>();

    /// <summary>
    /// Only forgets the rules; items already flagged keep their Blocked value.
    /// </summary>
    public void ClearHandlingUIItems() {
        handlingUIItems.Clear();
    }

    public void AddItemUI(GamePlayBlockItemUI itemUI) {
        availableToBlockUIItems.Add(itemUI);

        // The global block wins and no rule is checked.
        if (allUIBlocked) {
            itemUI.Blocked = true;
            return;
        }

        // A rule blocks only if it matches and its value is true. A matching unblock rule is
        // skipped and the loop continues. If nothing matches, the item is left as it is.
        foreach (var handlingItem in handlingUIItems.Keys) {
			Dictionary<string, string> filter = ParseFilter(handlingItem.Item2);

			if (ItemUIFitsFilter(itemUI, handlingItem.Item1, filter) && handlingUIItems[handlingItem]) {
				itemUI.Blocked = true;
				return;
			}
		}
    }

    public void RemoveItemUI(GamePlayBlockItemUI itemUI) {
        availableToBlockUIItems.Remove(itemUI);
    }

    /// <summary>
    /// Checks run in this order: the global flag, then blocked types, then the building or plain
    /// set. A BuildingObject is never looked up in blockedObjects.
    /// </summary>
    public bool ObjectBlocked(BaseInObject @object) {
        if (allObjectsBlocked) {
            return true;
        }
		if (blockedObjectTypes.Any(x => x.IsInstanceOfType(@object))) {
			return true;
		}
		if (@object is BuildingObject) {
			return blockedBuildings.Contains((@object as BuildingObject).BuildingObjectController);
		}
		return blockedObjects.Contains(@object);
    }

    public void BlockAllObjects() {
        allObjectsBlocked = true;
    }

    /// <summary>
    /// Sets the flag so AddItemUI also blocks items registered later, then flags every item
    /// registered now.
    /// </summary>
    public void BlockAllUI() {
        allUIBlocked = true;
        foreach (var itemUI in availableToBlockUIItems) {
            itemUI.Blocked = true;
        }
    }

    public void BlockObject(BaseInObject @object) {
        if (@object is BuildingObject) {
            blockedBuildings.Add((@object as BuildingObject).BuildingObjectController);
            return;
        }

        blockedObjects.Add(@object);
    }

    /// <summary>
    /// An empty filter, or one with no valid key:value pair, blocks the type itself, which covers
    /// future instances and subclasses. Any other filter adds only the objects that match now. For
    /// example, "name:Tree" blocks the current objects whose names contain "Tree".
    /// </summary>
    public void BlockObject<T>(string filter = "") where T : BaseInObject {
		Dictionary<string, string> filterDict = ParseFilter(filter);

		if (filterDict.Count.Equals(0)) {
            blockedObjectTypes.Add(typeof(T));
			return;
		}
		// Subclasses of BuildingObject and BuildingPlace are resolved to their controllers so that
		// ObjectBlocked can find them.
		if (typeof(T).IsSubclassOf(typeof(BuildingObject)) || typeof(T).Equals(typeof(BuildingPlace))) {
			FindBuildingWithFilter<T>(filterDict).ForEach(x => blockedBuildings.Add(x));
			return;
		}

        FindObjectWithFilter<T>(filterDict).ForEach(x => blockedObjects.Add(x));
    }

    /// <summary>
    /// Flags the matching registered items now and remembers the rule for AddItemUI. Calling it
    /// again with the same type and filter turns an earlier unblock rule back into a block.
    /// </summary>
    public void BlockUI(GamePlayBlockItemUITypes itemType, string filter = "") {
		Dictionary<string, string> filterDict = ParseFilter(filter);

		foreach (GamePlayBlockItemUI availableItem in FindUI(itemType, filterDict)) {
			availableItem.Blocked = true;
		}

		Tuple<GamePlayBlockItemUITypes, string> key = new Tuple<GamePlayBlockItemUITypes, string>(itemType, filter);

        if (handlingUIItems.ContainsKey(key)) {
            handlingUIItems[key] = true;
            return;
        }

        handlingUIItems.Add(key, true);
    }

    /// <summary>
    /// Blocks held in the type, object and building sets are kept and apply again as soon as the
    /// flag is cleared.
    /// </summary>
    public void UnblockAllObjects() {
        allObjectsBlocked = false;
    }

    /// <summary>
    /// Unflags every registered item, including those blocked by BlockUI rules. Rules with the
    /// value true stay stored and still block items added later.
    /// </summary>
    public void UnblockAllUI() {
        allUIBlocked = false;
        foreach (var itemUI in availableToBlockUIItems) {
            itemUI.Blocked = false;
        }
    }

    public void UnblockObject(BaseInObject @object) {
        if (@object is BuildingObject) {
            blockedBuildings.Remove((@object as BuildingObject).BuildingObjectController);
            return;
        }

        blockedObjects.Remove(@object);
    }

    /// <summary>
    /// With an empty filter this removes only the type entry. Objects blocked one by one stay
    /// blocked.
    /// </summary>
    public void UnblockObject<T>(string filter = "") where T : BaseInObject {
		Dictionary<string, string> filterDict = ParseFilter(filter);

		if (filterDict.Count.Equals(0)) {
            blockedObjectTypes.Remove(typeof(T));
			return;
		}
		if (typeof(T).IsSubclassOf(typeof(BuildingObject)) || typeof(T).Equals(typeof(BuildingPlace))) {
			FindBuildingWithFilter<T>(filterDict).ForEach(x => blockedBuildings.Remove(x));
			return;
		}
		FindObjectWithFilter<T>(filterDict).ForEach(x => blockedObjects.Remove(x));
    }

    /// <summary>
    /// Stores false so that a rule with the same key no longer blocks in AddItemUI. A block rule
    /// under a different filter string is not affected.
    /// </summary>
    public void UnblockUI(GamePlayBlockItemUITypes itemType, string filter = "") {
        foreach (GamePlayBlockItemUI availableItem in GetUIItems(itemType, filter)) {
			availableItem.Blocked = false;
		}

		Tuple<GamePlayBlockItemUITypes, string> key = new Tuple<GamePlayBlockItemUITypes, string>(itemType, filter);

        if (handlingUIItems.ContainsKey(key)) {
            handlingUIItems[key] = false;
            return;
        }

        handlingUIItems.Add(key, false);
    }

    public List<GamePlayBlockItemUI> GetAllUI() {
        return availableToBlockUIItems.ToList();
    }

    public List<GamePlayBlockItemUI> GetUIItems(GamePlayBlockItemUITypes itemType, string filter = "") {
        Dictionary<string, string> filterDict = ParseFilter(filter);

        return FindUI(itemType, filterDict);
    }

    /// <summary>
    /// Buildings are returned as their BaseBuildingObject, or their BuildingPlace when there is
    /// none, which gives the same order as the controller search.
    /// </summary>
    public List<BaseInObject> GetObjects<T>(string filter = "") where T : BaseInObject {
		Dictionary<string, string> filterDict = ParseFilter(filter);

		if (typeof(T).IsSubclassOf(typeof(BuildingObject)) || typeof(T).Equals(typeof(BuildingPlace))) {
			List<BuildingObjectController> buildings = FindBuildingWithFilter<T>(filterDict);
			List<BaseInObject> baseObjects = new List<BaseInObject>();
			foreach (var building in buildings) {
				if (building.BaseBuildingObject != null) {
					baseObjects.Add(building.BaseBuildingObject);
				} else if (building.BuildingPlace != null) {
					baseObjects.Add(building.BuildingPlace);
				}
			}
			return baseObjects;
		}

		return FindObjectWithFilter<T>(filterDict);
    }

    /// <summary>
    /// Builds a new list on every call, with plain objects first and then one entry per building
    /// controller that has a building or place.
    /// </summary>
    public List<BaseInObject> GetAllObjects() {
        List<BaseInObject> listBaseInObjects = new List<BaseInObject>();

		foreach (var simpleObject in GameManager.I.SimpleObjects) {
            listBaseInObjects.Add(simpleObject);
		}

		foreach (var buildingObjectController in GameManager.I.BuildingObjectControllersObjects) {
			if (buildingObjectController.BaseBuildingObject != null) {
				listBaseInObjects.Add(buildingObjectController.BaseBuildingObject);
			} else if (buildingObjectController.BuildingPlace != null) {
				listBaseInObjects.Add(buildingObjectController.BuildingPlace);
			}
		}
        return listBaseInObjects;
    }

    /// <summary>
    /// "name:Gate,desired_position:3;4" parses to {name: Gate, desired_position: "3;4"}. Any part
    /// without exactly one colon is dropped. A repeated key throws from Dictionary.Add, and spaces
    /// are kept in both key and value.
    /// </summary>
    private Dictionary<string, string> ParseFilter(string filter) {
		Dictionary<string, string> filterDict = new Dictionary<string, string>();
		if (!String.IsNullOrEmpty(filter)) {
			foreach (string filterPart in filter.Split(',')) {
				string[] keyValuePair = filterPart.Split(':');
				if (keyValuePair.Length == 2) {
					filterDict.Add(keyValuePair[0], keyValuePair[1]);
				}
			}
		}
        return filterDict;
    }

    private List<GamePlayBlockItemUI> FindUI(GamePlayBlockItemUITypes itemType, Dictionary<string, string> filter) {
        List<GamePlayBlockItemUI> result = new List<GamePlayBlockItemUI>();
		foreach (GamePlayBlockItemUI availableItem in availableToBlockUIItems) {
            if (ItemUIFitsFilter(availableItem, itemType, filter)) {
                result.Add(availableItem);
            }
        }

		// The value must be two integers separated by ';', or Int32.Parse throws. Items are sorted
		// by their transform position taken as a Vector2, which ignores z.
		if (filter.ContainsKey("desired_position")) {
			string[] position = filter["desired_position"].Split(';');
			if (position.Length == 2) {
				Vector2 desiredPosition = new Vector2(Int32.Parse(position[0]), Int32.Parse(position[1]));
                result = result.OrderBy(x => Vector2.Distance(x.transform.position, desiredPosition)).ToList();
            }
		}

        return result;
    }

    private bool ItemUIFitsFilter(GamePlayBlockItemUI itemUI, GamePlayBlockItemUITypes itemType, Dictionary<string, string> filter) {
        // The item must list the requested type. The name check is a case-sensitive substring
        // match.
        if (!itemUI.Types.Contains(itemType)) {
            return false;
        }

		if (filter.ContainsKey("name") && !itemUI.Name.Contains(filter["name"])) {
			return false;
		}

        return true;
    }

    private List<BaseInObject> FindObjectWithFilter<T>(Dictionary<string, string> filter) where T : BaseInObject {
        List<BaseInObject> result = new List<BaseInObject>();
        foreach (var @object in GameManager.I.SimpleObjects) {
            // Accepts T itself or any subclass of it; other types are skipped.
            if (@object.GetType() != typeof(T) && !@object.GetType().IsSubclassOf(typeof(T))) {
                continue;
            }
            if (filter.ContainsKey("name") && !@object.gameObject.name.Contains(filter["name"])) {
                continue;
            }

            result.Add(@object);
        }

		if (filter.ContainsKey("desired_position")) {
			string[] position = filter["desired_position"].Split(';');
			if (position.Length == 2) {
				Vector2 desiredPosition = new Vector2(Int32.Parse(position[0]), Int32.Parse(position[1]));
                // Objects are sorted by node position rather than transform position.
                result = result.OrderBy(x => Vector2.Distance(x.Node.Position, desiredPosition)).ToList();
            }
        }

        return result;
    }

    private List<BuildingObjectController> FindBuildingWithFilter<T>(Dictionary<string, string> filter) where T : BaseInObject {
        List<BuildingObjectController> result = new List<BuildingObjectController>();
        foreach (var buildingController in GameManager.I.BuildingObjectControllersObjects) {
			// BaseBuildingObject is preferred and BuildingPlace is the fallback. Controllers with
			// neither are skipped.
			BaseInObject @object = buildingController.BaseBuildingObject;
			if (@object == null) {
                @object = buildingController.BuildingPlace;
            }

			if (@object == null) {
				continue;
			}

			if (@object.GetType() != typeof(T) && !@object.GetType().IsSubclassOf(typeof(T))) {
                continue;
            }
			if (filter.ContainsKey("name") && !@object.gameObject.name.Contains(filter["name"])) {
                continue;
            }

            result.Add(buildingController);
        }

		if (filter.ContainsKey("desired_position")) {
			string[] position = filter["desired_position"].Split(';');
			if (position.Length == 2) {
				Vector2 desiredPosition = new Vector2(Int32.Parse(position[0]), Int32.Parse(position[1]));
				BuildingObjectController temp;
				// A bubble sort by distance to the desired position, O(n²) in the number of
				// matches. With distances [5, 2, 9], the first pass swaps the first two to give
				// [2, 5, 9]. The null checks skip a pair instead of swapping it.
				for (int i = 0; i < result.Count; i++) {
					for (int j = 0; j < result.Count - 1; j++) {
						BaseInObject currentObject = result[j].BaseBuildingObject;
						if (currentObject == null) {
							currentObject = result[j].BuildingPlace;
						}
						if (currentObject == null) {
							continue;
						}

						BaseInObject nextObject = result[j + 1].BaseBuildingObject;
						if (nextObject == null) {
							nextObject = result[j + 1].BuildingPlace;
						}
						if (nextObject == null) {
							continue;
						}

						float distance = Vector2.Distance(currentObject.Node.Position, desiredPosition);
						float nextDistance = Vector2.Distance(nextObject.Node.Position, desiredPosition);
						if (distance > nextDistance) {
							temp = result[j + 1];
							result[j + 1] = result[j];
							result[j] = temp;
						}
					}
				}
            }
        }

        return result;
    }

}
