/*
 * Fills the bar image by value/maxValue, so 30 of 120 gives a quarter fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadialBar : MonoBehaviour
{
	[SerializeField]
	private Image fillImage;

	[SerializeField]
	private Image iconImage;

	public void SetIcon(Sprite icon)
	{
		iconImage.sprite = icon;
	}

	public void UpdateBar(float value, float maxValue)
	{
		fillImage.fillAmount = value / maxValue;
	}
}
