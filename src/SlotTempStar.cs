/*
 * Flies the transform frame by frame from one point to another along a curve bent to one side,
 * without resizing, and leaves it exactly on the target.
 */
using System.Collections;
using UnityEngine;

public class SlotTempStar : MonoBehaviour
{
    [SerializeField] private float speed;

    public IEnumerator DoFly(Vector2 from, Vector2 to)
    {
        if (to.Equals(from))
            yield break;

        Vector3 dir = (to - from);
        float distance = dir.magnitude;
        dir.Normalize();

        Vector3 currDir = dir;
        Vector3 perpendicularDir = Vector3.Cross((to - from).normalized, Vector3.forward) * (Vector3.Distance(from, to) * 0.5f);

        if (from.x <= to.x)
        {
            perpendicularDir = -perpendicularDir;
        }

        Vector3 middle_pnt = perpendicularDir + Vector3.Lerp(from, to, 0.5f);
        float curr_distance = 0f;
        Vector3 step = Vector3.zero;
        Vector3 newPos = Vector3.zero;
        // The loop stops, with a snap to the target, once a sample lies at least 1.05 times the
        // straight distance from it, which is farther than the start itself was.
        float maxDistanceError = Vector2.Distance(from, to) * 1.05f;
        while (true)
        {
            dir = (to - from);
            distance = dir.magnitude;
            dir.Normalize();
            currDir = dir;

            step = dir * speed * Time.deltaTime;
            curr_distance += step.magnitude;
            newPos = Utils.GetBezier2Point(from, middle_pnt, to, curr_distance / distance);
            currDir = newPos - transform.position;
            currDir.Normalize();
            transform.position = newPos;
            // Within 50 units of the target the loop stops, and the assignment after the loop
            // places the star exactly on the target.
            if (Vector3.Distance(newPos, to) < 50)
            {
                break;
            }

            if (Vector3.Distance(newPos, to) >= maxDistanceError)
            {
                transform.position = to;
                break;
            }

            yield return 0;
        }

        transform.position = to;
    }
}
