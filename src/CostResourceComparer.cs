/*
 * Orders resources by the unit cost that GameResourceManager reports, ascending by default and
 * descending when Reverse is set.
 */
using System.Collections.Generic;

public class CostResourceComparer : IComparer<Resource>
{
    public bool Reverse { get; private set; }
    public CostResourceComparer(bool reverse)
    {
        Reverse = reverse;
    }
    public int Compare(Resource x, Resource y)
    {
        var costX = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResourceUnit(x);
        var costY = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResourceUnit(y);

        // A zero cost on either side makes the pair compare equal. Example: costs 3 and 5 give -1,
        // or 1 when Reverse is set; costs 0 and 5 give 0.
        if (costX == 0 || costY == 0)
        {
            return 0;
        }

        return !Reverse ? costX.CompareTo(costY) : costY.CompareTo(costX);
    }
}
