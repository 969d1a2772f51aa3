/*
 * Shows a queue number as text and lets callers toggle the flag's whole GameObject.
 */
using TMPro;
using UnityEngine;

public class ObjectFlag : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI queueNumberText;

    public void SetNumber(int number)
    {
        queueNumberText.text = number.ToString();
    }

    public void SetActive(bool value)
    {
        gameObject.SetActive(value);
    }
}
