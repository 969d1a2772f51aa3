/*
 * Converts a world position into a canvas-local position measured from the canvas pivot.
 */
using UnityEngine;

public class CanvasUtils : MonoBehaviour
{
    public static Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position) {
        // Viewport coordinates run from 0 to 1. Example: canvas 800x600, pivot (0.5, 0.5),
        // viewport (0.75, 0.5) scales to (600, 300), then the pivot offset (400, 300) is
        // subtracted, giving (200, 0).
        var canvasPosition = (Vector2) camera.WorldToViewportPoint(position);
        canvasPosition.x *= canvas.sizeDelta.x;
        canvasPosition.y *= canvas.sizeDelta.y;
        canvasPosition.x -= canvas.sizeDelta.x * canvas.pivot.x;
        canvasPosition.y -= canvas.sizeDelta.y * canvas.pivot.y;
 
        return canvasPosition;
    }
}
