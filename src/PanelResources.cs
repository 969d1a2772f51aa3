/*
 * Refreshes the resource bar: it sets the level label once at start, then on each UpdateData shows
 * the coin total, storage use and up to nine raw resources in pooled slots. Values that differ
 * from the previous call pulse through PlayScale. For raw resources, the list from the previous
 * call is kept for that comparison.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class PanelResources : MonoBehaviour {
	[SerializeField] private TextMeshProUGUI levelNumberText;
	[SerializeField] private ResourceBlock coinBlock;
	[SerializeField] private ResourceProgressBlock capacityBlock;

	[SerializeField] private Transform rawResourceContent;
	[SerializeField] private GameObject rawResourceTemplate;

	/// <summary>
	/// Holds the filtered, sorted list from the last UpdateData. It is null until the first call,
	/// which makes every slot pulse.
	/// </summary>
	private List<Resource> cachedResources;

	private SoldResourceComparer comparer = new SoldResourceComparer(true);

	private ResourceBlock[] dynamicResource;
	private const int MAX_DYNAMIC_RESOURCES = 9;

	private void Start() {
		var level = GlobalSingletonBehaviour<TransitionManager>.I.TargetLevel;
		this.levelNumberText.text = string.Format(LocalizationManager.GetLocalizedString("gui_lbl_level_number"), level);
    }

    private void InitItemsAtFirst() {
		dynamicResource = new ResourceBlock[MAX_DYNAMIC_RESOURCES];
		for (int i = 0; i < MAX_DYNAMIC_RESOURCES; i++) {
			var slot = Instantiate(this.rawResourceTemplate, this.rawResourceContent);
			slot.SetActive(true);
			dynamicResource[i] = slot.GetComponent<ResourceBlock>();
		}
	}

	public void UpdateData(List<Resource> resources) {
		int totalCoinCount = 0;

		var townHall = LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject as TownHallObject;
		var currWorkers = townHall.CountWorkers;
		var currResources = LocalSingletonBehaviour<GameResourceManager>.I.GetUsedResources();
		var maxWorkers = townHall.MaxWorkers;
		var maxResources = LocalSingletonBehaviour<GameResourceManager>.I.GetMaxAmountResources();

		foreach (var res in resources) {
			switch (res.Type) {
				case Resource.Types.Coin:
					totalCoinCount += res.Count;
					break;
			}
		}

		var lastCoinText = this.coinBlock.Text;
		var lastCapacityText = this.capacityBlock.Text;
		this.coinBlock.SetText(totalCoinCount.ToString());
		this.capacityBlock.SetText($"{currResources}/{maxResources}");
		// Fill ratio: for example, 30 used of 120 gives 0.25.
		this.capacityBlock.SetProgressValue((float)currResources / maxResources);
		
		// The check compares the shown text, so a pulse fires only when the displayed string
		// changes.
		if (!lastCoinText.Equals(this.coinBlock.Text)) {
			this.coinBlock.PlayScale();
		}
		
		if (!lastCapacityText.Equals(this.capacityBlock.Text)) {
			this.capacityBlock.PlayScale();
		}


		// This filters and reorders the caller's own list in place, and that same list becomes
		// cachedResources.
		resources.RemoveAll(x => !LocalSingletonBehaviour<GameResourceManager>.I.IsRawResource(x.Type));
		resources.Sort(comparer);

		// The nine slots are built once, on the first update.
		if (this.dynamicResource == null || this.dynamicResource.Length == 0) {
			this.InitItemsAtFirst();
		}
		
		
		// Hiding every slot first keeps slots past the resource count hidden when the list gets
		// shorter.
		for (int i = 0; i < this.dynamicResource.Length; i++) {
			this.dynamicResource[i].gameObject.SetActive(false);
		}
		
		// The loop stops at the pool size. With 12 raw resources, the last three after sorting are
		// not shown.
		for (int i = 0; i < Mathf.Min(MAX_DYNAMIC_RESOURCES, resources.Count); i++) {
			this.dynamicResource[i].gameObject.SetActive(true);
			this.dynamicResource[i].SetType(resources[i].Type);
			this.dynamicResource[i].SetText(resources[i].Count.ToString());
			if (this.cachedResources!=null) {
				var cachedResource = this.cachedResources.FirstOrDefault(x => x.Type == resources[i].Type);
				if (cachedResource != null) {
					if (!resources[i].Count.Equals(cachedResource.Count)) {
						this.dynamicResource[i].PlayScale();
					}
				}
				else {
					this.dynamicResource[i].PlayScale();

				}
			}
			else {
				this.dynamicResource[i].PlayScale();

			}
		}
		
		this.cachedResources = resources;
	}
	

	public void CheckExistResource(List<Resource> resource) {

	}
}
