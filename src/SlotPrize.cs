/*
 * Shows one prize icon on a reel and, once it is won, flies it to a target. DoFly moves it along a
 * quadratic Bezier curve bowed to one side and resizes it on the way. It then snaps to the target,
 * runs the callback and destroys the object three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SlotPrize : MonoBehaviour
{

    [SerializeField]
    private UITweener rotateTween;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Image maskImage;

    [SerializeField]
    private ParticleSystem effect;

    [SerializeField]
    private float speed;

    public SlotPrizeType SlotPrizeType { get; private set; }

    private void Awake()
    {
        effect.Stop();
    }

    public void StartSwing()
    {
        rotateTween.PlayForward();
    }

    public void StopSwing()
    {
        rotateTween.enabled = false;
    }

    public void UpdatePrizeType(SlotPrizeType prizeType)
    {
        SlotPrizeType = prizeType;
        // The icon and its mask always share the same sprite.
        iconImage.sprite = LocalSingletonBehaviour<SlotsManager>.I.GetPrizePrefab(prizeType).Sprite;
        maskImage.sprite = LocalSingletonBehaviour<SlotsManager>.I.GetPrizePrefab(prizeType).Sprite;
    }

    public void Hide()
    {
        iconImage.enabled = false;
        maskImage.enabled = false;
    }

    public IEnumerator DoFly(Vector2 from, Vector2 to, Vector2 fromScale, Vector2 toScale, System.Action callback, bool left, bool playEffect)
    {
        yield return new WaitForSeconds(0.05f);

        if (playEffect == true)
            effect.Play();

        // Identical endpoints end the flight at once, without the callback or Destroy, and keep
        // the later divisions by distance away from zero.
        if (to.Equals(from))
        {
            effect.Stop();
            yield break;
        }

        Vector3 targetDir = (to - from);
        float distance = targetDir.magnitude;
        targetDir.Normalize();
        Vector3 finalDir = targetDir;

        //2 точки безье
        Vector3 perp_dir = Vector3.Cross((to - from).normalized, Vector3.forward);
        // The control point sits half the flight distance off the midpoint, perpendicular to the
        // line; left picks which side.
        Vector3 controlOffset = perp_dir * (Vector3.Distance(from, to) * 0.5f);
        if (left == false) controlOffset = -controlOffset;
        Vector3 middle_pnt = controlOffset + Vector3.Lerp(from, to, 0.5f);

        float curr_distance = 0f;
        Vector3 step = Vector3.zero;
        Vector3 nxt_pnt = Vector3.zero;
        // For a 400-unit flight the loop stops within 50 units of the target, or snaps straight
        // there once the point is 420 or more away.
        float maxDistanceError = Vector2.Distance(from, to) * 1.05f;
        while (true)
        {
            targetDir = (to - from);
            distance = targetDir.magnitude;
            targetDir.Normalize();
            finalDir = targetDir;

            step = targetDir * speed * Time.deltaTime;

            // from and to never change, so each frame adds speed times deltaTime to the travelled
            // distance and the flight takes about distance/speed seconds.
            curr_distance += step.magnitude;
            nxt_pnt = Utils.GetBezier2Point(from, middle_pnt, to, curr_distance / distance);
            this.transform.GetComponent<RectTransform>().sizeDelta = Vector3.Lerp(fromScale, toScale, curr_distance/distance);

            finalDir = nxt_pnt - this.transform.position; finalDir.Normalize();

            this.transform.position = nxt_pnt;

            float distErr = Vector3.Distance(nxt_pnt, to);
            if (distErr < 50f)
                break;
            else
                if (distErr >= maxDistanceError)
            {
                transform.position = to;
                break;
            }

            yield return 0;
        }
        transform.position = to;

        effect.Stop();

        callback?.Invoke();

        yield return new WaitForSeconds(3.0f);

        Destroy(gameObject);
    }
}
