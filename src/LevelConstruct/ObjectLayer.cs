/*
 * The level's objects by key. Each object names its prefab, stands at a position, may be flipped,
 * joins the path points it lists, and carries two lists of settings: for an obstacle the resources
 * it takes and gives, for a building place the building standing on it and the buildings it may
 * take, for a market the goods it takes and gives in trade.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LevelConstruct
{
    public class ObjectLayer : Layer
    {
        public LayerObjectContainer LayerObjectContainer;
    }

    public class LayerObjectContainer
    {
        public Dictionary<string, LayerObject> Objects;
    }

    public enum ObjectTemplateType
    {
        None,
        Bungalow,
        Town_hall
    }

    public class LayerObject
    {
        public string Name;
        public Vector2 Position;
        public string Tag;
        public bool Flip;
        public List<string> PointIDs;
        public List<List<ObjectSettingsItem>> SettingsItems;
        public ObjectTemplateType Type;

        public LayerObject(string name, Vector2 position, string tag, bool flip, List<string> pointIDs, List<List<ObjectSettingsItem>> settingsItems, ObjectTemplateType? type)
        {
            Name = name;
            Position = position;
            Tag = tag;
            Flip = flip;
            PointIDs = pointIDs ?? new List<string>();
            SettingsItems = settingsItems ?? new List<List<ObjectSettingsItem>> { new List<ObjectSettingsItem>(), new List<ObjectSettingsItem>() };
            Type = type ?? ObjectTemplateType.None;
        }
    }

    /// <summary>
    /// A setting: a resource or building type as its number, and an amount or level.
    /// </summary>
    public class ObjectSettingsItem
    {
        public int Type;
        public int Value;
    }
}
