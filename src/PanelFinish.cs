/*
 * The window the end of a level opens: the stars the time taken earns, that time, and Ok back to the
 * map.
 */
using TMPro;
using UnityEngine;

public class PanelFinish : MonoBehaviour
{
    [SerializeField] private GameObject[] stars;
    [SerializeField] private TextMeshProUGUI timeText;

    private void OnEnable()
    {
        float time = LocalSingletonBehaviour<GameManager>.I.PassedTime;
        int count = PanelLevelState.Stars(time);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < count);
        }
        timeText.text = PanelLevelState.FormatTime(time);
    }

    public void Ok()
    {
        GlobalSingletonBehaviour<TransitionManager>.I.LoadMap();
    }
}
