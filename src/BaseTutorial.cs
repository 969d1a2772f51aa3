/*
 * The base of a level's tutorial. It shows hints (PanelHint, placed by screen anchors), arrows at
 * world objects and at UI elements, and observes named notifications: StartObserveEvent makes a
 * notification of that name call the tutorial's method of the same name. Launch starts the tutorial
 * from a clear selection; StopTutorial removes its callbacks, hints, arrows and blocks and ends it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BaseTutorial : MonoBehaviour
{
    [SerializeField] private PanelHint hintPrefab;
    [SerializeField] private GameObject arrowPrefab;
    [SerializeField] private RectTransform arrowUIPrefab;

    private readonly Dictionary<bool, PanelHint> hints = new Dictionary<bool, PanelHint>();
    private readonly Dictionary<bool, int> shownHints = new Dictionary<bool, int> { { false, 0 }, { true, 0 } };
    private readonly List<GameObject> arrows = new List<GameObject>();

    private Transform Canvas => LocalSingletonBehaviour<GameManager>.I.CanvasUIMain.transform;

    public virtual void Launch()
    {
        LocalSingletonBehaviour<InteractObjectController>.I.SelectObject(null);
    }

    protected abstract void RemoveAllCallbacks();

    public void StopTutorial()
    {
        RemoveAllCallbacks();
        HideAllHints();
        HideArrows();
        var block = LocalSingletonBehaviour<GamePlayBlockController>.I;
        block.GetAllObjects().ForEach(block.UnblockObject);
        block.UnblockAllObjects();
        block.UnblockAllUI();
        Destroy(gameObject);
    }

    #region Hints

    /// <summary>
    /// Shows a hint at an anchor given in parts of the screen, moved by the offset when
    /// useAnchorPosition is set; with autoHide it hides itself after autoHideTime seconds. There is
    /// one hint of each kind, with an offset and without: a new hint of a kind replaces the shown one.
    /// </summary>
    protected void ShowHint(bool useAnchorPosition = false, string hintText = "", Vector2 startAnchorPosition = default, Vector2 endAnchorPosition = default,
        float yAnchorOffset = 0f, Action onHide = null, bool autoHide = false, float autoHideTime = 0f)
    {
        ShowHint(useAnchorPosition, hintText, startAnchorPosition, endAnchorPosition, new Vector2(0f, yAnchorOffset), onHide, autoHide, autoHideTime);
    }

    protected void ShowHint(bool useAnchorPosition, string hintText, Vector2 startAnchorPosition, Vector2 endAnchorPosition,
        Vector2 anchorOffset, Action onHide = null, bool autoHide = false, float autoHideTime = 0f)
    {
        if (!hints.TryGetValue(useAnchorPosition, out var hint))
        {
            hints[useAnchorPosition] = hint = Instantiate(hintPrefab, Canvas);
        }
        hint.GetComponent<RectTransform>().position = new Vector2(endAnchorPosition.x * Screen.width, endAnchorPosition.y * Screen.height) + (useAnchorPosition ? anchorOffset : Vector2.zero);
        hint.gameObject.SetActive(true);
        hint.Init(hintText);
        shownHints[useAnchorPosition]++;
        if (autoHide)
        {
            StartCoroutine(AutoHide(useAnchorPosition, shownHints[useAnchorPosition], autoHideTime, onHide));
        }
    }

    /// <summary>
    /// Hides the hint unless another hint of its kind has replaced it meanwhile.
    /// </summary>
    private IEnumerator AutoHide(bool useAnchorPosition, int shown, float time, Action onHide)
    {
        yield return new WaitForSecondsRealtime(time);
        if (shownHints[useAnchorPosition] == shown)
        {
            HideHint(useAnchorPosition);
            onHide?.Invoke();
        }
    }

    protected void HideHint(bool useAnchorPosition = false)
    {
        if (hints.TryGetValue(useAnchorPosition, out var hint))
        {
            hint.gameObject.SetActive(false);
        }
    }

    protected void HideAllHints()
    {
        HideHint(false);
        HideHint(true);
    }

    #endregion

    #region Arrows

    private static Vector2 Direction(ArrowSide side)
    {
        switch (side)
        {
            case ArrowSide.Bot: return Vector2.down;
            case ArrowSide.Left: return Vector2.left;
            case ArrowSide.LeftBot: return new Vector2(-1f, -1f).normalized;
            case ArrowSide.Right: return Vector2.right;
            case ArrowSide.RightBot: return new Vector2(1f, -1f).normalized;
            case ArrowSide.RightTop: return new Vector2(1f, 1f).normalized;
            default: return Vector2.up;
        }
    }

    /// <summary>
    /// Puts an arrow on the given side of a point in the world, offsetY away from it.
    /// </summary>
    protected GameObject MoveArrow(Vector3 position, ArrowSide side, float offsetY = 0f, float delay = 0f)
    {
        var arrow = Instantiate(arrowPrefab, position + (Vector3)(Direction(side) * offsetY), Quaternion.identity);
        arrows.Add(arrow);
        return arrow;
    }

    protected RectTransform GetFreeArrowUI()
    {
        var arrow = Instantiate(arrowUIPrefab, Canvas);
        arrows.Add(arrow.gameObject);
        return arrow;
    }

    /// <summary>
    /// Places a UI arrow by its anchor and pivot, offset towards its side and turned by rotateZ.
    /// </summary>
    protected void MoveArrowUI(RectTransform arrow, Vector2 position, Vector2 anchor, Vector2 pivot, ArrowSide side, float rotateZ = 0f, float offset = 0f)
    {
        arrow.anchorMin = anchor;
        arrow.anchorMax = anchor;
        arrow.pivot = pivot;
        arrow.anchoredPosition = position + Direction(side) * offset;
        arrow.localEulerAngles = new Vector3(0f, 0f, rotateZ);
        arrow.gameObject.SetActive(true);
    }

    protected void HideArrow(GameObject arrow)
    {
        arrows.Remove(arrow);
        Destroy(arrow);
    }

    protected void HideArrows()
    {
        foreach (var arrow in arrows.ToList())
        {
            HideArrow(arrow);
        }
    }

    protected void HideLastArrow()
    {
        if (arrows.Count > 0)
        {
            HideArrow(arrows[arrows.Count - 1]);
        }
    }

    #endregion

    protected void StartObserveEvent(string name)
    {
        NotificationCenter.DefaultCenter().AddObserver(this, name);
    }

    protected void StopObserveEvent(string name)
    {
        NotificationCenter.DefaultCenter().RemoveObserver(this, name);
    }
}
