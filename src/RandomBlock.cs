/*
 * Hands out items in random order without repeats until the bag is empty, then refills the bag
 * from TemplateItems. A proportion adds that many copies of an item, which raises its odds.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RandomBlock<T>
{
    public int LevelNumber;
    public List<T> TemplateItems = new List<T>();
    public List<T> Items = new List<T>();

    public RandomBlock(List<T> templateItems)
    {
        TemplateItems = templateItems;
        Items = ObjectCopier.Clone(templateItems);
    }

    public RandomBlock()
    {
    }

    public T Next()
    {
        // An empty bag refills from the template; if the template is also empty, default(T) is
        // returned.
        if (Items.Count <= 0)
        {
            if (TemplateItems.Count <= 0)
                return default;
            Fill();
        }

        // Integer Random.Range excludes the upper bound, so the index stays valid. Remove drops
        // only the first equal copy, so of three copies two remain.
        T next = Items[Random.Range(0, Items.Count)];
        Items.Remove(next);
        return next;
    }

    public void Fill()
    {
        Items.Clear();
        Items = ObjectCopier.Clone(TemplateItems);
    }

    public void AddItem(T item, int proportion)
    {
        for (int i = 0; i < proportion; i++)
        {
            Items.Add(item);
        }
    }

    public void AddTemplateItem(T item, int proportion)
    {
        for (int i = 0; i < proportion; i++)
        {
            TemplateItems.Add(item);
        }
        AddItem(item, proportion);
    }

    public bool IsEmpty
    {
        get
        {
            return Items.Count <= 0;
        }
    }
}
