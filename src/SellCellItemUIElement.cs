/*
 * Shows one sell slot that holds a single resource stack up to a maximum, drawn as an icon with a
 * "count/max" label. Clicking the slot empties it and raises OnRefund with the stack it held, so
 * listeners can return that stack. The slot is then redrawn. Init also enables the
 * GamePlayBlockItemUI on the same object.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;

///-----------------------------------------------------------------------------------
public class SellCellItemUIElement : MonoBehaviour
{
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private TextMeshProUGUI countText;

    public SellCellItem SellCellItem { get; private set; }

    public event Action<SellCellItemUIElement, Resource> OnRefund = (a,b) => { };

    ///-----------------------------------------------------------------------------------
    public void Init(SellCellItem sellCellItem)
    {
        GetComponent<GamePlayBlockItemUI>().enabled = true;
        SellCellItem = sellCellItem;
        UpdateUI();
    }

    ///-----------------------------------------------------------------------------------
    public void UpdateUI()
    {
        // An empty slot keeps its image but makes it fully transparent, so the layout stays the
        // same. It shows "0/max".
        if (SellCellItem.Resource == null)
        {
            iconImage.sprite = null;
            iconImage.color = Color.clear;
            countText.text = string.Format("0/{0}", SellCellItem.Max);
            
        }
        else
	    {
            iconImage.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(SellCellItem.Resource.Type);
            iconImage.color = Color.white;
            // For example, a stack of 3 in a slot of 5 reads "3/5".
            countText.text = string.Format("{0}/{1}", SellCellItem.Resource.Count, SellCellItem.Max);
	    }
    }

    ///-----------------------------------------------------------------------------------
    public void HandleClick()
    {
        // The stack is captured before the slot is cleared, so listeners already see the slot as
        // empty. Clicking an empty slot raises OnRefund with null.
        Resource refund = SellCellItem.Resource;
        SellCellItem.Resource = null;
        OnRefund(this, refund);
        UpdateUI();
    }
}
