/*
 * Reads the action table (Resources/Actions, columns key, needs, gives, seconds) once, on first
 * use, and answers what each action key needs, gives and how long it takes. Resource lists are
 * written as "Coin:30;Worker:1". Every call hands out fresh lists, so callers cannot change the
 * table. A key the table does not hold, such as the upgrade past a building's top level, needs and
 * gives nothing and takes no time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class ConfigManager
{
    private static ConfigManager instance;

    public static ConfigManager Instance
    {
        get
        {
            if (instance == null)
                instance = new ConfigManager();

            return instance;
        }
    }

    private readonly Dictionary<string, PlayerAction> actions = new Dictionary<string, PlayerAction>();

    private ConfigManager()
    {
        string[,] grid = CsvParser.SplitCsvGrid(UnityEngine.Resources.Load<TextAsset>("Actions").text);

        // Row 0 is the header; blank lines leave null or empty keys.
        for (int y = 1; y < grid.GetLength(1); y++)
        {
            string key = grid[0, y]?.Trim();
            if (string.IsNullOrEmpty(key))
                continue;

            string seconds = grid[3, y]?.Trim();

            actions[key] = new PlayerAction
            {
                NeedResources = ParseResources(grid[1, y]),
                GiveResources = ParseResources(grid[2, y]),
                Duration = string.IsNullOrEmpty(seconds) ? 0f : float.Parse(seconds, CultureInfo.InvariantCulture)
            };
        }
    }

    public PlayerAction GetPlayerAction(string key)
    {
        PlayerAction action = Find(key);

        return new PlayerAction
        {
            NeedResources = Copy(action.NeedResources),
            GiveResources = Copy(action.GiveResources),
            Duration = action.Duration
        };
    }

    public float GetDurationAction(string key)
    {
        return Find(key).Duration;
    }

    private PlayerAction Find(string key)
    {
        if (key == null || !actions.TryGetValue(key, out PlayerAction action))
            return new PlayerAction();

        return action;
    }

    private static List<Resource> Copy(List<Resource> resources)
    {
        return resources.Select(x => new Resource(x.Type, x.Count)).ToList();
    }

    // "Coin:30;Worker:1" gives Coin 30 and Worker 1; an empty cell gives an empty list.
    private static List<Resource> ParseResources(string cell)
    {
        List<Resource> resources = new List<Resource>();
        if (string.IsNullOrWhiteSpace(cell))
            return resources;

        foreach (string item in cell.Split(';'))
        {
            if (string.IsNullOrWhiteSpace(item))
                continue;

            string[] parts = item.Split(':');
            Resource.Types type = (Resource.Types)Enum.Parse(typeof(Resource.Types), parts[0].Trim());
            resources.Add(new Resource(type, int.Parse(parts[1].Trim(), CultureInfo.InvariantCulture)));
        }

        return resources;
    }
}
