/*
 * The sign over a building that it can be upgraded: bright when the upgrade is affordable, dim when
 * not, with the building's level.
 */
using UnityEngine;

public class IconAvailableUpgrade : MonoBehaviour
{
    [SerializeField] private SpriteRenderer icon;
    [SerializeField] private Sprite availableSprite;
    [SerializeField] private Sprite unavailableSprite;
    [SerializeField] private SpriteRenderer levelIcon;
    [SerializeField] private Sprite[] levelSprites;

    private bool isAvailable;

    public bool IsAvailable
    {
        get => isAvailable;
        set
        {
            isAvailable = value;
            icon.sprite = value ? availableSprite : unavailableSprite;
        }
    }

    public int LevelUpgrade
    {
        set => levelIcon.sprite = value > 0 && value <= levelSprites.Length ? levelSprites[value - 1] : null;
    }
}
