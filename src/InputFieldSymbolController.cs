/*
 * Strips everything except letters, digits and whitespace (including tabs and line breaks) from a
 * TextMeshPro input field each time its value changes. For example, "ab-c 1!" becomes "abc 1".
 */
using System.Text;
using TMPro;
using UnityEngine;

public class InputFieldSymbolController : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField inputField;

    private void Start()
    {
        // The listener is added in Start and never removed.
        inputField.onValueChanged.AddListener(UpdateText);
    }

    private void UpdateText(string text)
    {
        var sb = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (char.IsLetterOrDigit(text[i]) || char.IsWhiteSpace(text[i]))
            {
                sb.Append(text[i]);
            }
        }
        inputField.text = sb.ToString();
    }
}
