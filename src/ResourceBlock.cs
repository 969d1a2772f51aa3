/*
 * A counter for one resource type that shows its icon and a text value. It can play a scale
 * animation on the text, or flash a red image when there is nothing to spend. The type can be set
 * in the inspector or through SetType, and the text is only ever set from outside.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

///-----------------------------------------------------------------------------------
public class ResourceBlock : MonoBehaviour
{
    [SerializeField]
    private Resource.Types type;
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image redImage; //дёргаем если потратить нечего

    public Resource.Types Type { get { return type; } }

    /// <summary>
    /// Returns the text as currently displayed, not a number kept by this component.
    /// </summary>
    public string Text { get { return text.text; } }

    ///-----------------------------------------------------------------------------------
    public void SetType(Resource.Types type)
    {
        // The type and its icon change together here. SetText never changes the icon.
        this.type = type;

        icon.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(type);
    }

    ///-----------------------------------------------------------------------------------
    public void SetText(string text)
    {
        this.text.text = text;
    }

    ///-----------------------------------------------------------------------------------
    public void PlayScale()
    {
        // The text object must carry a Scaller component.
        text.GetComponent<Scaller>().Play();
    }

    ///-----------------------------------------------------------------------------------
    //дёргаем если потратить нечего ресурса
    public void Ping()
    {
        // The red image must carry a RedFade component.
        redImage.GetComponent<RedFade>().StartPing();
    }
}
