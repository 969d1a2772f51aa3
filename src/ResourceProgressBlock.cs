/*
 * Adds a fill bar to the resource counter, using the value passed in as an Image fill amount
 * between 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

///-----------------------------------------------------------------------------------
public class ResourceProgressBlock : ResourceBlock
{
    [SerializeField]
    private Image progressBar;

    ///-----------------------------------------------------------------------------------
    public void SetProgressValue(float value)
    {
        progressBar.fillAmount = value;
    }
}
