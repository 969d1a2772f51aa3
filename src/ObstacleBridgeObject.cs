/*
 * Bridge obstacle whose single action breaks it. When that finishes, it is reported as destroyed
 * but kept in the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleBridgeObject : ObstacleObject
{
	private List<BaseObjectAction> objectActions;

	[SerializeField]
	private Sprite repairedBridgeSprite;

	public override List<BaseObjectAction> ObjectActions
	{
		get
		{
			return this.objectActions;
		}
		set
		{
			this.objectActions = value;
		}
	}

	protected override void Awake()
	{
		this.objectActions = new List<BaseObjectAction>
		{
			new BreakObstacleBridgeAction
			{
				ObstacleObject = this
			}
		};
		base.Awake();
	}

	/// <summary>
	/// Replaces the base removal, which destroys the GameObject, with a swap to the repaired sprite
	/// and turning off selection.
	/// </summary>
	protected override void HandleDestroy()
	{
		LocalSingletonBehaviour<GameManager>.I.HandleSuccessDestroyObject(this);
		if (this.baseSpriteRenderer != null)
		{
			this.baseSpriteRenderer.sprite = this.repairedBridgeSprite;
		}
		base.CanSelect = false;
	}
}
