/*
 * The Map scene: the islands, the drifting menu clouds, the earned stars, the campaign button, the
 * extras and credits windows with the buttons that open them, and the boost shop with its hint
 * windows, the flying icon of a bought boost and the slots of the running bonuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;
using Zalmero.MedievalVillageDefenders;

public static partial class Startup
{
    private static void BuildMap(Transform root)
    {
        World<Camera>("Main Camera", root).transform.position = new Vector3(960, 540, -10);
        var canvas = Ui("Canvas", root, typeof(Canvas)).transform;
        canvas.position = new Vector3(960, 540);

        var logo = Ui<LocalizationImage>("Logo", canvas, typeof(Image));
        logo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 450);
        logo.stringId = "gui_img_logo";
        var islandsParent = Ui("Islands", canvas).transform;
        var islands = new[] { 0, 1, 4, 7 }.Select((minLevel, i) =>
        {
            var island = Ui<IslandObject>($"Island{i + 1}", islandsParent, typeof(Image));
            island.GetComponent<RectTransform>().anchoredPosition = new Vector2(-600 + 400 * i, 0);
            Set(island, "image", island.GetComponent<Image>());
            Set(island, "colorSprite", Resources.Load<Sprite>($"island{i + 1}_color"));
            Set(island, "greySprite", Resources.Load<Sprite>($"island{i + 1}_grey"));
            return Set(island, "minPassedLevel", minLevel);
        }).ToArray();

        var clouds = Ui<CloudController>("Clouds", canvas);
        var cloudObjects = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            var cloud = Ui<Image>($"Cloud{i + 1}", clouds.transform);
            cloud.sprite = Resources.Load<Sprite>("cloud");
            cloud.rectTransform.anchoredPosition = new Vector2(-700 + 700 * i, 380 - 60 * i);
            cloudObjects.Add(cloud.gameObject);
        }
        Set(clouds, "clouds", cloudObjects);
        Set(clouds, "moveSpeed", 40f);
        Set(clouds, "maxX", 1100f);
        Set(clouds, "startX", -1000f);

        var windows = Ui<RENDATIA_WindowManager>("Windows", canvas).transform;
        var map = World<MapManager>("MapManager", root);
        Set(map, "starsText", Label("Stars", canvas, "0"));
        Set(map, "islands", islands);

        var campaign = World<CampaignManager>("CampaignManager", root);
        Set(campaign, "campaignButton", Button("Campaign", canvas, campaign.OnCampaignButtonClicked));
        Button("Extras", canvas, () => RENDATIA_WindowManager.I.OpenWindow(windowName: "PanelExtras"));
        Button("Credits", canvas, () => RENDATIA_WindowManager.I.OpenWindow(windowName: "PanelCredits"));

        var extras = Window("PanelExtras", windows, typeof(PanelExtras)).GetComponent<PanelExtras>();
        Button("AdditionalCampaign", extras.transform, extras.AdditionalCampaign);
        Button("Concepts", extras.transform, extras.Concepts);
        Button("Soundtracks", extras.transform, extras.Soundtracks);
        Button("Ok", extras.transform, extras.Ok);

        var credits = Window("PanelCredits", windows, typeof(PanelCredits)).GetComponent<PanelCredits>();
        Localized("Text", credits.transform, "gui_lbl_credits");
        Button("Close", credits.transform, credits.Close);

        BuildBoosts(canvas, windows);
    }

    private static void BuildBoosts(Transform canvas, Transform windows)
    {
        var types = (GameBonus.GameBonusTypes[])Enum.GetValues(typeof(GameBonus.GameBonusTypes));
        var costs = new[] { 1, 3, 6, 1, 3, 6, 1, 3, 6, 3 };

        var bar = Ui<GameBonusesUIManager>("Bonuses", canvas);
        bar.GetComponent<RectTransform>().anchoredPosition = new Vector2(-860, 440);
        Set(bar, "elements", types.Select((type, i) =>
        {
            var element = Ui<GameBonusElement>(type.ToString(), bar.transform, typeof(Image));
            element.GetComponent<Image>().sprite = Resources.Load<Sprite>($"bonus_{type}");
            element.GetComponent<RectTransform>().anchoredPosition = new Vector2(100 * i, 0);
            return Set(element, "bonusType", type);
        }).ToArray());

        // The shop's first opening runs the guided purchase of the first item, so the shop opens
        // only when the stars pay for that item.
        Button("Boosts", canvas, () => RENDATIA_WindowManager.I.OpenWindow(windowName: "PanelBoosts")).interactable =
            GlobalSingletonBehaviour<UserData>.I.GetEarnedStars() >= costs[0];
        var panel = Window("PanelBoosts", windows, typeof(PanelBoosts)).GetComponent<PanelBoosts>();
        Set(panel, "items", types.Select((type, i) =>
        {
            var item = Ui<GameBonusShopItem>(type.ToString(), panel.transform);
            item.GetComponent<RectTransform>().anchoredPosition = new Vector2(-600 + 300 * (i % 5), 200 - 350 * (i / 5));
            var icon = Ui<Image>("Icon", item.transform);
            icon.sprite = Resources.Load<Sprite>($"bonus_{type}");
            var buy = Button("Buy", item.transform, item.HandleButtonBuyClick);
            buy.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -120);
            Set(item, "iconImage", icon);
            Set(item, "buyButton", buy);
            Set(item, "buyText", Label("Cost", buy.transform, ""));
            Set(item, "gameBonusType", type);
            return Set(item, "cost", costs[i]);
        }).ToArray());
        var stars = Label("Stars", panel.transform, "");
        stars.rectTransform.anchoredPosition = new Vector2(0, 420);
        Set(panel, "starsText", stars);
        Set(panel, "bonusElementPointPrefab", Ui("BonusElementPoint", panel.transform));
        Set(panel, "bonusElementPointContainer", bar.transform);
        var ok = Button("Ok", panel.transform, panel.HandleButtonOk);
        ok.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -450);
        Set(panel, "buttonOk", ok);

        var buyHint = Window("PanelBuyBoostHint", windows);
        buyHint.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 500);
        Localized("Text", buyHint.transform, "gui_lbl_buy_boost_hint");
        var appearHint = Window("PanelBonusAppearHint", windows, typeof(PanelBonusAppearHint)).GetComponent<PanelBonusAppearHint>();
        Localized("Text", appearHint.transform, "gui_lbl_boost_appear_hint");
        Button("Ok", appearHint.transform, appearHint.OnButtonOkClicked);

        var prize = Ui<FlyingPrizeElement>("FlyingPrize", canvas, typeof(Image), typeof(FlyingChestElement));
        Set(prize, "image", prize.GetComponent<Image>());
        Set(prize.GetComponent<FlyingChestElement>(), "speed", 1500f);
        prize.gameObject.SetActive(false);
        Set(panel, "flyingPrizeTemplate", prize);
    }
}
