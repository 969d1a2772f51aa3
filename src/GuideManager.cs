/*
 * Sets up the guide for a level. If the guide is enabled and the level's JSON file exists, the
 * pages are parsed, each page's picture starts loading in a coroutine, and the pages go to the
 * panel; otherwise the guide button is hidden. The panel gets the pages at once, so pictures
 * arrive later on the same GuideItem objects it already holds. Opening the guide returns the panel
 * to the first page before the window is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class GuideManager : LocalSingletonBehaviour<GuideManager>
{
    [SerializeField] private Button guideButton;
    [SerializeField] private PanelGuide panelGuide;

    #region Main

    public void Init(int levelNumber)
    {
        if (!GlobalSingletonBehaviour<ProjectSettings>.I.isGuideEnabled)
        {
            guideButton.gameObject.SetActive(false);
            return;
        }
        
        // The level number is padded to two digits, so level 3 reads Guide/Level03/Level.txt.
        string filePath = Application.streamingAssetsPath + $"/Guide/Level{levelNumber:00}/Level.txt";
        string jsonString = "";
        if (File.Exists(filePath))
        {
            jsonString = File.ReadAllText(filePath);
        }
        else
        {
            guideButton.gameObject.SetActive(false);
            return;
        }
        
        GuideRoot guideRoot = JsonConvert.DeserializeObject<GuideRoot>(jsonString);
        StartCoroutine(LoadImages(Application.streamingAssetsPath + "/Guide/", levelNumber, guideRoot));
        panelGuide.Init(guideRoot);
    }

    private IEnumerator LoadImages(string basePath, int levelNumber, GuideRoot guideRoot)
    {
        foreach (GuideItem guideItem in guideRoot.GuideItems)
        {
            string path = "file://" + basePath + $"/Level{levelNumber:00}/" + $"{guideItem.PictureName}.jpg";
            WWW localFile = new WWW(path);
            
            // Pictures load one after another, and each item's Image stays null until its own
            // request finishes.
            yield return localFile;

            guideItem.Image = localFile.texture;
            localFile.Dispose();
        }
    }

    #endregion

    #region UI

    public void OnButtonGuideClicked()
    {
        panelGuide.Reset();

        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.OpenWindow(null, null, "PanelGuide", false, true, false);
    }
    
    #endregion
}
