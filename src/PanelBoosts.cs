/*
 * Runs the boost shop. It shows the player's earned stars, keeps each item's buy button in step
 * with them, and on a purchase spends the stars and flies the boost icon to its slot before
 * starting the bonus. OnEnable subscribes to star changes and item buy events, and OnDisable
 * removes those subscriptions. The first time the shop opens it runs a guided purchase: a hint
 * window opens, OK is locked, only the first item is offered, and that purchase closes both
 * windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PanelBoosts : MonoBehaviour
{
    [SerializeField] private GameBonusShopItem[] items;
    [SerializeField] private TextMeshProUGUI starsText;
    [SerializeField] private FlyingPrizeElement flyingPrizeTemplate;
    [SerializeField] private GameObject bonusElementPointPrefab;
    [SerializeField] private Transform bonusElementPointContainer;
    [SerializeField] private Button buttonOk;

    public System.Action CloseCallback;

    private bool isHint;

    private void OnEnable()
    {
        isHint = false;
        // The buy-boost hint runs only once because the flag is saved before the hint window
        // opens, so later openings skip it.
        if (!GlobalSingletonBehaviour<UserData>.I.GetBuyBoostHintStatus())
        {
            isHint = true;
            GlobalSingletonBehaviour<UserData>.I.SetBuyBoostHintStatus(true);
            LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.OpenWindow(windowName: "PanelBuyBoostHint", show: true);
        }

        buttonOk.interactable = !isHint;
        GlobalSingletonBehaviour<UserData>.I.OnEarnedStarsChanged += OnEarnedStarsChanged;
        // Called once directly so the label and buttons match the current stars before any change
        // event arrives.
        OnEarnedStarsChanged(GlobalSingletonBehaviour<UserData>.I.GetEarnedStars());
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].OnButtonBuyClick += BonusShopItem_OnButtonBuyClick;
        }

        flyingPrizeTemplate.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        if (GlobalSingletonBehaviour<UserData>.Inited)
        {
            GlobalSingletonBehaviour<UserData>.I.OnEarnedStarsChanged -= OnEarnedStarsChanged;
        }
        for (int i = 0; i < items.Length; ++i)
        {
            items[i].OnButtonBuyClick -= BonusShopItem_OnButtonBuyClick;
        }

    }

    private void OnEarnedStarsChanged(int earnedStars)
    {        
        UpdateItems(earnedStars);
        starsText.text = earnedStars.ToString();
        LocalSingletonBehaviour<MapManager>.I.SetStarsCount(earnedStars);
        GlobalSingletonBehaviour<GameBonusesProgressManager>.I.LastCountStars = GlobalSingletonBehaviour<UserData>.I.GetEarnedStars();
    }

    private void UpdateItems(int earnedStars)
    {
        if(isHint)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                // In hint mode only index 0 gets true, which keeps the guided purchase on the
                // first item.
                items[i].UpdateButton(earnedStars, i == 0);
            }
        }
        else
        {
            for (int i = 0; i < items.Length; ++i)
            {
                items[i].UpdateButton(earnedStars, true);
            }
        }
    }

    private void BonusShopItem_OnButtonBuyClick(GameBonusShopItem item, GameBonus.GameBonusTypes type, int cost)
    {
        GlobalSingletonBehaviour<UserData>.I.SubtractEarnedStars(cost);
        // The flight runs on MapManager rather than on this panel, so it is not tied to this
        // panel, which the hint purchase closes straight away.
        LocalSingletonBehaviour<MapManager>.I.StartCoroutine(IEDropPrize(item, type));
        if(isHint)
        {
            LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(windowName: "PanelBuyBoostHint");
            LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(CloseCallback, windowName: "PanelBoosts");
        }
    }

    private IEnumerator IEDropPrize(GameBonusShopItem item, GameBonus.GameBonusTypes type)
    {
        FlyingPrizeElement newFlyingPrize = Instantiate(flyingPrizeTemplate, flyingPrizeTemplate.transform.parent);
        newFlyingPrize.gameObject.SetActive(true);
        newFlyingPrize.UpdateSprite(type);
        bool needDestroyPoint = false;
        // When this bonus type has no slot element, a temporary point becomes the flight target
        // and is destroyed after landing.
        GameBonusElement bonElem = LocalSingletonBehaviour<GameBonusesUIManager>.I.GetBonusElement(type);
        GameObject point;
        if (bonElem != null)
            point = bonElem.gameObject;
        else
        {
            needDestroyPoint = true;
            point = Instantiate(bonusElementPointPrefab, bonusElementPointContainer);
        }
        // Flies from the shop item's icon to the target, going from the template's size to 100 by
        // 100.
        yield return newFlyingPrize.DoFly(1500, item.IconImage.transform.position, point.transform,
            newFlyingPrize.GetComponent<RectTransform>().sizeDelta, Vector2.one * 100);
        Destroy(newFlyingPrize.gameObject);
        if (needDestroyPoint)
            Destroy(point);
        // The bonus starts only after the flight ends, and the slot UI is refreshed after that.
        GlobalSingletonBehaviour<GameBonusesManager>.I.StartBonus(type);
        LocalSingletonBehaviour<GameBonusesUIManager>.I.UpdateBonuses();
        // The bonus-appear hint opens only after the first purchase ever.
        if(!GlobalSingletonBehaviour<UserData>.I.GetAppearPanelBoostsHintStatus())
        {
            GlobalSingletonBehaviour<UserData>.I.SetAppearPanelBoostsHintStatus(true);
            LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.OpenWindow(windowName: "PanelBonusAppearHint", show: true);
        }

        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(windowName: "GameBonusPanel");
    }

    public void HandleButtonOk()
    {
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(CloseCallback, windowName: "PanelBoosts");
        // Cleared so a later close does not reuse a callback meant for this one.
        CloseCallback = null;
    }
}
