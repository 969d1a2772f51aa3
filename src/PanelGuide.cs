/*
 * Shows one guide page at a time and pauses the game while enabled. Init rebuilds one numbered
 * button per page from a hidden template. Setting Index redraws the picture and the localized text
 * and disables the current page's button. Init must run before Reset or any click, because each
 * redraw reads guideRoot.
 */
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelGuide : MonoBehaviour
{
    [SerializeField] private GuideNavButton guideNavButtonTemplate;
    [SerializeField] private Transform guideNavButtonContainer;
    [SerializeField] private RawImage image;
    [SerializeField] private TextMeshProUGUI text;

    private int index;
    private GuideRoot guideRoot;

    /// <summary>
    /// Every assignment redraws the panel, even when the value is unchanged.
    /// </summary>
    private int Index
    {
        get => index;
        set
        {
            index = value;
            UpdatePanel();            
        }
    }
    
    #region Unity

    private void OnEnable()
    {
        LocalSingletonBehaviour<GameManager>.I.IsPause = true;
    }

    private void OnDisable()
    {
        // The game is unpaused only while the GameManager singleton reports that it is set up.
        if (LocalSingletonBehaviour<GameManager>.Inited)
        {
            LocalSingletonBehaviour<GameManager>.I.IsPause = false;
        }
    }
    
    #endregion
    
    #region Main

    public void Init(GuideRoot guideRoot)
    {
        this.guideRoot = guideRoot;

        foreach (Transform child in guideNavButtonContainer)
        {
            // The template is kept as the source for clones, and earlier clones are removed, so
            // calling Init again does not duplicate buttons.
            if (child != guideNavButtonTemplate.transform)
            {
                Destroy(child.gameObject);
            }
        }

        for (var i = 0; i < guideRoot.GuideItems.Count; i++)
        {
            var guideNavButton = Instantiate(guideNavButtonTemplate, guideNavButtonTemplate.transform.parent);
            // Buttons show 1-based numbers, so the third page (i = 2) gets button 3.
            guideNavButton.Init(i+1);
            guideNavButton.OnClicked += OnNavButtonClicked;

            guideNavButton.gameObject.SetActive(true);
        }
    }

    public void Reset()
    {
        Index = 0;
    }

    public void UpdatePanel()
    {
        image.texture = guideRoot.GuideItems[Index].Image;
        text.text = LocalizationManager.GetLocalizedString(guideRoot.GuideItems[Index].Text);
       
        foreach (Transform t in guideNavButtonContainer)
        {
            if (t != guideNavButtonTemplate.transform)
            {
                // A button is disabled when its number minus one equals Index, so with Index 0
                // only button 1 is disabled.
                t.GetComponent<Button>().interactable = t.GetComponent<GuideNavButton>().Number - 1 == Index ? false : true;
            }
        }
    }
    
    #endregion

    #region UI

    private void OnNavButtonClicked(int number)
    {
        Index = number - 1;
    }
    
    public void OnButtonCloseClicked()
    {
        LocalSingletonBehaviour<RENDATIA.RENDATIA_WindowManager>.I.CloseWindow(null, null, "PanelGuide", false, false);
    }

    #endregion
}
