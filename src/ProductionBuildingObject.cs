/*
 * Runs the shared work cycle for production buildings as a coroutine. Each arriving character
 * registers as waiting. Once enough have gathered, the group's main character drives a timer
 * scaled by the production speed bonus, while the other characters only count down in parallel.
 * After the timer, the building holds until storage can take the output, then applies the result
 * by action type and clears the waiting and sent-character state. Subclasses hook in through
 * UseBegin and UseEnd, and listeners through OnUseStart, OnUseEnd and OnBuilt.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Map;


public abstract class ProductionBuildingObject : BuildingObject, IStuckWithFullStorageObject
{
    [SerializeField]
    private GameObject screenResourceItemPrefab;

    protected GameObject ScreenResourceItemPrefab { get { return this.screenResourceItemPrefab; } }

    /// <summary>
    /// Per-frame work step raised by the production speed bonus, read as a percentage. With a bonus
    /// of 20, the base step is multiplied by 1 + 20 / 100 = 1.2, so a 10-unit action finishes in
    /// about 8.3.
    /// </summary>
    protected override float DeltaTimeWork
    {
        get
        {
            return base.DeltaTimeWork * (1 + GlobalSingletonBehaviour<GameBonusesManager>.I.GetProductionSpeedBonusValue() / 100f);
        }
    }

    public bool StuckWithFullStorage { get;set; }


    /// <summary>
    /// Each event starts with an empty handler, so Use can raise it without a subscriber check.
    /// </summary>
    public override event Action<string> OnBuilt = (a) => { };
    public override event Action<BaseInObject, BaseObjectAction> OnUseStart = (a, b) => { };
    public override event Action<BaseInObject, BaseObjectAction> OnUseEnd = (a, b) => { };


    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        ObjectTaskProgress taskProgress = GetTaskProgress(action);

        TrySetActiveBuildEffect(action, true);

        // Every character running Use for this action adds one to the waiting count. All of them
        // stay parked until the count reaches the number of characters that NeedResources calls
        // for, e.g. three arrivals when three are required.
        AddWaitingCharacters(action, 1);

        while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources))
            yield return null;

        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);

        float timer = durationWork;

        // Helper characters only burn through the same duration, then remove themselves from the
        // sent characters. Progress, output and cleanup belong to the main character's run alone.
        if (!mainInGroup)
        {
            while (timer >= 0)
            {
                timer -= DeltaTimeWork;
                yield return null;
            }
            RemoveSendedCharacters(action, character);
            yield break;
        }

        UseBegin(action);

        OnUseStart(this, action);

        if (durationWork > 1)
            WorkBar.gameObject.SetActive(true);

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);

        while (timer >= 0)
        {
            // A paused task still advances until it reaches 95% of its duration, then freezes
            // there. With durationWork 10, Time climbs to 9.5 and stays there until Paused is
            // cleared.
            if (!taskProgress.Paused || taskProgress.Time / durationWork < 0.95f)
            {
                timer -= DeltaTimeWork;
                taskProgress.Time = durationWork - timer;

                if (durationWork > 1)
                {
                    WorkBar.gameObject.SetActive(true);
                    WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork); //work
                }

            }

            if (taskProgresses.Count == 1 && durationWork > 1)
            {
                WorkBar.gameObject.SetActive(true);
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork); //work
            }

            yield return null;
        }

        TrySetActiveBuildEffect(null, false);

        bool noResourcesPlaceSfx = false;

        // Output is held until storage can accept all of GiveResources. The notification and sound
        // fire once per wait, while the bar shows the no-room icon every frame.
        while (!LocalSingletonBehaviour<GameResourceManager>.I.CanAddResources(action.GiveResources))
        {
            StuckWithFullStorage = true;

            if (!noResourcesPlaceSfx)
            {
                NotificationCenter.DefaultCenter().PostNotification(this, "NoResourcePlace");
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("no_enough_capacity");
                noResourcesPlaceSfx = true;
            }

            WorkBar.UpdateBar(noPlaceForResourceWorkbarIcon, taskProgress.Icon, durationWork - timer, durationWork);
            yield return null;
        }

        StuckWithFullStorage = false;

        var pontPos = transform.position;

        if (durationWork > 1)
            WorkBar.gameObject.SetActive(false);

        // The first matching action type in this chain decides the outcome. An upgrade passes
        // Upgrade + 1 to OnUpgrade, and a repair passes level 1.
        if (action is UpgradeBuildingAction)
            OnUpgrade(action.Key, Upgrade + 1);
        else if (action is WorkBuildingAction)
        {
            List<Resource> producedResources = ObjectCopier.Clone(action.GiveResources.Where(x => !x.IsServiceResource()).ToList());

            Worker worker = character as Worker;
            worker.FillBackpack(producedResources, false, (resources) => {
                foreach (Resource x in resources)
                {
                    GlobalSingletonBehaviour<AwardHandler>.I.UpdateAward(string.Format("award_{0}", ResourceManager.ResourceTypeToString(x.Type)), x.Count);
                    LocalSingletonBehaviour<LevelTaskController>.I.UpdateTask(string.Format("act_produce_{0}", ResourceManager.ResourceTypeToString(x.Type)), x.Count);
                }
            });
        }
        else if (action is BreakBuildingAction)
            PreDestroyBuilding();
        else if (action is RepairBuildingAction)
            OnUpgrade(action.Key, 1);
        else if (action is BuildObjectAction)
            OnBuilt(action.Key);

        // Cleanup runs UseEnd before OnUseEnd and removes the task progress last, so the final GUI
        // refresh sees the task gone.
        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
        SetWaitingCharacters(action, 0);
        ClearSendedCharacters(action);
        PlayOnEndUse(pontPos);

        UseEnd(action);

        OnUseEnd(this, action);

        RemoveTaskProgress(action);

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }
}
