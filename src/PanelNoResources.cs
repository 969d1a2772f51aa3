/*
 * Lists the resources the player still lacks by enabling one pooled element per missing resource,
 * creating new elements only when the pool runs short. Init builds the list, then starts
 * CalculateSize, which waits until layout has caught up before resizing the panel.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelNoResources: MonoBehaviour {

	[SerializeField] private RectTransform needResources;
	[SerializeField] private GameObject prefabElementResources;


	public void Init(List<Resource> noResourecs) {
		// Working on a copy means a null argument gives an empty list and the caller's list is
		// never changed.
		var resources = new List<Resource>();
		
		if (noResourecs != null) {
			resources = new List<Resource>(noResourecs);
		}
		
		needResources.gameObject.SetActive(true);
		// The pool size is read before any child is created, so the create-or-reuse check counts
		// only the elements that already existed.
		var countNeedImg = needResources.childCount;
		foreach (Transform child in needResources.transform) {
			child.gameObject.SetActive(false);	
		}
		

		var delta = LocalSingletonBehaviour<GameResourceManager>.I.GetDeltaResource(resources, LocalSingletonBehaviour<GameResourceManager>.I.Resources);

		for (int i = 0; i < resources.Count; i++) {
			if (!LocalSingletonBehaviour<GameResourceManager>.I.RequiredResourcesExistMaxCharacters(new
				    List<Resource>() {resources[i]})) {
				//create new
				if (i + 1 > countNeedImg) {
					var element = GameObject.Instantiate(prefabElementResources, needResources.transform);
					element.transform.localScale = Vector3.one;
					element.GetComponent<ResourceElementGUI>().Init(delta[i], true, false);
				}
				else {
					// reuse an existing inactive element
					var cachedNeedResources = needResources.GetChild(i).gameObject;
					cachedNeedResources.gameObject.SetActive(true);
					cachedNeedResources.GetComponent<ResourceElementGUI>().Init(delta[i], true, false);
				}
			}
		}

		this.StartCoroutine(this.CalculateSize());
	}	
	
	private IEnumerator CalculateSize() {
		this.GetComponent<CanvasGroup>().alpha = 0f;
		yield return new WaitForEndOfFrame();
		// The width is 50 plus the list's width, never below 200: a 120-wide list gives 200 and a
		// 300-wide one gives 350.
		this.GetComponent<RectTransform>().sizeDelta = new Vector2(Mathf.Clamp(50f + this.needResources.GetComponent<RectTransform>().sizeDelta.x, 200f, float.MaxValue), this.GetComponent<RectTransform>().sizeDelta.y);
		this.GetComponent<CanvasGroup>().alpha = 1f;
	}
}
