/*
 * Shows the given score and calls Play on the text's Scaller each time, whether or not the score
 * changed.
 */
using TMPro;
using UnityEngine;

public class PanelScore : MonoBehaviour {
	[SerializeField] private TextMeshProUGUI scoreText;

	public void UpdateScores(int newScore) {
		this.scoreText.text = newScore.ToString();
		this.scoreText.GetComponent<Scaller>().Play();
	}
}
