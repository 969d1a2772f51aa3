/*
 * Runs one reel column: SetUp fills it with four random prizes, DoSpinStep scrolls them down and
 * recycles any that fall off the bottom to the top with a new random type, and CorrectItemSlots
 * shifts and rounds positions. All positions are judged against the column centre at y = 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotItem : MonoBehaviour
{

    [SerializeField]
    private Image winBack;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private float itemSize, spacing;

    private float topPoint, bottomPoint;

    public void SetUp()
    {
        SetActiveWinBack(false);

        // With itemSize 100 and spacing 10, topPoint is 220 and bottomPoint -220, and the loop
        // places prizes at 220, 110, 0 and -110, four slots filling that span.
        topPoint = 2 * itemSize + 2 * spacing;
        bottomPoint = -2 * itemSize + -2 * spacing;

        for (int i = -2; i < 2; i++)
        {
            GameObject prize = Instantiate(LocalSingletonBehaviour<SlotsManager>.I.SlotPrizePrefab, content);
            prize.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, i * -1 * itemSize + i * -1 * spacing);
            prize.GetComponent<SlotPrize>().UpdatePrizeType((SlotPrizeType)Random.Range(0, System.Enum.GetNames(typeof(SlotPrizeType)).Length));
        }
    }

    public void SetActiveWinBack(bool value)
    {
        winBack.enabled = value;
    }

    public void DoSpinStep(float offset)
    {
        foreach (Transform prize in content)
        {
            RectTransform prizeRT = prize.GetComponent<RectTransform>();
            prizeRT.anchoredPosition = new Vector2(prizeRT.anchoredPosition.x, prizeRT.anchoredPosition.y - offset);

            if (prizeRT.anchoredPosition.y <= bottomPoint)
            {
                // The overshoot past bottomPoint is carried over, so an item moved by 10 from -215
                // to -225 reappears at 215 and the spacing stays even.
                prizeRT.anchoredPosition = new Vector2(prizeRT.anchoredPosition.x, topPoint - (bottomPoint - prizeRT.anchoredPosition.y));
                prize.GetComponent<SlotPrize>().UpdatePrizeType((SlotPrizeType)Random.Range(0, System.Enum.GetNames(typeof(SlotPrizeType)).Length));
            }

        }
    }

    public void CorrectItemSlots(float offset)
    {
        foreach (Transform prize in content)
        {
            RectTransform prizeRT = prize.GetComponent<RectTransform>();
            // Rounding after the shift clears fractional offsets left by earlier spin steps.
            prizeRT.anchoredPosition = new Vector2(prizeRT.anchoredPosition.x, Mathf.RoundToInt(prizeRT.anchoredPosition.y + offset));
        }
    }

    public bool ItemPassed(RectTransform item)
    {
        // An item counts as passed once it is at or below the centre line.
        if (item.anchoredPosition.y <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Keeps items at or above the centre, bubble-sorts them by ascending y and returns the
    /// highest.
    /// </summary>
    public RectTransform GetEndItem()
    {
        List<RectTransform> itemsRT = new List<RectTransform>();

        foreach (Transform prize in content)
        {
            RectTransform prizeRT = prize.GetComponent<RectTransform>();

            if (prizeRT.anchoredPosition.y >= 0)
                itemsRT.Add(prizeRT);
        }

        RectTransform temp = null;
        for (int i = 0; i < itemsRT.Count; i++)
        {
            for (int j = 0; j < itemsRT.Count - 1; j++)
            {
                if (itemsRT[j].anchoredPosition.y > itemsRT[j + 1].anchoredPosition.y)
                {
                    temp = itemsRT[j + 1];
                    itemsRT[j + 1] = itemsRT[j];
                    itemsRT[j] = temp;
                }
            }
        }

        return itemsRT[itemsRT.Count - 1];
    }
}
