/*
 * Tallies placed buildings by name plus two-digit upgrade level. It then updates each level task
 * that tracks a listed building with how many of that building stand at or above the task's
 * required upgrade. Tasks whose key mentions "produce" or "save_up" are skipped.
 */
using System.Collections.Generic;
using System.Linq;
using LevelTasks;
using Map;

public class LevelTaskBuildingController : LocalSingletonBehaviour<LevelTaskBuildingController> {
  readonly List<string> checkingBuildings = new List<string> {
      "bakery", "bamboo_thickets", "bungalow", "carpentry_workshop", "cleaning_shop",
      "coconut_farm", "dehydrator", "fishermans_hut", "grill", "ice_cream_shop",
      "jewelry_workshop", "jungle", "market", "mill", "mixer",
      "muesli_factory", "press", "salt_barrel", "sandbox", "sushi_workshop",
      "town_hall", "trading_post", "weaving_workshop", "obst_dry_tree", "obst_stone"
    };

  public void CheckBuildingTasks() {
    Dictionary<string, int> buildingCounts = new Dictionary<string, int>();
    foreach (BuildingObjectController controller in GameManager.I.BuildingObjectControllersObjects) {
      if (!(controller.BaseBuildingObject == null)) {
        // The key joins the name and the zero-padded upgrade, so "mill" at upgrade 2 becomes
        // "mill02". The same format is rebuilt below for lookup.
        string key = $"{controller.BaseBuildingObject.ObjectName}{controller.BaseBuildingObject.Upgrade:00}";
        if (buildingCounts.ContainsKey(key))
          buildingCounts[key] += 1;
        else
          buildingCounts.Add(key, 1);
      }
    }

    foreach (string building_key in checkingBuildings) {
      List<Task> tasks = LocalSingletonBehaviour<LevelTaskController>.I.TargetTasks.Where((Task x) =>
        x.Key.Contains(building_key) && !x.Key.Contains("produce") && !x.Key.Contains("save_up")).ToList();
      if (tasks == null)
        continue;
      foreach (Task task in tasks) {
        // The task key's last character is the minimum upgrade, so a key ending in 2 sums mill02,
        // mill03 and mill04. A non-digit ending makes int.Parse throw.
        int minUpgrade = int.Parse(task.Key.Substring(task.Key.Length - 1));
        int count = 0;
        for (int j = minUpgrade; j <= 4; j++) {
          string upgradeKey = $"{building_key}{j:00}";
          if (buildingCounts.ContainsKey(upgradeKey))
            count += buildingCounts[$"{building_key}{j:00}"];
        }

        LocalSingletonBehaviour<LevelTaskController>.I.UpdateTaskSet(task.Key, count);
      }
    }
  }
}
