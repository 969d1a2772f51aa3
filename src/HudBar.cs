/*
 * A progress bar with a fill image, an optional "value/max" text, an icon and a placeholder image
 * that can pulse. Pulsing runs as a coroutine on the shared LocalCoroutineRunner, not on this
 * component. The enumerator is kept in a field, so the pulsing can be stopped later and its state
 * can be queried. UpdateBar sets the fill. One overload hides both images, and the other shows the
 * given sprites. Neither overload stops the pulsing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UThen;

///-----------------------------------------------------------------------------------
public class HudBar : MonoBehaviour
{
    [SerializeField]
    private Image  placeholderImage;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image fill;
    [SerializeField]
    private Text text;

    /// <summary>
    /// A non-null value means a pulse is running, and IsPlaceholderPulsating reads this field.
    /// </summary>
    private IEnumerator pulsatingCoroutine = null;
    public bool IsPlaceholderPulsating { get { return pulsatingCoroutine != null; } }

    ///-----------------------------------------------------------------------------------
    public void LaunchPlaceholderPulsating(float from, float to, float speed)
    {
        if (pulsatingCoroutine != null)
        {
            CoroutineRunner<LocalCoroutineRunner>.BrakeCoroutine(pulsatingCoroutine);
            pulsatingCoroutine = null;
        }

        // The same enumerator is both started and kept, so StopPlaceholderPulsating can hand that
        // exact instance to the runner.
        pulsatingCoroutine = IELaunchPlaceholderPulsating(from, to, speed);
        CoroutineRunner<LocalCoroutineRunner>.RunCoroutine(pulsatingCoroutine);
    }

    ///-----------------------------------------------------------------------------------
    public void StopPlaceholderPulsating()
    {
        CoroutineRunner<LocalCoroutineRunner>.BrakeCoroutine(pulsatingCoroutine);
        pulsatingCoroutine = null;
    }
    
    ///-----------------------------------------------------------------------------------
    private IEnumerator IELaunchPlaceholderPulsating(float from, float to, float speed)
    {
        // The scale bounces between from and to at speed units per second, and can overshoot
        // either end by one frame's step. For example, from 1 to 1.2 at speed 0.4 takes 0.5
        // seconds each way.
        bool increase = true;
        float scale = from;
        while (true)
        {
            if (increase)
            {
                scale += Time.deltaTime * speed;
                if (scale >= to)
                {
                    increase = false;
                }
            }
            else
            {
                scale -= Time.deltaTime * speed;
                if (scale <= from)
                {
                    increase = true;
                }
            }

            placeholderImage.transform.localScale = Vector3.one * scale;

            yield return null;
        }
    }

    ///-----------------------------------------------------------------------------------
    public void UpdateBar(float value, float maxValue)
    {
        // A zero maximum leaves the bar exactly as it was.
        if (maxValue == 0)
            return;

        if (text != null)
            text.text = (int)value + "/" + (int)maxValue;
        fill.fillAmount = value / maxValue;
        
        placeholderImage.enabled = false;
        icon.enabled = false;
    }

    ///-----------------------------------------------------------------------------------
    public void UpdateBar(Sprite placeholderSprite, Sprite iconSprite, float value, float maxValue)
    {
        if (maxValue == 0)
            return;

        if (text != null)
            text.text = (int)value + "/" + (int)maxValue;
        fill.fillAmount = value / maxValue;
        
        // The placeholder is shown only when a sprite is given, but the icon is always switched
        // on, even for a null sprite.
        placeholderImage.enabled = placeholderSprite != null;
        placeholderImage.sprite = placeholderSprite;

        icon.enabled = true;
        icon.sprite = iconSprite;
    }
}
