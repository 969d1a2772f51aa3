/*
 * Starts the tutorial of a level, if the level has one: its prefab is named after the level
 * (Tutorial01 for level 1).
 */
using UnityEngine;

public class TutorialManager : LocalSingletonBehaviour<TutorialManager>
{
    public void LoadTutorial(int level)
    {
        var prefab = GlobalSingletonBehaviour<ResourceManager>.I.GetObjectPrefab($"Tutorial{level:00}");
        if (prefab != null)
        {
            Instantiate(prefab, transform).GetComponent<BaseTutorial>().Launch();
        }
    }
}
