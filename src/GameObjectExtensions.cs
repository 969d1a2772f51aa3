/*
 * Hide and Show switch the enabled flag of every SpriteRenderer found on the object and, with
 * withChilds, its children.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static void Hide(this GameObject gameObject, bool withChilds = true)
	{
		// GetComponentsInChildren is called without includeInactive, so renderers on inactive
		// children are not found.
		foreach (var spriteRenderer in withChilds ? gameObject.GetComponentsInChildren<SpriteRenderer>() : gameObject.GetComponents<SpriteRenderer>())
		{
			spriteRenderer.enabled = false;
		}

		if (gameObject.GetComponent<SpriteRenderer>() != null)
			gameObject.GetComponent<SpriteRenderer>().enabled = false;
	}

	public static void Show(this GameObject gameObject, bool withChilds = true)
	{
		foreach (var spriteRenderer in withChilds ? gameObject.GetComponentsInChildren<SpriteRenderer>() : gameObject.GetComponents<SpriteRenderer>())
		{
			spriteRenderer.enabled = true;
		}

		if (gameObject.GetComponent<SpriteRenderer>() != null)
			gameObject.GetComponent<SpriteRenderer>().enabled = true;
	}
}
