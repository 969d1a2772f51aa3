/*
 * Tracks the town's worker pool and acts as the building through which workers are hired and
 * spawned. Worker totals are read from GameResourceManager and GameManager on every access, and a
 * "free/max" label is refreshed whenever GameManager raises its resource-change event. Upgrade,
 * work and break actions are appended to the building's action list, and the Use coroutine runs
 * them on a timer. Hiring happens in HandleNoWorkersAction when a WorkTownHallAction arrives.
 * GetFreeCharacters hands out idle characters first, spawns new ones at the first work point, and
 * destroys spawned ones once they report ReadyToDestroy.
 */
using RENDATIA;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using TMPro;
using Newtonsoft.Json.Linq;

public class TownHallObject : BuildingObject, IOverseer
{
    [SerializeField]
    private Animator clockAnimator;
    [SerializeField]
    private TextMeshProUGUI workerCountText;
    [SerializeField]
    private GameObject targetIcon;
    [SerializeField]
    private GameObject canvas;

    [HideInInspector]
    public int Capacity;

    /// <summary>
    /// AddAdditionalActions calls AddRange on this list, so it must already hold a list before that
    /// runs.
    /// </summary>
    private List<BaseObjectAction> objectActions;

    /// <summary>
    /// Кол-во рабочих которые заняты
    /// </summary>
    public int BusyWorkers
    {
        get
        {
            // Counts every worker in GameResourceManager whose IsBusy flag is set.
            var busyWorkers = 0;
            foreach (var worker in LocalSingletonBehaviour<GameResourceManager>.I.Workers)
                if (worker.IsBusy)
                    busyWorkers++;

            return busyWorkers;
        }
    }

    /// <summary>
    /// Макс. кол-во рабочих временных и найнятых.
    /// </summary>
    public int MaxWorkers
    {
        get
        {
            // Sums the start, additional and hired workers, whether they are busy or not.
            return 
                LocalSingletonBehaviour<GameResourceManager>.I.StartWorkers + 
                LocalSingletonBehaviour<GameResourceManager>.I.AdditionalWorkers + 
                LocalSingletonBehaviour<GameManager>.I.HiredWorkers;
        }
    }

    /// <summary>
    /// Кол-во свободных рабочих постоянных и найнятых.
    /// </summary>
    public int CountWorkers
    {
        get
        {
            // Equals MaxWorkers minus BusyWorkers. For example, 3 start, 1 additional and 2 hired
            // workers with 2 busy give 4 free out of 6.
            return 
                LocalSingletonBehaviour<GameResourceManager>.I.StartWorkers - 
                BusyWorkers + 
                LocalSingletonBehaviour<GameResourceManager>.I.AdditionalWorkers +
                LocalSingletonBehaviour<GameManager>.I.HiredWorkers;
        }
    }

    public override List<BaseObjectAction> ObjectActions 
    { 
        get => objectActions;
        set => objectActions = value;
    }

    /// <summary>
    /// The getter always returns false and the setter discards the value.
    /// </summary>
    public bool ResourcesStolen
    {
        get => false;
        set { }
    }

    private void OnEnable()
    {
        // Subscribes on enable and unsubscribes on disable so the label handler is attached only
        // while the town hall is active.
        LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged += OnResourceChanged;
    }

    private void OnDisable()
    {
        // Unsubscribes only when GameManager reports Inited, so disabling never reaches a manager
        // that is not set up.
        if (LocalSingletonBehaviour<GameManager>.Inited)
        {
            LocalSingletonBehaviour<GameManager>.I.OnResourcesChanged -= OnResourceChanged;
        }
    }

    private void OnResourceChanged(List<Resource> resources)
    {
        // Ignores the changed resources and recomputes both totals. With the numbers above the
        // label reads "4/6".
        workerCountText.text =
            $"{CountWorkers}/{MaxWorkers}";
    }

    protected override void AddAdditionalActions()
    {
        // The build action's MaxLevel caps upgrades. Without a matching build action, the current
        // Upgrade level becomes the cap.
        BuildObjectAction buildObjectAction = (BuildObjectAction)objectActions.FirstOrDefault(x => x is BuildObjectAction && x.ObjectName == this.ObjectName);

        UpgradeBuildingAction = new UpgradeTownHallAction
        {
            BuildingObject = this,
            MaxLevel = buildObjectAction == null ? this.Upgrade : buildObjectAction.MaxLevel
        };

        // Appends to the existing list, so any actions already in it, including the build action
        // found above, are kept.
        objectActions.AddRange(new List<BaseObjectAction> {
            this.UpgradeBuildingAction,
            new WorkTownHallAction { BuildingObject = this },
            new BreakTownHallAction(),
        });

        // The config key ends with the current level as two digits, so level 3 yields a key ending
        // in "03".
        PlayerAction playerAction = ConfigManager.Instance.GetPlayerAction($"act_build_{this.UpgradeBuildingAction.ObjectName}{Upgrade:00}");

        // Capacity is the Capacity amount that the config action for this level gives.
        Capacity = LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Capacity, playerAction.GiveResources);
    }

    public override void Start()
    {
        base.Start();

        StartCoroutine(DelayStart());
    }

    public override void CorrectFlipState(bool objectIsFlipped)
    {
        // Sets the canvas x scale to -1 when the object is flipped and to 1 otherwise.
        canvas.transform.localScale = new Vector3(objectIsFlipped ? -1 : 1, 1, 1);
    }

    public int CountCharacters<T>() where T : BaseCharacter
    {
        // Only Worker is supported. Any other type throws ArgumentException.
        if (typeof(T) == typeof(Worker))
            return CountWorkers;
        else
            throw new ArgumentException("Invalid generic type: " + typeof(T));
    }

    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        ObjectTaskProgress taskProgress = GetTaskProgress(action);

        TrySetActiveBuildEffect(action, true);

        // Each arriving character registers itself, and every one of them waits here until enough
        // characters have arrived for the action's NeedResources.
        AddWaitingCharacters(action, 1);
        while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources))
            yield return null;

        // Начинаем расчет затраченного времени.
        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);

        float timer = durationWork;

        // Если обращаются к Зданию не напрямую.
        if (!mainInGroup)
        {
            // A character that is not the group's main one only waits out the duration, then
            // removes itself from the sent characters. All progress, upgrade and cleanup work is
            // left to the main character.
            while (timer >= 0)
            {
                timer -= DeltaTimeWork;

                yield return null;
            }

            RemoveSendedCharacters(action, character);

            yield break;
        }


        // The work bar appears only for actions that take longer than one second. The same check
        // hides it again later.
        if (durationWork > 1)
            WorkBar.gameObject.SetActive(true);

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);

        while (timer >= 0)
        {
            // While the task is paused the timer is frozen, but the coroutine keeps yielding every
            // frame.
            if (!taskProgress.Paused)
            {
                timer -= DeltaTimeWork;

                // Time holds the elapsed time. With a 5 s duration and 3 s left, it is 2.
                taskProgress.Time = durationWork - timer;

                if (durationWork > 1)
                    WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
            }

            yield return null;
        }

        TrySetActiveBuildEffect(null, false);

        Vector3 onEndUsePos = this.transform.position;

        var realExchangeCost = 0;
        foreach (var resource in action.NeedResources)
        {
            realExchangeCost += resource.Count * 10;
        }

        if (durationWork > 1)
            WorkBar.gameObject.SetActive(false);

        // An upgrade raises the level by exactly one, using the action's key.
        if (action is UpgradeTownHallAction)
            this.OnUpgrade(action.Key, Upgrade + 1);

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);

        // Waiting and sent characters are cleared only after the work is done, so a later use of
        // the same action starts counting from zero.
        SetWaitingCharacters(action, 0);
        ClearSendedCharacters(action);

        PlayOnEndUse(onEndUsePos);

        // Действие закончилось, постройка свободна...
        RemoveTaskProgress(action);
        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    public override void HandleNoWorkersAction(BaseObjectAction action)
    {
        if (action is WorkTownHallAction)
        {
            // Takes the hiring cost and adds a hired worker. This raises both MaxWorkers and
            // CountWorkers by one.
            LocalSingletonBehaviour<GameManager>.I.TakeResources(action.NeedResources, this);
            LocalSingletonBehaviour<GameManager>.I.HireWorker();

            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_hired");
        }
    }

    public IEnumerator GetFreeCharacters<T>(int count, Node target, List<Resource> needResources = null) where T : BaseCharacter
    {
        var characters = new List<BaseCharacter>();

        foreach (var character in LocalSingletonBehaviour<GameResourceManager>.I.Characters)
        {
            if (character == null)
                continue;

            if (character is T && !character.IsBusy)
            {
                // Stops collecting once count idle characters of type T have been taken.
                if (characters.Count + 1 > count)
                    break;
                else
                    characters.Add(character);
            }
        }

        // Only the shortfall is spawned. For example, count 3 with one idle worker spawns two, and
        // stops early as soon as CountCharacters reports fewer than one free worker.
        var countCreating = count - characters.Count;
        for (int i = 0; i < countCreating; i++)
        {
            // Если не хватает рабочих. Создаем нового!

            if (CountCharacters<T>() < 1)
                break;

            var characterObj = Instantiate(GetCharacterPrefab<T>()).GetComponent<BaseCharacter>();
            characterObj.SetDefaultStage();
            // The town hall listens to each character it spawns so that it can destroy the
            // character in OnStageChanged.
            characterObj.GetComponent<BaseCharacter>().OnStageChanged += OnStageChanged;



            // Spawned characters appear at the first work point. They take this building as their
            // home and its node as their last passed node, which gives them a starting point in
            // the graph.
            characterObj.transform.position = WorkPoints[0].transform.position;
            characterObj.GetComponent<BaseCharacter>().HomeObjectController = this.BuildingObjectController;
            characterObj.GetComponent<BaseCharacter>().LastPassedNode = this.BuildingObjectController.BaseBuildingObject.Node;

            LocalSingletonBehaviour<GameResourceManager>.I.AddCharacter(characterObj);
            characters.Add(characterObj);
        }

        // Every returned character, reused or new, has its running coroutines stopped before the
        // caller assigns it new work.
        characters.ForEach(x => x.StopAllCoroutines());

        // The list is produced as the coroutine's single yielded value, so the caller reads it
        // from the enumerator's Current.
        yield return characters;
    }

    private GameObject GetCharacterPrefab<T>() where T : BaseCharacter
    {
        if (typeof(T) == typeof(Worker))
            return LocalSingletonBehaviour<GameManager>.I.WorkerPrefab;

        throw new ArgumentException("Invalid generic type: " + typeof(T));
    }

    private void OnStageChanged(BaseCharacter character)
    {
        // The character is removed from the manager's registry before its GameObject is destroyed
        // immediately.
        if (character.ReadyToDestroy())
        {
            LocalSingletonBehaviour<GameResourceManager>.I.RemoveCharacter(character);
            DestroyImmediate(character.gameObject);
        }
    }

    protected override void UseBegin(BaseObjectAction action)
    {
        // The clock animates only during work actions. UseEnd resets the same "Works" flag.
        if (action is WorkBuildingAction)
            clockAnimator.SetBool("Works", true);
    }

    protected override void UseEnd(BaseObjectAction action)
    {
        if (action is WorkBuildingAction)
            clockAnimator.SetBool("Works", false);
    }
}
