/*
 * Whenever UpdateIsland is called, shows the colored sprite if the last passed level is at least
 * minPassedLevel, and the grey sprite otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandObject : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private Sprite colorSprite;
    [SerializeField] private Sprite greySprite;
    [SerializeField] private int minPassedLevel;
    
    public void UpdateIsland()
    {
        // With minPassedLevel 3, a last passed level of 3 shows color, and 2 stays grey.
        image.sprite = GlobalSingletonBehaviour<UserData>.I.GetLastLevelPassed() >= minPassedLevel ? colorSprite : greySprite;
    }
}
