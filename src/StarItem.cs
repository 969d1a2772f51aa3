/*
 * Plays a sound and then moves the object along a quadratic curve from one point to another, one
 * step per frame, ending exactly on the target.
 */
using System.Collections;
using UnityEngine;

public class StarItem : MonoBehaviour
{
	public IEnumerator MoveToPoint(Vector3 from, Vector3 to, float speed)
	{
		GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("star_disappear");
		// When from equals to, only the sound plays and the object is not moved.
		if (!to.Equals(from))
		{
			Vector3 fly_direction = to - from;
			float distance = fly_direction.magnitude;
			fly_direction.Normalize();
			Vector3 direction = fly_direction;
			// The control point starts at the midpoint, then takes its x from the start and its z
			// from the end, which bends the path away from a straight line.
			Vector3 middle_pnt = from + fly_direction * (distance / 2f);
			middle_pnt.x = from.x + 0.0001f;
			middle_pnt.z = to.z + 0.0001f;
			float curr_distance = 0f;
			Vector3 step = Vector3.zero;
			Vector3 curr = Vector3.zero;
			while (true)
			{
				// The curve parameter grows by straight-line distance, speed times frame time,
				// divided by the total distance, so pacing follows the chord and not the arc
				// length.
				step = fly_direction * speed * Time.deltaTime;
				curr_distance += step.magnitude;
				curr = Utils.GetBezier2Point(from, middle_pnt, to, curr_distance / distance);
				direction = curr - base.transform.position;
				direction.Normalize();
				base.transform.position = curr;
				bool x_equal = false;
				bool z_equal = false;
				// The flight ends once the step has reached or passed the target on both x and z
				// in its direction of travel. Then the position is snapped to the target.
				if ((direction.x > 0f && curr.x >= to.x) || (direction.x < 0f && curr.x <= to.x))
				{
					x_equal = true;
				}
				if ((direction.z > 0f && curr.z >= to.z) || (direction.z < 0f && curr.z <= to.z))
				{
					z_equal = true;
				}
				if (x_equal && z_equal)
				{
					break;
				}
				yield return 0;
			}
			base.transform.position = to;
		}
	}
}
