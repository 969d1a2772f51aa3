/*
 * The level's clock and stars: the time passed, the stars the time passed still earns (three up to
 * the level's third star time, then two, one, none), the star marks along the time bar, and whether
 * this level's puzzle piece is found.
 */
using TMPro;
using UnityEngine;
using Zalmero.MedievalVillageDefenders;

public class PanelLevelState : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI timeText;
    [SerializeField] private TextMeshProUGUI starsText;
    [SerializeField] private RectTransform[] starMarks;
    [SerializeField] private float barWidth = 300f;
    [SerializeField] private GameObject puzzleFoundedIndicator;
    [SerializeField] private GameObject puzzleFoundedEffect;

    public GameObject PuzzleFoundedIndicator => puzzleFoundedIndicator;
    public GameObject PuzzleFoundedEffect => puzzleFoundedEffect;

    private void Start()
    {
        LocalSingletonBehaviour<GameManager>.I.OnTimeChanged += OnTimeChanged;
        UpdatePuzzleFoundedIndicator();
    }

    private void OnDestroy()
    {
        if (LocalSingletonBehaviour<GameManager>.Inited)
        {
            LocalSingletonBehaviour<GameManager>.I.OnTimeChanged -= OnTimeChanged;
        }
    }

    /// <summary>
    /// Places the marks of the three star times along the bar, in proportion to the level's total time.
    /// </summary>
    public void SetStarTimes(float totalTime, params float[] starTimes)
    {
        for (int i = 0; i < starMarks.Length && i < starTimes.Length; i++)
        {
            starMarks[i].anchoredPosition = new Vector2(barWidth * starTimes[i] / totalTime, starMarks[i].anchoredPosition.y);
        }
    }

    private void OnTimeChanged(float time)
    {
        timeText.text = FormatTime(time);
        starsText.text = Stars(time).ToString();
    }

    public static string FormatTime(float time) => $"{(int)time / 60:00}:{(int)time % 60:00}";

    /// <summary>The stars the level gives when finished at this time.</summary>
    public static int Stars(float time)
    {
        var game = LocalSingletonBehaviour<GameManager>.I;
        return time <= game.LevelStar3 ? 3 : time <= game.LevelStar2 ? 2 : time <= game.LevelStar1 ? 1 : 0;
    }

    public void UpdatePuzzleFoundedIndicator()
    {
        puzzleFoundedIndicator.SetActive(LocalSingletonBehaviour<PuzzleManager>.I.GetPuzzleStatus(LocalSingletonBehaviour<GameManager>.I.LevelNumber));
    }
}
