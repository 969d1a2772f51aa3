/*
 * Reads an object's key out of the key of the action that builds it: act_build_bakery02 gives bakery.
 */
using System.Text.RegularExpressions;

public static class StringExtensions
{
    public static string GetObjectKeyFromActionKey(this string actionKey)
    {
        return Regex.Replace(actionKey, @"^act_build_(.*)\d\d$", "$1");
    }
}
