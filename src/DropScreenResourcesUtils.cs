/*
 * Animates a transform along curved paths. MoveToPoints chains MoveToPoint legs through a list of
 * points. Each leg follows a quadratic Bezier curve whose control point sits to the side of the
 * midpoint, at half the leg length. GetDropPoints builds a two-point path down and to the left of
 * a position, shifted by one random offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class DropScreenResourcesUtils
{
    public static IEnumerator MoveToPoints(Transform target, Vector3 from, List<Vector3> points, float speed, System.Action onFinish = null)
    {
        target.position = from;

        foreach (var point in points)
        {
            // Each leg starts where the previous one ended, because MoveToPoint snaps the target
            // onto its end point.
            yield return MoveToPoint(target, target.position, point, speed);
        }
            
        if (onFinish != null) onFinish();
    }

    public static IEnumerator MoveToPoint(Transform target, Vector3 from, Vector3 to, float speed, System.Action onFinish = null)
    {
        // A zero-length leg returns at once without moving and without calling onFinish.
        if (to.Equals(from)) yield break;

        Vector3 fly_direction = to - from;
        float distance = fly_direction.magnitude;
        fly_direction.Normalize();

        Vector3 direction = fly_direction;

        // The cross product with forward gives a perpendicular in the XY plane. Example: from
        // (0,0) to (10,0) gives (0,-5,0); since from.x <= to.x it is negated to (0,5,0), and
        // adding the midpoint gives (5,5,0). Going from (10,0) to (0,0) also gives (5,5,0), so
        // horizontal legs always bow upward.
        Vector3 middle_pnt = Vector3.Cross((to - from).normalized, Vector3.forward) * (Vector3.Distance(from, to) * 0.5f);
        if (from.x <= to.x) middle_pnt = -middle_pnt;
        middle_pnt += Vector3.Lerp(from, to, 0.5f);

        float curr_distance = 0;

        Vector3 fly_vector = Vector3.zero;
        Vector3 new_point = Vector3.zero;
        
        while (true)
        {
            // Only the step length counts here: curr_distance grows by speed*deltaTime per frame,
            // and dividing it by the straight distance gives the curve parameter, which can pass 1
            // on the last frame.
            fly_vector = fly_direction * speed * Time.deltaTime;
            curr_distance += fly_vector.magnitude;
            new_point = Utils.GetBezier2Point(from, middle_pnt, to, curr_distance / distance);
            // Movement direction of this frame, used by the overshoot test below.
            direction = new_point - target.position;
            direction.Normalize();
            target.position = new_point;

            var xDir = false;
            var yDir = false;

            // An axis counts as passed when the point has reached or gone beyond to on that axis
            // while moving toward it; if there is no movement on an axis, its flag stays false.
            if (direction.x > 0 && new_point.x >= to.x || direction.x < 0 && new_point.x <= to.x) xDir = true;
            if (direction.y > 0 && new_point.y >= to.y || direction.y < 0 && new_point.y <= to.y) yDir = true;

            // The leg ends within 0.5 units of the end point or once both axes are passed.
            if (Vector3.Distance(new_point, to) < 0.5f || (xDir && yDir)) break;

            yield return 0;
        }

        // Snaps to the exact end point so the next leg starts from it.
        target.position = to;
        if (onFinish != null) onFinish();
    }

	public static List<Vector3> GetDropPoints(Vector3 position, float z = 0)
	{
        // One random offset is shared by both points, so the second point is always 45 left of and
        // 50 below the first, and both have z 0.
        float randX = UnityEngine.Random.Range(-65f, 65f);
        float randY = UnityEngine.Random.Range(-35f, 35f);

        List<Vector3> pnts = new List<Vector3>();
        pnts.Add(new Vector3(position.x - 70 + randX, position.y - 35 + randY));
        pnts.Add(new Vector3(position.x - 115 + randX, position.y - 85 + randY));

        return pnts;
    }

	/// <summary>
	/// Piecewise parabolas for p from 0 to 1: p=0 gives 0, p=4/11 gives 1, and p=1 gives 54/5 -
	/// 513/25 + 268/25 = 1.
	/// </summary>
	private static float BounceEaseOut(float p)
	{
		if (p < 4 / 11.0f)
		{
			return (121 * p * p) / 16.0f;
		}

		if (p < 8 / 11.0f)
		{
			return (363 / 40.0f * p * p) - (99 / 10.0f * p) + 17 / 5.0f;
		}

		if (p < 9 / 10.0f)
		{
			return (4356 / 361.0f * p * p) - (35442 / 1805.0f * p) + 16061 / 1805.0f;
		}

		return (54 / 5.0f * p * p) - (513 / 25.0f * p) + 268 / 25.0f;
	}
}
