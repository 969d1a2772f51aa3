/*
 * Moves a star element from a start point to a target transform along a curve that bows to one
 * side, one step per frame, as a coroutine. The target's position is read again every frame, so
 * the path follows a moving target. The star is snapped exactly onto the target at the end.
 */
using System.Collections;
using UnityEngine;

public class FlyingStarElement : MonoBehaviour
{
    [SerializeField]
    private float speed;

    public IEnumerator DoFly(Vector2 from, Transform to)
    {
        if (((Vector2)to.position).Equals(from))
        {
            yield break;
        }
        Vector3 direction = (Vector2)to.position - from;
        float distance = direction.magnitude;
        direction.Normalize();
        Vector3 tweenDirection = direction;
        // A vector perpendicular to the straight line, half its length long: from (0,0) to (100,0)
        // the cross product gives (0,-1,0), scaled to (0,-50,0), so the control point is (50,-50).
        Vector3 perpendicular = Vector3.Cross(((Vector2)to.position - from).normalized, Vector3.forward) * (Vector3.Distance(from, (Vector2)to.position) * 0.5f);
        Vector3 middle_pnt = perpendicular + Vector3.Lerp(from, (Vector2)to.position, 0.5f);
        float curr_distance = 0f;
        Vector3 move;
        Vector3 new_pos = Vector3.zero;
        // If the star ends up 1.25 times the starting distance away from the target, it jumps
        // there instead of wandering off.
        float maxDistanceError = Vector2.Distance(from, to.position) * 1.25f;
        while (true)
        {
            direction = (Vector2)to.position - from;
            distance = direction.magnitude;
            direction.Normalize();
            tweenDirection = direction;
            move = direction * speed * Time.deltaTime;
            // The curve parameter is distance travelled over the current straight-line distance,
            // so it reaches 1 sooner if the target moves closer.
            curr_distance += move.magnitude;
            new_pos = Utils.GetBezier2Point(from, middle_pnt, (Vector2)to.position, curr_distance / distance);
            tweenDirection = new_pos - transform.position;
            tweenDirection.Normalize();

            transform.position = new_pos;
            // Landing within 25 units of the target counts as arrival.
            if (Vector3.Distance(new_pos, (Vector2)to.position) < 25f)
            {
                break;
            }

            if (Vector3.Distance(new_pos, (Vector2)to.position) >= maxDistanceError)
            {
                transform.position = (Vector2)to.position;
                break;
            }
            // Waits one frame before the next step.
            yield return 0;
        }
        transform.position = (Vector2)to.position;
    }
}
