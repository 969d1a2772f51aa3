/*
 * Finds the game's assets by name: the object prefabs, and the sprites of resources, action icons and
 * object previews.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class ResourceManager : GlobalSingletonBehaviour<ResourceManager>
{
    /// <summary>
    /// The name a resource goes by in keys: CoconutCake is coconut_cake.
    /// </summary>
    public static string ResourceTypeToString(Resource.Types type)
    {
        return SnakeCase(type.ToString());
    }

    private static string SnakeCase(string name)
    {
        return Regex.Replace(name, "(?<!^)([A-Z])", "_$1").ToLower();
    }

    public GameObject GetObjectPrefab(string key)
    {
        return Resources.Load<GameObject>(key);
    }

    public GameObject GetObjectPrefab(BuildingType type, int level)
    {
        string key = type == BuildingType.Bamboo ? "bamboo_thickets" : type == BuildingType.CleaningWorkshop ? "cleaning_shop" : SnakeCase(type.ToString());
        return GetObjectPrefab($"{key}{level:00}");
    }

    public Sprite GetResourceSprite(Resource.Types type)
    {
        return Resources.Load<Sprite>($"resource_{ResourceTypeToString(type)}");
    }

    public Sprite GetActionIconSprite(string iconName)
    {
        return Resources.Load<Sprite>(iconName);
    }

    public Sprite GetObjectPreviewIcon(string objectName, int upgrade)
    {
        return Resources.Load<Sprite>($"preview_{objectName}{upgrade:00}");
    }
}
