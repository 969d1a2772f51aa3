/*
 * Shows a single hint string and resizes its own rect so the panel is always 130 units wider than
 * the text's preferred width.
 */
using TMPro;
using UnityEngine;

public class PanelHint : MonoBehaviour {
	private const float BASE_WIDTH = 130f;
	
	[SerializeField] private TextMeshProUGUI text;

	private string hint = "";

	public void Init(string text) {
		this.hint = text;
		this.UpdateText();
	}
	
	private void OnEnable() {
		this.UpdateText();
	}

	private void UpdateText() {
		this.text.text = hint;
		this.GetComponent<RectTransform>().sizeDelta = new Vector2(BASE_WIDTH + this.text.preferredWidth, this.GetComponent<RectTransform>().sizeDelta.y);
	}
}
