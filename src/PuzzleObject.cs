/*
 * Places a one-off collectible puzzle piece on the level. Clicking it marks the current level's
 * puzzle as found and destroys the object. It also flies an icon from its screen position to the
 * level-state indicator, whose effect and count update on arrival.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UThen;
using Zalmero.MedievalVillageDefenders;

public class PuzzleObject : BaseInObject
{
    [SerializeField]
    private FlyingPuzzleUI flyingPuzzlePrefab;

    /// <summary>
    /// Removes itself as soon as it is enabled if this level's puzzle is already recorded as found,
    /// or if isLORVOZA_Collector is off.
    /// </summary>
    private void OnEnable()
    {
        if (LocalSingletonBehaviour<PuzzleManager>.I.GetPuzzleStatus(LocalSingletonBehaviour<GameManager>.I.LevelNumber) ||
            !GlobalSingletonBehaviour<ProjectSettings>.I.isLORVOZA_Collector)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Overrides the base Awake with nothing, so no base setup runs for this object.
    /// </summary>
    protected override void Awake()
    {
    }

    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        yield return null;
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (LocalSingletonBehaviour<PuzzleManager>.I.CanTakePuzzlesOnLevel)
        {
            FlyingPuzzleUI flyingPuzzle = Instantiate(flyingPuzzlePrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUIMain.transform);
            flyingPuzzle.transform.position = transform.position;

            // The animation runs on LocalCoroutineRunner because this object is destroyed a few
            // lines later, and Unity stops coroutines started on a destroyed behaviour.
            CoroutineRunner<LocalCoroutineRunner>.RunCoroutine(IEPlayFlyingPuzzle(flyingPuzzle, LocalSingletonBehaviour<GameManager>.I.Camera.WorldToScreenPoint(transform.position)));

            LocalSingletonBehaviour<PuzzleManager>.I.ChangePuzzleStatus(LocalSingletonBehaviour<GameManager>.I.LevelNumber);

            Destroy(gameObject);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
    }

    /// <summary>
    /// Runs after the piece is gone, so it touches only the flying icon and the level-state panel.
    /// </summary>
    private IEnumerator IEPlayFlyingPuzzle(FlyingPuzzleUI flyingPuzzleUI, Vector3 from)
    {
        yield return null;//ждем пока заккроется окно перевода здания в бездействие

        yield return flyingPuzzleUI.DoFly(600, from, LocalSingletonBehaviour<GameGUIManager>.I.PanelLevelState.PuzzleFoundedIndicator.transform.position);

        Destroy(flyingPuzzleUI.gameObject);

        LocalSingletonBehaviour<GameGUIManager>.I.PanelLevelState.PuzzleFoundedEffect.gameObject.SetActive(true);        
        LocalSingletonBehaviour<GameGUIManager>.I.PanelLevelState.GetComponent<PanelLevelState>().UpdatePuzzleFoundedIndicator();
    }
}
