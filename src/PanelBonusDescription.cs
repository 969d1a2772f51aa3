/*
 * Holds a text label that SetText replaces, plus the bonus element the panel currently describes.
 */
using UnityEngine;
using TMPro;

public class PanelBonusDescription : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    public void SetText(string text)
    {
        this.text.text = text;
    }

    public GameBonusElement CurrentElement { get; set; }
}
