/*
 * Base for map obstacles that occupy a node, can be highlighted, and are cleared by grouped
 * characters. Start marks the node as taken. Use gathers the required number of characters, runs
 * the work timer on the main one, frees the node, pays resources into that character's backpack,
 * and removes the obstacle through HandleDestroy. Subclasses supply the action list and may
 * override HandleDestroy, UseBegin and UseEnd.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Map;

public abstract class ObstacleObject : BaseInObject, ISelectableObject
{
	private bool canSelect = true;

	public int Upgrade = 1;

	[SerializeField]
	private GameObject screenResourceItemPrefab;

	[SerializeField]
	private SpriteRenderer selectSprite;

	[SerializeField]
	private SpriteRenderer redSelectSprite;

	public abstract List<BaseObjectAction> ObjectActions { get; set; }

	public bool CanSelect
	{
		get
		{
			return this.canSelect;
		}
		set
		{
			this.canSelect = value;
		}
	}

	public override void Start()
	{
		this.Node.IsFree = false;
	}

	public override bool CanBeUsed()
	{
		// An obstacle is usable only while its node is still occupied. Use sets IsFree on
		// completion, so an obstacle that stays in the scene, such as the bridge, stops being
		// usable.
		return this.Clickable && !this.Node.IsFree;
	}

	public void SetHighlight(bool value)
	{
		if (selectSprite != null)
		{
			// Shows the normal highlight when the path is open and the red one when PathBlocked;
			// passing false hides both.
			selectSprite.gameObject.SetActive(!PathBlocked & value);
		}
		if (redSelectSprite != null)
		{
			redSelectSprite.gameObject.SetActive(PathBlocked & value);
		}
	}

	protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
	{
		ObjectTaskProgress taskProgress = GetTaskProgress(action);
		AddWaitingCharacters(action, 1);
		// Each arriving character raises the waiting count, and all of them loop here until the
		// count reaches the number required by the action's resources.
		while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources))
		{
			yield return null;
		}

		float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
		float timer = durationWork;
		// Helper characters only wait out the same duration and leave. Rewards, the progress bar
		// and cleanup belong to the main character alone.
		if (!mainInGroup)
		{
			while (timer >= 0f)
			{
				timer -= base.DeltaTimeWork;
				yield return null;
			}
			RemoveSendedCharacters(action, character);
			yield break;
		}
		UseBegin(action);
		// The work bar appears only for jobs longer than one second.
		if (durationWork > 1f)
		{
			WorkBar.gameObject.SetActive(true);
		}
		LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
		while (timer >= 0f)
		{
			// While the task is paused the timer stops, but the bar keeps redrawing its current
			// value.
			if (!taskProgress.Paused)
			{
				timer -= DeltaTimeWork;
				taskProgress.Time = durationWork - timer;
			}
			if (durationWork > 1f)
			{
				WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
			}
			yield return null;
		}
		// The position is read before HandleDestroy, which by default destroys the GameObject, so
		// the end effect can still play at that spot.
		Vector3 position = base.transform.position;
		Node.IsFree = true;
		LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(action.Key, 1);
		(character as Worker).FillBackpack(ObjectCopier.Clone(action.GiveResources), true, null);
		HandleDestroy();
		if (durationWork > 1f)
		{
			WorkBar.gameObject.SetActive(false);
		}
		LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
		SetWaitingCharacters(action, 0);
		ClearSendedCharacters(action);
		PlayOnEndUse(position);
		UseEnd(action);
		RemoveTaskProgress(action);
		LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
	}

	/// <summary>
	/// Default removal reports the destruction and then destroys the GameObject immediately.
	/// </summary>
	protected virtual void HandleDestroy()
	{
		LocalSingletonBehaviour<GameManager>.I.HandleSuccessDestroyObject(this);
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}
}
