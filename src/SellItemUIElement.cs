/*
 * A row for one owned resource that shows its icon, its count and the value of one unit from
 * GameResourceManager. The sell buttons do not change the resource here. They raise OnSell or
 * OnSellAll with the resource type, and the owner must do the selling and then call UpdateUI or
 * Init to refresh the row.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

///-----------------------------------------------------------------------------------
public class SellItemUIElement : MonoBehaviour
{
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private TextMeshProUGUI countText;
    [SerializeField]
    private TextMeshProUGUI costText;

    public event Action<Resource.Types, int> OnSell = (a, b) => { };
    public event Action<Resource.Types> OnSellAll = (a) => { };

    /// <summary>
    /// Resource is null until Init is called, so UpdateUI, DoSell and DoSellAll all require Init to
    /// have run first.
    /// </summary>
    public Resource Resource { get; private set; }

    ///-----------------------------------------------------------------------------------
    public void Init(Resource resource)
    {
        Resource = resource;
        UpdateUI();
    }

    ///-----------------------------------------------------------------------------------
    public void UpdateUI()
    {
        iconImage.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(Resource.Type);
        countText.text = Resource.Count.ToString();
        costText.text = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResourceUnit(Resource).ToString();
    }

    ///-----------------------------------------------------------------------------------
    public void DoSell(int countSell)
    {
        // Only the type and the requested amount are passed on; any range check on countSell is
        // left to the listener.
        OnSell(Resource.Type, countSell);
    }

    ///-----------------------------------------------------------------------------------
    public void DoSellAll()
    {  
        OnSellAll(Resource.Type);
    }
}
