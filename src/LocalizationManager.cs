/*
 * Holds the game's texts in the loaded language (English). They are read from the Strings data file,
 * a CSV table with a key column and one column per language, on first use or at start-up, and
 * OnLanguageLoaded tells the labels to refresh once they are in. A key with no text shows as itself.
 * A localized image's key names its picture in the loaded language.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : GlobalSingletonBehaviour<LocalizationManager>
{
    private const string LANGUAGE = "en";

    private static Dictionary<string, string> strings;

    public event Action OnLanguageLoaded = () => { };

    public static string GetLocalizedString(string key)
    {
        if (strings == null)
        {
            LoadStrings();
        }

        if (key != null && strings.TryGetValue(key, out var text))
        {
            return text;
        }
        return key;
    }

    public static Sprite GetSprite(string key)
    {
        return UnityEngine.Resources.Load<Sprite>(GetLocalizedString(key));
    }

    protected override void DoAwake()
    {
        LoadStrings();
        OnLanguageLoaded();
    }

    private static void LoadStrings()
    {
        strings = new Dictionary<string, string>();

        var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("Strings");
        if (asset == null)
        {
            return;
        }

        // The grid is [column, row]; row 0 is the header naming the columns.
        var grid = CsvParser.SplitCsvGrid(asset.text);
        int column = -1;
        for (int x = 0; x < grid.GetLength(0); x++)
        {
            if (grid[x, 0] != null && grid[x, 0].Trim() == LANGUAGE)
            {
                column = x;
            }
        }
        if (column < 0)
        {
            return;
        }

        for (int y = 1; y < grid.GetLength(1); y++)
        {
            var key = grid[0, y]?.Trim();
            var text = grid[column, y];
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(text))
            {
                strings[key] = text;
            }
        }
    }
}
