/*
 * Hide and Show switch the enabled flag of every SpriteRenderer found on the object and its
 * children.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static void Hide(this GameObject gameObject, bool withChilds = true)
	{
		// GetComponentsInChildren is called without includeInactive, so renderers on inactive
		// children are not found.
		foreach (var spriteRenderer in gameObject.GetComponentsInChildren<SpriteRenderer>())
		{
			spriteRenderer.enabled = false;
		}

		gameObject.GetComponent<SpriteRenderer>().enabled = false;
	}

	public static void Show(this GameObject gameObject, bool withChilds = true)
	{
		foreach (var spriteRenderer in gameObject.GetComponentsInChildren<SpriteRenderer>())
		{
			spriteRenderer.enabled = true;
		}

		gameObject.GetComponent<SpriteRenderer>().enabled = true;
	}
}
