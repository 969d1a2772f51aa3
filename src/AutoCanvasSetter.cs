/*
 * On Awake, makes this object's Canvas sort on its own with the configured layer and order, using
 * the parent Canvas's camera. Both objects need a Canvas.
 */
using UnityEngine;

public class AutoCanvasSetter : MonoBehaviour
{
    [SerializeField] private int sortingOrder;
    [SerializeField] private string layerName;

    private void Awake()
    {
        Canvas canvasParent = transform.parent.GetComponent<Canvas>();
        Canvas canvasChild = GetComponent<Canvas>();
        canvasChild.overrideSorting = true;
        canvasChild.worldCamera = canvasParent.worldCamera;
        canvasChild.sortingLayerName = layerName;
        canvasChild.sortingOrder = sortingOrder;
    }
}
