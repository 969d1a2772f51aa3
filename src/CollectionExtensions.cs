/*
 * Moves one list element from oldIndex to newIndex, shifting the elements in between, and picks a
 * random element.
 */
using System.Collections.Generic;

public static class CollectionExtensions
{
	public static void MoveElement<T>(this List<T> list, int oldIndex, int newIndex)
	{
		var elem = list[oldIndex];
		list.RemoveAt(oldIndex);
		// newIndex is applied after the removal, so it counts positions in the shortened list.
		list.Insert(newIndex, elem);
	}

	public static T Random<T>(this IList<T> list)
	{
		return list[UnityEngine.Random.Range(0, list.Count)];
	}
}
