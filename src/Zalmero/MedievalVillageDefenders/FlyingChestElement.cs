/*
 * Flies a UI element from a point to a target transform along a curve that bows out by half the
 * straight distance, while its size changes from fromScale to toScale. DoFly runs as a coroutine
 * and reads the target position again every frame, so a moving target is followed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zalmero.MedievalVillageDefenders
{
    public class FlyingChestElement : MonoBehaviour
    {
        [SerializeField]
        private float speed;

        public IEnumerator DoFly(Vector2 from, Transform to, Vector2 fromScale, Vector2 toScale)
        {
            // If the start already equals the target, nothing moves and the size does not change.
            if (to.position.Equals((Vector3)from))
            {
                yield break;
            }
            var targetDir = (Vector3)((Vector2)to.position - from);
            var distance = targetDir.magnitude;
            targetDir.Normalize();

            // This is the perpendicular offset of half the distance. From (0,0) to (200,0), the
            // cross product gives (0,-1,0), which scales to (0,-100,0) and is flipped to (0,100,0)
            // because the flight goes right. Leftward flights are not flipped, so a horizontal arc
            // bows upward either way.
            var up = Vector3.Cross(((Vector2)to.position - from).normalized, Vector3.forward);
            up *= Vector3.Distance(from, (Vector2)to.position) * 0.5f;
            if(from.x <= to.position.x)
            {
                up = -up;
            }


            Vector3 middle_pnt = up + Vector3.Lerp(from, (Vector2)to.position, 0.5f);

            var curr_distance = 0f;
            var move = Vector3.zero;
            var newPos = Vector3.zero;

            // If the chest ends up farther from the target than 1.25 times the starting distance,
            // it snaps there and stops.
            var maxDistanceError = Vector2.Distance(from, to.position) * 1.25f;
            while (true)
            {
                 targetDir = (Vector2)to.position - from;
                 distance = targetDir.magnitude;
                targetDir.Normalize();

                // curr_distance grows by speed per second. Divided by the current straight
                // distance, it gives the fraction used for both position and size.
                move = targetDir * speed * Time.deltaTime;
                curr_distance += move.magnitude;
                newPos = Utils.GetBezier2Point(from, middle_pnt, (Vector2)to.position, curr_distance / distance);

                GetComponent<RectTransform>().sizeDelta = Vector3.Lerp(fromScale, toScale, curr_distance/ distance);

                targetDir = newPos - transform.position;
                targetDir.Normalize();

                transform.position = newPos;                

                // Arrival counts only when the last step moved toward the target on both axes and
                // reached or passed it on each.
                var reachedX = false;
                var reachedY = false;
                if ((targetDir.x > 0 && newPos.x >= to.position.x) || (targetDir.x < 0 && newPos.x <= to.position.x))
                {
                    reachedX = true;
                }

                if ((targetDir.y > 0 && newPos.y >= to.position.y) || (targetDir.y < 0 && newPos.y <= to.position.y))
                {
                    reachedY = true;
                }

                if (reachedX && reachedY)
                {
                    break;
                }

                if (Vector3.Distance(newPos, (Vector2)to.position) < 25)
                {
                    transform.position = (Vector2)to.position;
                    break;
                }
                if (Vector3.Distance(newPos, (Vector2)to.position) >= maxDistanceError)
                {
                    transform.position = (Vector2)to.position;
                    break;
                }

                yield return 0;
            }

            transform.position = (Vector2)to.position;
        }
    }
}
