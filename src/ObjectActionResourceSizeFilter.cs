/*
 * Sets this RectTransform's width to the summed widths of its listed children plus a fixed
 * padding. Nested filters among the children are resized first, depth first, so a parent always
 * measures widths that are already up to date. For example, children 40 and 60 wide with a padding
 * of 10 give a width of 110.
 */
using UnityEngine;
using UnityEngine.UI;

///-----------------------------------------------------------------------------------
// Костыль для обжатия узкого блока ресурсов под необходимые ресурсы для атаки на зданиях
///-----------------------------------------------------------------------------------
public class ObjectActionResourceSizeFilter : MonoBehaviour
{
    [SerializeField]
    private float sizeHorizontalSize;
    [SerializeField]
    private RectTransform[] childs;

    ///-----------------------------------------------------------------------------------
    public void UpdateSize()
    {
        foreach(var child in childs)
        {
            if(child.GetComponent<ObjectActionResourceSizeFilter>() != null)
            {
                child.GetComponent<ObjectActionResourceSizeFilter>().UpdateSize();
            }
        }

        JustUpdateSize();
    }

    ///-----------------------------------------------------------------------------------
    private void JustUpdateSize()
    {
        float size = 0;
        foreach (var child in childs)
        {
            // The layout is forced to rebuild so that sizeDelta reflects the child's current
            // content before it is read.
            LayoutRebuilder.ForceRebuildLayoutImmediate(child);
            size += child.GetComponent<RectTransform>().sizeDelta.x;
        }

        GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size + sizeHorizontalSize);
    }
}
