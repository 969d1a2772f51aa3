/*
 * On Awake, sets the sibling Image's sprite to the localized sprite for stringId, and skips this
 * when there is no Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationImage : MonoBehaviour
{
    public string stringId;
    
    private void Awake()
    {
        Refresh();
    }

    public void Refresh()
    {
        var image = GetComponent<Image>();
        if (image != null)
        {
            image.sprite = LocalizationManager.GetSprite(stringId);
        }
    }
}
