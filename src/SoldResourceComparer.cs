/*
 * Orders resources by how many there are, fewest first, or most first when Reverse is set.
 */
using System.Collections.Generic;

public class SoldResourceComparer : IComparer<Resource>
{
    public bool Reverse { get; private set; }

    public SoldResourceComparer(bool reverse)
    {
        Reverse = reverse;
    }

    public int Compare(Resource x, Resource y)
    {
        return !Reverse ? x.Count.CompareTo(y.Count) : y.Count.CompareTo(x.Count);
    }
}
