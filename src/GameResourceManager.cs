/*
 * The level's stock and characters. Resources holds what the town has: coins, goods and feathers.
 * Raw resources, the goods, fill the storage, whose size is the level's start capacity plus the town
 * hall's; coins do not. Workers, capacity and cells in an action's needs are not stock: the workers
 * say how many characters the action takes. A raw resource's coin value is its act_sell_… row in the
 * action table.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameResourceManager : LocalSingletonBehaviour<GameResourceManager>
{
    public readonly Resource.Types[] RAW_RESOURCES =
    {
        Resource.Types.Bamboo, Resource.Types.Bracelet, Resource.Types.CoconutCake, Resource.Types.CoconutFlour,
        Resource.Types.CoconutPulp, Resource.Types.DriedFruits, Resource.Types.Fish, Resource.Types.FishingRod,
        Resource.Types.Fruit, Resource.Types.FruitMash, Resource.Types.GreenCoconut, Resource.Types.GrilledFish,
        Resource.Types.IceCream, Resource.Types.Muesli, Resource.Types.Necklace, Resource.Types.SaltyFish,
        Resource.Types.Seashells, Resource.Types.Smoothies, Resource.Types.Sushi, Resource.Types.Feather
    };

    public List<Resource> Resources { get; } = new List<Resource>();
    public List<BaseCharacter> Characters { get; } = new List<BaseCharacter>();
    public IEnumerable<Worker> Workers => Characters.OfType<Worker>();

    public int StartWorkers { get; set; }
    public int StartCapacity { get; set; }
    public int AdditionalWorkers { get; set; }

    private TownHallObject TownHall => LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject as TownHallObject;

    public void AddCharacter(BaseCharacter character)
    {
        Characters.Add(character);
    }

    public void RemoveCharacter(BaseCharacter character)
    {
        Characters.Remove(character);
    }

    public bool IsRawResource(Resource.Types type)
    {
        return RAW_RESOURCES.Contains(type);
    }

    public int GetCountResource(Resource.Types type, List<Resource> resources)
    {
        return resources.Where(x => x.Type == type).Sum(x => x.Count);
    }

    public Resource GetResource(Resource.Types type, List<Resource> resources)
    {
        return resources.FirstOrDefault(x => x.Type == type);
    }

    public Resource GetFirstResource(List<Resource> resources, Resource.Types except)
    {
        return resources.FirstOrDefault(x => x.Type != except);
    }

    public int GetUsedResources()
    {
        return RawCount(Resources);
    }

    private int RawCount(List<Resource> resources)
    {
        return resources.Where(x => IsRawResource(x.Type)).Sum(x => x.Count);
    }

    public int GetMaxAmountResources()
    {
        return StartCapacity + TownHall.Capacity;
    }

    public bool CanAddResources(List<Resource> resources)
    {
        int count = RawCount(resources);
        return count == 0 || GetUsedResources() + count <= GetMaxAmountResources();
    }

    /// <summary>
    /// Without overdraw, raw resources beyond the free storage are lost.
    /// </summary>
    public void AddResources(List<Resource> resources, bool overdraw = false)
    {
        foreach (var resource in resources.Where(x => !x.IsServiceResource()))
        {
            int count = resource.Count;
            if (!overdraw && IsRawResource(resource.Type))
            {
                count = Mathf.Min(count, Mathf.Max(0, GetMaxAmountResources() - GetUsedResources()));
            }
            Change(resource.Type, count);
        }
    }

    public void TakeResources(List<Resource> resources)
    {
        foreach (var resource in resources.Where(x => !x.IsServiceResource()))
        {
            Change(resource.Type, -resource.Count);
        }
    }

    private void Change(Resource.Types type, int count)
    {
        var stock = GetResource(type, Resources);
        if (stock == null)
        {
            stock = new Resource(type, 0);
            Resources.Add(stock);
        }
        stock.Count += count;
        if (stock.Count <= 0)
        {
            Resources.Remove(stock);
        }
    }

    public List<Resource> ChangeSign(List<Resource> resources)
    {
        return resources.Select(x => new Resource(x.Type, -x.Count)).ToList();
    }

    /// <summary>
    /// How much of each needed resource is missing from what is had, entry by entry.
    /// </summary>
    public List<Resource> GetDeltaResource(List<Resource> needs, List<Resource> have)
    {
        return needs.Select(x => new Resource(x.Type, Mathf.Max(0, x.Count - GetCountResource(x.Type, have)))).ToList();
    }

    public int RequiredCharactersCount(List<Resource> resources)
    {
        return GetCountResource(Resource.Types.Worker, resources);
    }

    public bool RequiredCharactersExits(List<Resource> resources)
    {
        return TownHall.CountWorkers >= RequiredCharactersCount(resources);
    }

    /// <summary>
    /// The stock holds the needed goods and coins, and enough workers are free now.
    /// </summary>
    public bool RequiredResourcesExist(List<Resource> resources)
    {
        return StockHolds(resources) && RequiredCharactersExits(resources);
    }

    /// <summary>
    /// The stock holds the needed goods and coins, and the town has enough workers, free or busy.
    /// </summary>
    public bool RequiredResourcesExistMaxCharacters(List<Resource> resources)
    {
        return StockHolds(resources) && TownHall.MaxWorkers >= RequiredCharactersCount(resources);
    }

    private bool StockHolds(List<Resource> resources)
    {
        return resources.Where(x => !x.IsServiceResource()).GroupBy(x => x.Type).All(x => GetCountResource(x.Key, Resources) >= x.Sum(r => r.Count));
    }

    public int GetCostOfResourceUnit(Resource resource)
    {
        if (!IsRawResource(resource.Type))
        {
            return 0;
        }
        var sale = ConfigManager.Instance.GetPlayerAction($"act_sell_{ResourceManager.ResourceTypeToString(resource.Type)}");
        return GetCountResource(Resource.Types.Coin, sale.GiveResources);
    }

    public int GetCostOfResources(List<Resource> resources)
    {
        return resources.Sum(x => GetCostOfResourceUnit(x) * x.Count);
    }

    /// <summary>
    /// Takes the whole stock of the most valuable kinds of goods, as many kinds as asked, leaving the excepted kinds.
    /// </summary>
    public List<Resource> TakeMostExpensiveResources(int count, Resource.Types[] except)
    {
        var taken = Resources.Where(x => !except.Contains(x.Type)).OrderByDescending(GetCostOfResourceUnit).Take(count)
            .Select(x => new Resource(x.Type, x.Count)).ToList();
        TakeResources(taken);
        return taken;
    }
}
