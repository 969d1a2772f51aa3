/*
 * Parses CSV text into a string grid indexed [column, row], using a regular expression to split
 * each line into fields.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class CsvParser
{
    public static string[,] SplitCsvGrid (string csvText)
    {
        // Splits only on newline characters; a trailing carriage return is left out by the field
        // pattern, and a quoted field that spans lines is split across rows.
        string[] lines = csvText.Split ("\n" [0]);

        int width = 0;

        for (int i = 0; i < lines.Length; i++)
        {
            string[] row = SplitCsvLine (lines [i]);
            width = Mathf.Max (width, row.Length);
        }

        // Sized one larger than the widest row and the line count, so the extra column and row,
        // and cells past a short row's end, stay null.
        string[,] grid = new string[width+1, lines.Length+1];

        for (int y = 0; y < lines.Length; y++)
        {
            string[] row = SplitCsvLine (lines [y]);

            for (int x = 0; x < row.Length; x++)
            {
                grid [x, y] = row [x];

                // Doubled quotes inside a field become single quotes after the split.
                grid [x, y] = grid [x, y].Replace ("\"\"", "\"");
            }
        }

        return grid;
    }

    public static string[] SplitCsvLine (string line)
    {
        // Each field is one of three forms, each followed by an optional comma: an empty field
        // found by lookahead before a comma or newline, a quoted run in which doubled quotes are
        // allowed, or an unquoted run without commas or newlines.
        string pattern = "(((?<x>(?=[,\\r\\n]+))|\"(?<x>([^\"]|\"\")+)\"|(?<x>[^,\\r\\n]+)),?)";
        var matches = Regex.Matches(line, pattern, RegexOptions.ExplicitCapture);
        // With ExplicitCapture only the named group x captures, so Groups[1] is x; for quoted
        // fields it lies inside the quotes, so they are dropped.
        return matches.Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
    }
}
