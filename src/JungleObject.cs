/*
 * Jungle production building that grows on water over time and yields resources when it is worked
 * once grown. Water lives in CurrentWater, capped by maxWater. Each growth cycle, advanced from
 * GameManager's time-changed event, consumes one unit, and growth progress drives both the idle
 * bar and the staged sprites. Use runs each action as a coroutine: it waits for enough characters,
 * counts down the work timer, waits for storage room, then applies the action's effect. Build,
 * upgrade and break actions stop idle growth, a harvest resets growth to zero, and a water
 * purchase refills 3 to 5 units.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.Linq;
using Map;

public class JungleObject : ProductionBuildingObject, IIdleProductionObject {

	/// <summary>
	/// Upper bound for CurrentWater; the setter clamps every assignment into 0..maxWater.
	/// </summary>
	[SerializeField] private int maxWater = 5;
	/// <summary>
	/// Seconds of accumulated growth needed before Growed turns true.
	/// </summary>
	[SerializeField] private float growingDuration;
	/// <summary>
	/// Stage sprites indexed by growth fraction; the last entry is shown at full growth.
	/// </summary>
	[SerializeField] private Sprite[] growingStageSprites;
	[SerializeField] private SpriteRenderer[] growingSpriteRenderers;
	/// <summary>
	/// Instantiated lazily by IdleWorkBar, under the UI canvas.
	/// </summary>
	[SerializeField] private GameObject idleWorkbarPrefab;
	[SerializeField] private GameObject noWaterIcon;
	[SerializeField] private GameObject fillWaterEffect;

	private int currentWater;
	private HudBar idleWorkBar;
	private float growingTimeDown;
	private List<BaseObjectAction> objectActions;
	private ObjectIdleProgress idleProgress;
    private WorkBuildingAction workAction;

	public int CurrentWater {
		get {
			return currentWater;
		}

		set {
			currentWater = Mathf.Clamp(value, 0, maxWater);
			UpdateNoWaterIcon();
			// The setter requires a BuyWaterJungleAction already in ObjectActions, which is why
			// AddAdditionalActions assigns water only after adding it. It mirrors the value and
			// the cap onto that action and announces a resource change.
			var buyWaterAction = (BuyWaterJungleAction)ObjectActions.FirstOrDefault(x => x is BuyWaterJungleAction);
			buyWaterAction.CurrentWater = currentWater;
			buyWaterAction.MaxWater = maxWater;
			LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
		}
	}

	private float GrowingTimeDown {
		get {
			return growingTimeDown;
		}

		// Every change redraws the growth sprites, so assigning this property keeps the stage
		// visuals in sync.
		set {
			growingTimeDown = value;
			UpdateGrowingSprites();
		}
	}

	private HudBar IdleWorkBar {
		get {
			// Created on first access at the object's work bar offset, and starts hidden.
			if (idleWorkBar == null) {
				var workBarObject = GameObject.Instantiate(idleWorkbarPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform);
				idleWorkBar = workBarObject.GetComponent<HudBar>();
				idleWorkBar.transform.position = transform.position + (Vector3)offsetWorkBar;
				workBarObject.SetActive(false);
			}
			return idleWorkBar;
		}
	}

	public bool Growed {
		get {
			return GrowingTimeDown >= growingDuration;
		}
	}

	public override List<BaseObjectAction> ObjectActions {
		get {
			return objectActions;
		}

		set {
			objectActions = value;
		}
	}

	public bool ShowInPanelActions {
		get {
			return false;
		}
	}

	public ObjectIdleProgress IdleProgress {
		get {
			return idleProgress;
		}
	}

	/// <summary>
	/// Starts with an empty handler, so raising it needs no null check.
	/// </summary>
	public override event Action<string> OnBuilt = a => {};

	protected override void AddAdditionalActions() {
		var buildObjectAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == ObjectName);
        UpgradeBuildingAction = new UpgradeJungleAction() { BuildingObject = this, MaxLevel = buildObjectAction == null ? Upgrade : buildObjectAction.MaxLevel };
		objectActions.AddRange(new List<BaseObjectAction>() {
			UpgradeBuildingAction,
			new WorkJungleAction { BuildingObject = this },
			new BreakBuildingAction(),
			new BuyWaterJungleAction { BuildingObject = this }
		});
		// Integer Random.Range excludes the upper bound, so a new jungle starts with 3, 4 or 5
		// water, then clamped by maxWater.
		CurrentWater = UnityEngine.Random.Range(3, 6);
	}

    public override void OnUpgradeAtGame () {
		base.OnUpgradeAtGame();
		// Both an upgrade and a build during play restart growth from zero.
		GrowingTimeDown = 0;
	}

    public override void OnBuildedAtGame () {
        base.OnBuildedAtGame();
        GrowingTimeDown = 0;
    }

    public override void OnBuildedAtStart () {
        base.OnBuildedAtStart();
        // Buildings present when the level starts begin fully grown.
        GrowingTimeDown = growingDuration;
    }

	public void ResetGrowing(){
		GrowingTimeDown = 0;
		UpdateNoWaterIcon();
	}

	protected override IEnumerator DelayStart () {
		// Caches the work action that TimeChanged checks before starting growth, then subscribes
		// to the clock; no growth can start before this runs.
		workAction = (WorkBuildingAction)ObjectActions.FirstOrDefault(x => x is WorkBuildingAction);
		LocalSingletonBehaviour<GameManager>.I.OnTimeChanged += TimeChanged;
		return base.DelayStart();
	}

	protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action) {
		ObjectTaskProgress taskProgress = GetTaskProgress(action);
        TrySetActiveBuildEffect(action, true);
		AddWaitingCharacters(action, 1);
		// Each arriving character is counted, and all of them wait here until the action's
		// required character count is met.
		while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources)) {
			yield return null;
		}
		float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
		float timer = durationWork;
		// Helper characters only wait out the same duration and leave; effects and UI belong to
		// the main character's run.
		if (!mainInGroup) {
			for (; timer >= 0; timer -= DeltaTimeWork) {
				yield return null;
			}
			RemoveSendedCharacters(action, character);
			yield break;
        }

        if (action is WorkBuildingAction) {
            AudioWrapper.I.PlaySfx("work_jungle");
        }

        // These actions change the building itself, so the growth cycle is dropped and TimeChanged
        // is unsubscribed.
        if (action is BreakBuildingAction || action is BuildObjectAction || action is UpgradeBuildingAction) {
			idleProgress = null;
			IdleWorkBar.gameObject.SetActive(false);
			LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
			LocalSingletonBehaviour<GameManager>.I.OnTimeChanged -= TimeChanged;
		}

		if (durationWork > 1f) {
			WorkBar.gameObject.SetActive(true);
		}
		LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
		while (timer >= 0) {
			// The timer advances unless the task is paused at 95% or later; with a 10 s duration,
			// a pause at 9.6 s holds it and a pause at 5 s does not.
			if (!taskProgress.Paused || taskProgress.Time / durationWork < 0.95f) {
				timer -= DeltaTimeWork;
				taskProgress.Time = durationWork - timer;
				if (durationWork > 1f) {
					WorkBar.gameObject.SetActive(true);
					WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
				}
			}
			if (taskProgresses.Count == 1 && durationWork > 1f) {
				WorkBar.gameObject.SetActive(true);
				WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
			}
			yield return null;
		}
        TrySetActiveBuildEffect(null, false);
		bool noResourcesPlaceSfx = false;
		// Finished work waits here while storage cannot take GiveResources, flagging
		// StuckWithFullStorage and posting the notice and sound only once.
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
		if (action is UpgradeJungleAction) {
			OnUpgrade(action.Key, Upgrade + 1);
		} else if (action is WorkJungleAction) {
			// Working an ungrown jungle still takes the full duration but gives nothing.
			if (Growed) {
				// Service resources are filtered out and the list is cloned before it fills the
				// worker's backpack; the callback credits awards and produce tasks for each
				// resource it receives.
				List<Resource> resources = ObjectCopier.Clone(action.GiveResources.Where(x => !x.IsServiceResource()).ToList());
				(character as Worker).FillBackpack(resources, false, delegate(List<Resource> list) {
					foreach (var resource in list) {
						AwardHandler.I.UpdateAward(string.Format("award_{0}", ResourceManager.ResourceTypeToString(resource.Type)), resource.Count);
						LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(string.Format("act_produce_{0}", ResourceManager.ResourceTypeToString(resource.Type)), resource.Count);
					}
				});
		
				NotificationCenter.DefaultCenter().PostNotification(this, "OnFieldHarvested");
				// Harvest restarts growth, and the next tick starts a new cycle if water remains.
				GrowingTimeDown = 0f;
				UpdateNoWaterIcon();
			}
		} else if (action is BreakBuildingAction) {
			PreDestroyBuilding();
		} else if (action is BuildObjectAction) {
			OnBuilt(action.Key);
		} else if (action is BuyWaterJungleAction) {
			CurrentWater = UnityEngine.Random.Range(3, 6);
			AudioWrapper.I.PlaySfx("field_water");
			Instantiate(fillWaterEffect, transform.position + Vector3.up * 80f, Quaternion.identity);
		}
		LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
		SetWaitingCharacters(action, 0);
		ClearSendedCharacters(action);
		PlayOnEndUse(pos);
		RemoveTaskProgress(action);
		LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
	}

	/// <summary>
	/// Triggered by GameManager's time event, but growth advances by Time.deltaTime, not by the
	/// passed time.
	/// </summary>
	private void TimeChanged(float time) {
		if (!Growed) {
			// A cycle starts only with water left, a cached work action that gives resources, and
			// no cycle running. Starting one consumes one water unit, so 5 water allows 5 growth
			// cycles.
			if (idleProgress == null && workAction != null && workAction.GiveResources.Count > 0 && CurrentWater > 0) {
				idleProgress = new ObjectIdleProgress(Resource.Types.Water, GrowingTimeDown, growingDuration);
				IdleWorkBar.gameObject.SetActive(true);
				CurrentWater -= 1;
				LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
			}
			if (idleProgress != null) {
				GrowingTimeDown += Time.deltaTime;
				idleProgress.Time = GrowingTimeDown;
				IdleWorkBar.UpdateBar(null, idleProgress.Icon, GrowingTimeDown, growingDuration);
			}
		} else if (idleProgress != null) {
			NotificationCenter.DefaultCenter().PostNotification(this, "OnFieldGroved");
			idleProgress = null;
			IdleWorkBar.gameObject.SetActive(false);
            UpdateNoWaterIcon();
			LocalSingletonBehaviour<GameManager>.I.HandleObjectIdleWorkStart(this);
		}
	}

	private void UpdateNoWaterIcon() {
		// Shown only when the jungle is dry, not growing and not grown.
		noWaterIcon.SetActive(!Growed && IdleProgress == null && currentWater == 0);
	}

	private void UpdateGrowingSprites() {
		foreach (var item in growingSpriteRenderers) {
			item.sprite = GetGrowingSprite();
		}
	}

	private Sprite GetGrowingSprite() {
		// Maps the growth fraction onto sprite indices. With 4 sprites, a duration of 10 and 5 s
		// grown, 0.5 × 3 = 1.5 floors to index 1, and full growth reaches index 3.
		var growingSpriteIndex = (growingTimeDown / growingDuration) * (growingStageSprites.Length - 1);
		return growingStageSprites[Mathf.FloorToInt(growingSpriteIndex)];
	}
}
