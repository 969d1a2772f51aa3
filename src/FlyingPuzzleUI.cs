/*
 * Moves a puzzle piece along a quadratic Bezier curve from one point to another while its rotation
 * tween plays. The caller runs DoFly as a coroutine and supplies the speed in units per second.
 * Very short trips snap straight to the target. Longer trips advance one frame at a time until the
 * piece comes within 25 units of the target, or moves further away than 1.25 times the starting
 * gap. In either case the piece is left exactly on the target.
 */
using System.Collections;
using UnityEngine;

///-----------------------------------------------------------------------------------
public class FlyingPuzzleUI : MonoBehaviour
{
    [SerializeField]
    private UITweener rotationTween;

    ///-----------------------------------------------------------------------------------
    public IEnumerator DoFly(float speed, Vector3 from, Vector3 to)
    {
        if (to.Equals(from))
            yield break;

        // Trips shorter than 5 units are not animated, and the rotation tween is never started for
        // them.
        if (Vector3.Distance(from, to) < 5)
        {
            transform.position = to;
            yield break;
        }

        rotationTween.PlayForward();

        Vector3 dir = to - from;
        float distance = dir.magnitude;
        dir.Normalize();

        Vector3 forvard = dir;
        // The control point starts at the midpoint of the segment. It then takes its x from the
        // start and its z from the target, so the curve bends instead of running straight.
        Vector3 middle_pnt = from + dir * (distance / 2);
        middle_pnt.x = from.x + 0.0001f;    middle_pnt.z = to.z + 0.0001f;      // нужно чтооб объекты могли пересекать друг друга
        float curr_distance = 0;

        Vector3 delta = Vector3.zero;
        Vector3 curvePoint = Vector3.zero;

        // This is a safety stop in case the curve point drifts away from the target instead of
        // converging on it.
        float maxDistanceError = Vector3.Distance(from, to) * 1.25f;

        while (true)
        {
            dir = to - from;
            distance = dir.magnitude;
            dir.Normalize();

            forvard = dir;
            // from and to never change, so distance stays the same on every frame and curve
            // progress grows linearly. For example, with a distance of 500, a speed of 1000 and a
            // frame time of 0.016, the piece travels 16 units per frame and t rises by 0.032.
            delta = dir * speed * Time.deltaTime;
            curr_distance += delta.magnitude;

            curvePoint = Utils.GetBezier2Point(from, middle_pnt, to, curr_distance / distance);

            forvard = curvePoint - transform.position;
            forvard.Normalize();

            transform.position = curvePoint;

            if (Vector3.Distance(curvePoint, to) < 25f)
            {
                transform.position = to;
                break;
            }

            if (Vector3.Distance(curvePoint, to) >= maxDistanceError)
            {
                transform.position = to;
                break;
            }

            yield return null;
        }

        // Only the component is disabled here; the tween is not rewound, so the piece keeps
        // whatever rotation it had when it stopped.
        rotationTween.enabled = false;
        transform.position = to;
    }
}
