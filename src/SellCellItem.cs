/*
 * One cell of the sell panel: the stack of one resource in it, and how many units it holds at most.
 */
public class SellCellItem
{
    public Resource Resource { get; set; }
    public int Max { get; }

    public SellCellItem(Resource resource, int max)
    {
        Resource = resource;
        Max = max;
    }
}
