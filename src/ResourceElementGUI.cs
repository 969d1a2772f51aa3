/*
 * Shows a resource's sprite and count, and optionally colours the count to show whether there is
 * enough.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceElementGUI : MonoBehaviour
{
	[SerializeField]
	private Image iconResources;

	[SerializeField]
	private TMPro.TextMeshProUGUI countText;

	[SerializeField]
	private Color32 enoughColor = new Color32(0, 0, 80, 255);

	[SerializeField]
	private Color32 notEnoughColor = new Color32(237, 28, 36, 255);

	public void Init(Resource resource, bool checkEnought = false, bool enought = false)
	{
		iconResources.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(resource.Type);
		countText.text = resource.Count.ToString();
		// When checkEnought is false the colour is left unchanged, so it keeps whatever an earlier
		// call set.
		if (checkEnought)
		{
			if (enought)
			{
				countText.color = enoughColor;
			}
			else
			{
				countText.color = notEnoughColor;
			}
		}
	}
}
