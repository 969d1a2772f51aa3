/*
 * The Map scene: the islands, the drifting menu clouds, the earned stars, the campaign button, and
 * the extras and credits windows with the buttons that open them.
 */
using System.Collections.Generic;
using System.Linq;
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

public static partial class Startup
{
    private static void BuildMap(Transform root)
    {
        World<Camera>("Main Camera", root).transform.position = new Vector3(960, 540, -10);
        var canvas = Ui("Canvas", root, typeof(Canvas)).transform;
        canvas.position = new Vector3(960, 540);

        var islandsParent = Ui("Islands", canvas).transform;
        var islands = new[] { 0, 3, 6, 9 }.Select((minLevel, i) =>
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
        Label("Text", credits.transform, "Credits");
        Button("Close", credits.transform, credits.Close);
    }
}
