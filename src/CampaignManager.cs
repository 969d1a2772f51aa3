/*
 * On Awake, enables the campaign button only when the project settings enable all levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignManager : MonoBehaviour
{
    [SerializeField] private Button campaignButton;

    private void Awake()
    {
        campaignButton.interactable = GlobalSingletonBehaviour<ProjectSettings>.I.isAllLevelsEnabled;
    }
    
    #region UI

    public void OnCampaignButtonClicked()
    {
    }

    #endregion
}
