/*
 * Each frame copies position, rotation, orthographic size and projection mode from targetCamera
 * onto the camera on this GameObject.
 */
using UnityEngine;

public class CameraRepeater : MonoBehaviour
{
	private Camera currentCamera;
	
	/// <summary>
	/// The Camera is fetched lazily and fetched again whenever the cached reference tests as null.
	/// </summary>
	private Camera CurrentCamera
	{
		get
		{
			if (currentCamera == null)
			{
				currentCamera = GetComponent<Camera>();
			}

			return currentCamera;
		}
	}
	
	[SerializeField]
	private Camera targetCamera;

	private void Update()
	{
		CurrentCamera.transform.position = targetCamera.transform.position;
		CurrentCamera.orthographicSize = targetCamera.orthographicSize;
		CurrentCamera.orthographic = targetCamera.orthographic;
		CurrentCamera.transform.rotation = targetCamera.transform.rotation;
	}
}
