/*
 * The Slots scene: the fade cover, the slot machine with its three reels, the gem counter and income
 * timer, one progress bar with five stars per prize (the gem excepted), the Spin and Close buttons,
 * and the hint window.
 */
using System;
using System.Linq;
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

public static partial class Startup
{
    private static void BuildSlots(Transform root)
    {
        World<Camera>("Main Camera", root).transform.position = new Vector3(960, 540, -10);
        var canvas = Ui<Canvas>("Canvas", root);
        canvas.transform.position = new Vector3(960, 540);
        var slots = World<SlotsManager>("SlotsManager", root);
        Set(slots, "canvas", canvas);

        // The prize template stays active under an inactive holder, so the reels' copies are active.
        var templates = Ui("Templates", canvas.transform);
        templates.SetActive(false);
        var prize = Ui<SlotPrize>("Prize", templates.transform, typeof(Image), typeof(UITweener));
        Set(prize, "rotateTween", prize.GetComponent<UITweener>());
        Set(prize, "iconImage", prize.GetComponent<Image>());
        Set(prize, "maskImage", Ui<Image>("Mask", prize.transform));
        Set(prize, "speed", 1000f);
        slots.SlotPrizePrefab = prize.gameObject;
        var types = (SlotPrizeType[])Enum.GetValues(typeof(SlotPrizeType));
        Set(slots, "PrizePrefabs", types.Select(t => new SlotPrizePrefab(t, Resources.Load<Sprite>("slot_" + t.ToString().ToLower()))).ToArray());

        Set(slots, "slots", Enumerable.Range(0, 3).Select(i =>
        {
            var reel = Ui<SlotItem>($"Reel{i + 1}", canvas.transform);
            reel.GetComponent<RectTransform>().anchoredPosition = new Vector2(-150 + 150 * i, 50);
            Set(reel, "winBack", Image("WinBack", reel.transform, "slot_win_back"));
            Set(reel, "content", Ui("Content", reel.transform).transform);
            Set(reel, "itemSize", 100f);
            return Set(reel, "spacing", 10f);
        }).ToArray());
        Set(slots, "speed", 1500f);
        Set(slots, "minSpeed", 300f);
        Set(slots, "accelerationDuration", 0.5f);
        Set(slots, "spinDuration", 1f);
        Set(slots, "brakeDuration", 1f);

        var gems = Image("GemCount", canvas.transform, "gem");
        gems.rectTransform.anchoredPosition = new Vector2(0, 450);
        Set(slots, "gemCountIcon", gems);
        Set(slots, "gemCountText", Label("Text", gems.transform, "0"));
        var incomePanel = Ui("Income", canvas.transform);
        incomePanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(250, 450);
        Set(slots, "incomePanel", incomePanel);
        Set(slots, "incomeGemIcon", Image("Gem", incomePanel.transform, "gem"));
        Set(slots, "incomeText", Label("Time", incomePanel.transform, "00:00"));
        var maxPanel = Ui("MaxValue", canvas.transform);
        maxPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(250, 450);
        Localized("Text", maxPanel.transform, "gui_lbl_max");
        Set(slots, "maxValuePanel", maxPanel);
        var tempGem = Ui<SlotTempGem>("TempGem", canvas.transform, typeof(Image));
        tempGem.GetComponent<Image>().sprite = Resources.Load<Sprite>("gem");
        tempGem.gameObject.SetActive(false);
        Set(tempGem, "speed", 1000f);
        Set(slots, "tempGem", tempGem);

        var columns = new[] { -1, 1 }.Select(side =>
        {
            var column = Ui<TweenAnchoredPosition>(side < 0 ? "Left" : "Right", canvas.transform);
            column.from = new Vector2(side * 1500, 0);
            column.to = new Vector2(side * 620, 0);
            column.duration = 0.5f;
            column.GetComponent<RectTransform>().anchoredPosition = column.from;
            return column;
        }).ToArray();
        Set(slots, "tweeners", columns.Cast<UITweener>().ToArray());
        var progressTypes = new[] { SlotPrizeType.Axe, SlotPrizeType.Shovel, SlotPrizeType.Boots, SlotPrizeType.Hammer, SlotPrizeType.Pickaxe, SlotPrizeType.Sword };
        Set(slots, "slotPrizeProgressItems", progressTypes.Select((t, i) => ProgressItem(t, columns[i / 3].transform, 300 - 250 * (i % 3))).ToArray());

        var spin = Button("Spin", canvas.transform, slots.Spin);
        spin.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -300);
        Set(slots, "spinButton", spin);
        Button("Close", canvas.transform, slots.Close).GetComponent<RectTransform>().anchoredPosition = new Vector2(860, 440);
        Ui<PanelOpenEquipment>("PanelOpenEquipment", canvas.transform);

        var windows = Ui<RENDATIA_WindowManager>("Windows", canvas.transform).transform;
        var hint = Window("PanelSlotsHint", windows, typeof(PanelSlotsHint)).GetComponent<PanelSlotsHint>();
        Set(hint, "text", Label("Text", hint.transform, ""));
        Button("Ok", hint.transform, hint.OnButtonOkClicked);

        var fade = World<FadeManager>("FadeManager", root);
        var cover = Ui<CanvasGroup>("Fade", canvas.transform, typeof(Image));
        cover.GetComponent<Image>().sprite = Resources.Load<Sprite>("fade");
        Set(fade, "cover", cover);
    }

    /// <summary>A prize's bar with its value and bonus texts, five stars with their lit markers, and the star that flies.</summary>
    private static SlotPrizeProgressItem ProgressItem(SlotPrizeType type, Transform parent, float y)
    {
        var item = Ui<SlotPrizeProgressItem>(type.ToString(), parent);
        item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, y);
        item.PrizeType = type;
        item.PrizeTarget = Image("Icon", item.transform, "slot_" + type.ToString().ToLower()).rectTransform;
        item.PrizeTarget.anchoredPosition = new Vector2(-200, 0);
        Set(item, "progressBar", Image("Bar", item.transform, "slot_progress_bar"));
        Set(item, "progressValueText", Label("Value", item.transform, ""));
        var desc = Label("Desc", item.transform, "");
        desc.rectTransform.anchoredPosition = new Vector2(0, 50);
        Set(item, "progressDescText", desc);
        Set(item, "stars", Enumerable.Range(0, 5).Select(i =>
        {
            var star = Image($"Star{i + 1}", item.transform, "star_empty");
            star.rectTransform.anchoredPosition = new Vector2(-100 + 50 * i, -60);
            Image("Lit", star.transform, "star");
            return star.transform;
        }).ToArray());
        var star = Ui<SlotTempStar>("TempStar", item.transform, typeof(Image));
        star.GetComponent<Image>().sprite = Resources.Load<Sprite>("star");
        star.gameObject.SetActive(false);
        Set(star, "speed", 1000f);
        return Set(item, "tempStar", star);
    }
}
