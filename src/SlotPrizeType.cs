/// <summary>
/// The seven kinds of slot prize, each named after an item.
/// </summary>
public enum SlotPrizeType
{
    Axe,
    Boots,
    Gem,
    Hammer,
    Pickaxe,
    Shovel,
    Sword
}
