/*
 * Market building that runs trade actions as coroutines and hands the traded resources to the
 * working character. Use waits for enough characters and counts down the work timer while UseBegin
 * and UseEnd toggle the trader animation. It then waits until storage can accept GiveResources
 * before delivering.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Map;

public class MarketObject : BuildingObject, IStuckWithFullStorageObject {

    [SerializeField] private Animator traderAnimator;
    [SerializeField] private GameObject screenResourceItemPrefab;

	/// <summary>
	/// Starts as an empty list, so the property is never null before assignment.
	/// </summary>
	private List<BaseObjectAction> objectActions = new List<BaseObjectAction>();
	
	public override List<BaseObjectAction> ObjectActions {
		get {
			return objectActions;
		}

		set {
			objectActions = value;
		}
	}

	/// <summary>
	/// Set while a finished action waits for storage room and exposed through
	/// IStuckWithFullStorageObject.
	/// </summary>
	public bool StuckWithFullStorage { get; set; }

	protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action) {
		ObjectTaskProgress taskProgress = GetTaskProgress(action);
		AddWaitingCharacters(action, 1);
		// Each arriving character is counted, and all of them wait until the action's required
		// character count is met.
		for (; CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources); ) {
			yield return null;
		}
		float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
		float timer = durationWork;
		// Non-main characters only spend the duration and leave; the main one drives progress, UI
		// and the result.
		if (!mainInGroup) {
			for (; timer >= 0; timer -= DeltaTimeWork) {
				yield return null;
			}
			RemoveSendedCharacters(action, character);
			yield break;
		}
		UseBegin(action);
		if (durationWork > 1f) {
			WorkBar.gameObject.SetActive(true);
		}
		LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
		while (timer >= 0) {
			// A paused task freezes the timer entirely, though the bar keeps being redrawn.
			if (!taskProgress.Paused) {
				timer -= DeltaTimeWork;
				taskProgress.Time = durationWork - timer;
			}
			if (durationWork > 1f) {
				WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
			}
			yield return null;
		}
		bool noResourcesPlaceSfx = false;
		// Blocks until storage can take the action's GiveResources, with the notice and sound
		// fired once per wait.
		for (; !LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources); ) {
			StuckWithFullStorage = true;
			if (!noResourcesPlaceSfx) {
				NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
				AudioWrapper.I.PlaySfx("no_enough_capacity");
				noResourcesPlaceSfx = true;
			}
			WorkBar.UpdateBar(noPlaceForResourceWorkbarIcon, taskProgress.Icon, durationWork - timer, durationWork);
			yield return null;
		}
		StuckWithFullStorage = false;
		var pos = transform.position;
		if (durationWork > 1f) {
			WorkBar.gameObject.SetActive(false);
		}
		if (action is WorkMarketAction) {
            // A cloned list of ResourcesToGiveTrade fills the worker's backpack, and the callback
            // updates the produce task for each resource in the list it receives.
            List<Resource> resources = ObjectCopier.Clone((action as WorkMarketAction).ResourcesToGiveTrade).ToList();
            (character as Worker).FillBackpack(resources, false, delegate(List<Resource> list) {
                foreach (var resource in list) {
					LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(string.Format("act_produce_{0}", ResourceManager.ResourceTypeToString(resource.Type)), resource.Count);
                }
			});
		}
		LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
		SetWaitingCharacters(action, 0);
		ClearSendedCharacters(action);
		PlayOnEndUse(pos);
		// Runs after cleanup and turns the trader animation off, pairing with UseBegin.
		UseEnd(action);
		RemoveTaskProgress(action);
		LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
	}

	protected override void UseBegin (BaseObjectAction action) {
		if (action is WorkBuildingAction) {
            AudioWrapper.I.PlaySfx("work_market");
            // Only work actions start the trader animation, and UseEnd stops it for the same
            // action type.
            traderAnimator.SetBool("Works", true);
		}
	}

	protected override void UseEnd(BaseObjectAction action) {
        if (action is WorkBuildingAction) {
            traderAnimator.SetBool("Works", false);
        }
	}
}
