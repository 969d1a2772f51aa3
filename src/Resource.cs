/*
 * Pairs a resource type with a count and prints it as, for example, "Fish - 3". It marks Capacity,
 * Cell and Worker as service entries, which the coconut farm drops before filling a worker's
 * backpack.
 */
using System;

[Serializable]
public class Resource
{
    public enum Types
    {
        Bamboo,
        Bracelet,
        CoconutCake,
        CoconutFlour,
        CoconutPulp,
        DriedFruits,
        Fish,
        FishingRod,
        Fruit,
        FruitMash,
        GreenCoconut,
        GrilledFish,
        IceCream,
        Muesli,
        Necklace,
        SaltyFish,
        Seashells,
        Smoothies,
        Sushi,
        Coin,
        Feather,
        Water,
        Worker,
        Capacity,
        Cell
    }

    public Types Type;
    public int Count;

    public Resource(Types type, int count)
    {
        Type = type;
        Count = count;
    }

    public override string ToString()
    {
        return $"{Type} - {Count}";
    }

    public bool IsServiceResource()
    {
        return Type == Types.Capacity || Type == Types.Cell || Type == Types.Worker;
    }
}
