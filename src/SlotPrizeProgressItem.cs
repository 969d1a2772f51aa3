/*
 * Shows one prize type's progress. A value is turned into a star level from 0 to 5 plus the
 * remainder toward the next level, and these drive the bar fill, the remain/needed text, the lit
 * stars and a bonus description of five percent per level. UpdateView applies this at once or
 * hands it to the UpdateWithEffects coroutine. That coroutine animates a rising bar and, on
 * level-up, a star flying from the bar edge into the first unlit star.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SlotPrizeProgressItem : MonoBehaviour
{

    [SerializeField]
    private ParticleSystem barEdgeEffect;

    [SerializeField]
    private ParticleSystem barFillEffect;

    [SerializeField]
    private ParticleSystem textDescrEffect;

    [SerializeField]
    private SlotTempStar tempStar;

    [SerializeField]
    private float barEdgeOffset = 10;

    [SerializeField]
    private float barWidth = 575f;

    [SerializeField]
    private TextMeshProUGUI progressDescText, progressValueText;

    [SerializeField]
    private Image progressBar;

    [SerializeField]
    private bool isMinus;

    [SerializeField]
    private Transform[] stars;

    public SlotPrizeType PrizeType;
    public RectTransform PrizeTarget;

    public const int INCREMENT_PROGRESS = 3;
    public const int INCREMENT_LEVEL_BONUS = 5;

    private int lastLevel;

    private void Awake()
    {
        barEdgeEffect.Stop();
        barFillEffect.Stop();
        textDescrEffect.Stop();
    }

    public void UpdateView(int value, bool withEffects)
    {
        // Level L costs (L+3)*3 points, so the thresholds are 9, 12, 15, 18 and 21, cumulative 9,
        // 21, 36, 54 and 75. A value of 25 gives level 2 with 4 left, shown as 4/15 at a fill of
        // about 0.27 with a +10% bonus.
        int level = 0;
        int remain = value;
        while (remain > 0)
        {
            if (level >= 5 || remain < (level + 3) * INCREMENT_PROGRESS)
                break;
            else
            {
                remain -= ((level + 3) * INCREMENT_PROGRESS);
                level++;
            }
        }

        // Staying at level 5 skips all updates, including the instant path; lastLevel starts at 0,
        // so the first call always draws.
        if (lastLevel == level && level == 5)
            return;

        if (withEffects == false)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                // Child 0 of each star is its lit marker, and the first level stars are lit.
                stars[i].GetChild(0).gameObject.SetActive(i < level);
            }

            if (level >= 5)
            {
                // At level 5 any leftover points are ignored and the bar is shown full.
                progressValueText.text = "Max";
                progressBar.fillAmount = 1f;
            }
            else
            {
                progressValueText.text = "" + remain + "/" + ((level + 3) * INCREMENT_PROGRESS);
                progressBar.fillAmount = 1.0f * remain / ((level + 3) * INCREMENT_PROGRESS);
            }

            UpdateProgressDesc(level * INCREMENT_LEVEL_BONUS);
            lastLevel = level;
            return;
        }

        StartCoroutine(UpdateWithEffects(level, remain));
    }

    public IEnumerator UpdateWithEffects(int level, int remain)
    {
        float oldFillAmount = progressBar.fillAmount;
        float newFillAmount = 1.0f * remain / ((level + 3) * INCREMENT_PROGRESS);

        // The previous level is read from the stars currently lit, not from lastLevel.
        int oldLevel = 5 - GetCountEmptyStars();

        progressBar.fillAmount = newFillAmount;
        // The bar is set before the comparison; only a rise moves the edge effect to fill times
        // barWidth, e.g. 0.4 × 575 = 230, and replays it.
        if (oldFillAmount < progressBar.fillAmount)
        {
            barEdgeEffect.GetComponent<RectTransform>().anchoredPosition = new Vector2(progressBar.fillAmount * barWidth, barEdgeEffect.GetComponent<RectTransform>().anchoredPosition.y);
            barEdgeEffect.GetComponent<ParticleSystem>().Stop();
            barEdgeEffect.GetComponent<ParticleSystem>().Play();

            if (level >= 5)
            {
                progressValueText.text = "Max";
                progressBar.fillAmount = 1f;
            }
            else
            {
                progressValueText.text = "" + remain + "/" + ((level + 3) * INCREMENT_PROGRESS);
                progressBar.fillAmount = newFillAmount;
            }

            yield return new WaitForSeconds(1.0f);
        }

        if (oldLevel < level)
        {
            barEdgeEffect.GetComponent<RectTransform>().anchoredPosition = new Vector2(1f * barWidth, barEdgeEffect.GetComponent<RectTransform>().anchoredPosition.y);
            // The bar is shown full until the star has landed, then set to the new level's fill.
            progressBar.fillAmount = 1.0f;
            barFillEffect.Stop();
            barFillEffect.Play();

            yield return new WaitForSeconds(0.75f);

            tempStar.gameObject.SetActive(true);
            // The flight starts at the bar edge effect, which was just moved to the bar's end.
            yield return tempStar.DoFly(barEdgeEffect.GetComponent<RectTransform>().position, GetFirstEmptyStar().GetComponent<RectTransform>().position);
            tempStar.gameObject.SetActive(false);

            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].GetChild(0).gameObject.SetActive(i < level);
            }

            if (level >= 5)
            {
                progressValueText.text = "Max";
                progressBar.fillAmount = 1f;
            }
            else
            {
                progressValueText.text = "" + remain + "/" + ((level + 3) * INCREMENT_PROGRESS);
                progressBar.fillAmount = newFillAmount;
            }

            yield return new WaitForSeconds(0.1f);

            textDescrEffect.Stop();
            textDescrEffect.Play();

            // The bonus text and its effect change only on a level-up here.
            UpdateProgressDesc(level * INCREMENT_LEVEL_BONUS);
        }

        lastLevel = level;
    }

    public void UpdateProgressDesc(int percent)
    {
        if (!isMinus)
            progressDescText.text = LocalizationManager.GetLocalizedString(SlotPrizeTypeToLocalKey(PrizeType)) + string.Format(" <b><color=#006600>+{0}%", percent);
        else
            progressDescText.text = LocalizationManager.GetLocalizedString(SlotPrizeTypeToLocalKey(PrizeType)) + string.Format(" <b><color=#006600>-{0}%", percent);
    }

    private int GetCountEmptyStars()
    {
        int count = 0;
        for (int i = 0; i < stars.Length; i++)
        {
            if (!stars[i].GetChild(0).gameObject.activeSelf)
            {
                count++;
            }
        }
        return count;
    }

    private GameObject GetFirstEmptyStar()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            if (!stars[i].GetChild(0).gameObject.activeSelf)
            {
                return stars[i].GetChild(0).gameObject;
            }
        }
        // With every star lit, the last star is returned.
        return stars[stars.Length - 1].GetChild(0).gameObject;
    }

    private string SlotPrizeTypeToLocalKey(SlotPrizeType prizeType)
    {
        switch (prizeType)
        {
            case SlotPrizeType.Boots:
                return "slot_boot_desc";
            case SlotPrizeType.Axe:
                return "slot_axe_desc";
            case SlotPrizeType.Shovel:
                return "slot_shovel_desc";
            case SlotPrizeType.Sword:
                return "slot_sword_desc";
            case SlotPrizeType.Hammer:
                return "slot_hammer_desc";
            case SlotPrizeType.Pickaxe:
                return "slot_pick_desc";
            default:
                // Types without a case, such as Gem, get an empty localization key.
                return string.Empty;
        }
    }
}
