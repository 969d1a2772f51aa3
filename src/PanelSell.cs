/*
 * Pauses the game while open and lets the player move stored resources into a fixed number of sale
 * cells, each holding up to capacity units of one type. Init takes the caller's resource list,
 * sorts it, builds the cells and subscribes to the row and cell events. Selling subtracts from
 * that list and fills cells; refunding adds back. After each change the list rows and the sale
 * total are redrawn. OK passes the merged cell contents to OnSold and Cancel raises OnAbort, each
 * only after the window manager closes the panel.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class PanelSell : MonoBehaviour
{
	private CostResourceComparer comparer = new CostResourceComparer(false);

	[SerializeField]
	private SellItemUIElement[] sellItems;

	[SerializeField]
	private GameObject cellTemplate;

	[SerializeField]
	private Transform cellContent;

	[SerializeField]
	private TMPro.TextMeshProUGUI costSoldSum;

	private List<Resource> resources;

	private int maxCells;

	private int capacity;

	public event System.Action OnAbort = delegate
	{
	};

	public event System.Action<List<Resource>> OnSold = delegate(List<Resource> a)
	{
	};

	private void OnEnable()
	{
		LocalSingletonBehaviour<GameManager>.I.IsPause = true;
	}

	private void OnDisable()
	{
		// The manager may already be gone during scene teardown, so the pause flag is reset only
		// while it is still initialised.
		if (LocalSingletonBehaviour<GameManager>.Inited)
		{
			LocalSingletonBehaviour<GameManager>.I.IsPause = false;
		}
		// Undoes the row subscriptions made in Init, so that a later Init does not attach the
		// handlers twice.
		for (int i = 0; i < sellItems.Length; i++)
		{
			sellItems[i].OnSell -= OnSell;
			sellItems[i].OnSellAll -= OnSellAll;
		}
	}

	private void Start()
	{
		cellTemplate.gameObject.SetActive(false);
	}

	private void OnSell(Resource.Types type, int count)
	{
		// Limits the requested amount to what is still stored. For example, asking for 50 with 12
		// stored sells 12.
		TrySell(type, Mathf.Clamp(count, 0, resources.Where((Resource x) => x.Type == type).FirstOrDefault().Count));
	}

	private void OnSellAll(Resource.Types type)
	{
		TrySell(type, resources.Where((Resource x) => x.Type == type).FirstOrDefault().Count);
	}

	private void OnRefund(SellCellItemUIElement sellCellItemUIElement, Resource resource)
	{
		if (resource != null)
		{
			TryRefund(resource.Type, resource.Count);
			sellCellItemUIElement.UpdateUI();
		}
	}

	private void TryRefund(Resource.Types type, int count)
	{
		bool found = false;
		foreach (Resource resource in resources)
		{
			if (resource.Type == type)
			{
				resource.Count += count;
				found = true;
			}
		}
		if (!found)
		{
			resources.Add(new Resource(type, count));
		}
		UpdateSellItemsUI();
	}

	/// <summary>
	/// Places count units in two passes. The first tops up cells that already hold this type, and
	/// the second fills empty cells. Then it subtracts only what was placed. For example, with
	/// capacity 10, count 15 and one cell holding 7, that cell takes 3, two empty cells take 10 and
	/// 2, and 15 is subtracted.
	/// </summary>
	private void TrySell(Resource.Types type, int count)
	{
		// Holds the units not yet placed. If the cells run out, it stays above zero and those
		// units remain in stock.
		int remaining = count;
		foreach (Transform cell in cellContent)
		{
			if (!(cell == cellTemplate.transform))
			{
				if (remaining <= 0)
				{
					break;
				}
				if (cell.GetComponent<SellCellItemUIElement>().SellCellItem.Resource != null && cell.GetComponent<SellCellItemUIElement>().SellCellItem.Resource.Type == type && cell.GetComponent<SellCellItemUIElement>().SellCellItem.Resource.Count < capacity)
				{
					int topUp = Mathf.Clamp(capacity - cell.GetComponent<SellCellItemUIElement>().SellCellItem.Resource.Count, 0, remaining);
					remaining -= topUp;
					cell.GetComponent<SellCellItemUIElement>().SellCellItem.Resource.Count += topUp;
					cell.GetComponent<SellCellItemUIElement>().UpdateUI();
				}
			}
		}
		foreach (Transform cell in cellContent)
		{
			if (!(cell == cellTemplate.transform))
			{
				if (remaining <= 0)
				{
					break;
				}
				if (cell.GetComponent<SellCellItemUIElement>().SellCellItem.Resource == null)
				{
					int placed = Mathf.Clamp(capacity, 0, remaining);
					remaining -= placed;
					cell.GetComponent<SellCellItemUIElement>().Init(new SellCellItem(new Resource(type, placed), capacity));
				}
			}
		}
		// An entry that drops to zero is removed, so its row disappears after the redraw.
		Resource emptiedResource = null;
		foreach (Resource storedResource in resources)
		{
			if (storedResource.Type == type)
			{
				storedResource.Count -= count - remaining;
				if (storedResource.Count <= 0)
				{
					emptiedResource = storedResource;
				}
			}
		}
		resources.Remove(emptiedResource);
		UpdateSellItemsUI();
		NotificationCenter.DefaultCenter().PostNotification(this, "OnItemSell");
	}

	/// <summary>
	/// Produces one entry per type by adding each further cell's count into the first entry of that
	/// type.
	/// </summary>
	private List<Resource> GetSoldResources()
	{
		List<Resource> soldResources = new List<Resource>();
		foreach (Transform item in cellContent)
		{
			if (!(item == cellTemplate.transform) && item.GetComponent<SellCellItemUIElement>().SellCellItem.Resource != null)
			{
				Resource resource = ObjectCopier.Clone(item.GetComponent<SellCellItemUIElement>().SellCellItem.Resource);
				if (soldResources.Exists((Resource x) => x.Type == resource.Type))
				{
					soldResources.Where((Resource x) => x.Type == resource.Type).FirstOrDefault().Count += resource.Count;
				}
				else
				{
					soldResources.Add(resource);
				}
			}
		}
		return soldResources;
	}

	/// <summary>
	/// Row i shows resources[i] in sorted order. Rows beyond the list length are hidden, and list
	/// entries beyond the row count get no row.
	/// </summary>
	private void UpdateSellItemsUI()
	{
		for (int i = 0; i < sellItems.Length; i++)
		{
			if (i >= resources.Count)
			{
				sellItems[i].gameObject.SetActive(false);
				continue;
			}
			sellItems[i].gameObject.SetActive(true);
			sellItems[i].Init(resources[i]);
		}
		UpdateSoldButton();
	}

	private void UpdateSoldButton()
	{
		List<Resource> soldResources = GetSoldResources();
		if (soldResources != null && soldResources.Count > 0)
		{
			int costOfResources = LocalSingletonBehaviour<GameResourceManager>.I.GetCostOfResources(soldResources);
			costSoldSum.text = costOfResources.ToString();
		}
		else
		{
			costSoldSum.text = "0";
		}
	}

	public void OnCancelClicked()
	{
		LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(OnAbort, null, "PanelSell");
	}

	public void OnOkClicked()
	{
		GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("sell");
		// The sold list is built inside the close callback, so it reflects the cells as they are
		// when the window has closed.
		LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(delegate
		{
			OnSold(GetSoldResources());
		}, null, "PanelSell");
	}

	public void Init(List<Resource> resources, int maxCells, int capacity)
	{
		this.resources = resources;
		this.maxCells = maxCells;
		this.capacity = capacity;
		// The sort works on the caller's list itself, and all later sells and refunds change that
		// same list.
		resources.Sort(comparer);
		UpdateUI();
		for (int i = 0; i < sellItems.Length; i++)
		{
			sellItems[i].OnSell += OnSell;
			sellItems[i].OnSellAll += OnSellAll;
		}
		foreach (Transform item in cellContent)
		{
			if (!(item == cellTemplate.transform))
			{
				item.GetComponent<SellCellItemUIElement>().OnRefund += OnRefund;
			}
		}
	}

	/// <summary>
	/// Destroys every cell except the hidden template and creates maxCells empty ones, so any cell
	/// contents are lost.
	/// </summary>
	public void UpdateUI()
	{
		UpdateSellItemsUI();
		foreach (Transform item in cellContent)
		{
			if (item != cellTemplate.transform)
			{
				Object.Destroy(item.gameObject);
			}
		}
		for (int i = 0; i < maxCells; i++)
		{
			GameObject cell = Object.Instantiate(cellTemplate, cellContent);
			cell.name = $"Cell{i + 1}";
			cell.GetComponent<SellCellItemUIElement>().Init(new SellCellItem(null, capacity));
			cell.gameObject.SetActive(value: true);
		}
		costSoldSum.text = "0";
	}
}
