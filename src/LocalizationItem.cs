/*
 * Keeps the sibling TextMeshPro label showing the localized string for stringId, both on Awake and
 * after every language load.
 */
using UnityEngine;
using TMPro;
using RENDATIA;

public class LocalizationItem : MonoBehaviour
{
    public string stringId;

    private void Awake()
    {
        Refresh();

        GlobalSingletonBehaviour<LocalizationManager>.I.OnLanguageLoaded += Refresh;
    }

    public void Refresh()
    {
        var text = GetComponent<TextMeshProUGUI>();
        if (text != null)
        {
            text.text = LocalizationManager.GetLocalizedString(stringId);
        }
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the manager from calling Refresh on a destroyed object.
        GlobalSingletonBehaviour<LocalizationManager>.I.OnLanguageLoaded -= Refresh;
    }
}
