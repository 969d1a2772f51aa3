/*
 * Drives a worker through a job cycle. MoveToObject walks it to a target and registers the action,
 * and the inherited reach logic then runs WorkingCoroutine. That coroutine waits on the target's
 * UseObject, releases the work point and calls MoveToHome. At home the worker walks onto the base
 * building's first work point, unloads any backpack filled through FillBackpack into GameManager,
 * becomes Free and notifies the overseer. CancelWork breaks off the job at any point and heads
 * home. The Stage setter keeps animator bools in step, and the animation event methods play sounds
 * and effects for visible actions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Worker : BaseCharacter
{
    public enum ActionStages
    {
        Mine,
        Build,
        Dig,
        Cut,
        Attack
    }

    public enum Stages
    {
        Ready,
        Free,
        InWay,
        Working,
        Returning
    }

    /// <summary>
    /// Serialized so a starting value can be set in the inspector, but only assignments through
    /// Stage update the animator and notify listeners.
    /// </summary>
    [SerializeField] private Stages stage;
    [SerializeField] private GameObject triggerPointEffect;
    [SerializeField] private GameObject resourceIconPrefab;
    [SerializeField] private Vector3 offsetResourceIcon;

    private Image resourceIcon;
    private List<Resource> backpack;

    public override event System.Action<BaseCharacter> OnStageChanged = delegate { };

    /// <summary>
    /// Passed as the overdraw argument to GameManager.AddResources on unload, then reset to false.
    /// </summary>
    private bool overdrawBackpack;
    private Action<List<Resource>> onUnloadResources;

    private Image ResourceIcon
    {
        get
        {
            if (resourceIcon == null)
            {
                resourceIcon = Instantiate(resourceIconPrefab, LocalSingletonBehaviour<GameManager>.I.CanvasUI.transform).GetComponent<Image>();
                resourceIcon.transform.position = transform.position + offsetResourceIcon;
                resourceIcon.gameObject.SetActive(false);
            }
            return resourceIcon;
        }
    }

    public override float Speed
    {
        get
        {
            // Triples walking speed while the cheat flag is on; for example, a base speed of 2
            // becomes 6.
            return speed * (GlobalSingletonBehaviour<CheatManager>.I.WorkerSpeedIsOn ? 3f: 1f);
        }
    }
    public override bool IsBusy
    {
        get
        {
            // A returning worker with an empty or null backpack counts as idle: Returning with two
            // items is busy, Returning with none is not.
            bool inBusyStage = (Stage == Stages.InWay || Stage == Stages.Returning || Stage == Stages.Working);
            bool returningEmpty = (Stage == Stages.Returning) && BackpackIsEmpty;
            return inBusyStage && !returningEmpty;
        }
    }
    public Stages Stage
    {
        get { return stage; }
        set
        {
            // Each parameter is checked with HasBool before it is set, so animator controllers
            // that lack some of these bools still work.
            bool runState = (value == Stages.InWay || value == Stages.Returning);

            if (runState)
            {
                if (Animator.HasBool("Run")) { Animator.SetBool("Run", true); }
                if (Animator.HasBool("Dig")) { Animator.SetBool("Dig", false); }
                if (Animator.HasBool("Cut")) { Animator.SetBool("Cut", false); }
                if (Animator.HasBool("Mine")) { Animator.SetBool("Mine", false); }
                if (Animator.HasBool("Build")) { Animator.SetBool("Build", false); }
            }
            else if (value == Stages.Working)
            {
                if (Animator.HasBool("Run")) { Animator.SetBool("Run", false); }

                // With no action set, Working only stops the run animation and leaves the work
                // bools as they were.
                if (Action != null)
                {

                    if (Action.WorkerActionStage == ActionStages.Build)
                    {
                        if (Animator.HasBool("Dig")) { Animator.SetBool("Dig", false); }
                        if (Animator.HasBool("Cut")) { Animator.SetBool("Cut", false); }
                        if (Animator.HasBool("Mine")) { Animator.SetBool("Mine", false); }
                        if (Animator.HasBool("Build")) { Animator.SetBool("Build", true); }
                    }
                    else if (Action.WorkerActionStage == ActionStages.Mine)
                    {
                        if (Animator.HasBool("Dig")) { Animator.SetBool("Dig", false); }
                        if (Animator.HasBool("Cut")) { Animator.SetBool("Cut", false); }
                        if (Animator.HasBool("Mine")) { Animator.SetBool("Mine", true); }
                        if (Animator.HasBool("Build")) { Animator.SetBool("Build", false); }
                    }
                    else if (Action.WorkerActionStage == ActionStages.Cut)
                    {
                        if (Animator.HasBool("Dig")) { Animator.SetBool("Dig", false); }
                        if (Animator.HasBool("Cut")) { Animator.SetBool("Cut", true); }
                        if (Animator.HasBool("Mine")) { Animator.SetBool("Mine", false); }
                        if (Animator.HasBool("Build")) { Animator.SetBool("Build", false); }
                    }
                    else if (Action.WorkerActionStage == ActionStages.Dig)
                    {
                        if (Animator.HasBool("Dig")) { Animator.SetBool("Dig", true); }
                        if (Animator.HasBool("Cut")) { Animator.SetBool("Cut", false); }
                        if (Animator.HasBool("Mine")) { Animator.SetBool("Mine", false); }
                        if (Animator.HasBool("Build")) { Animator.SetBool("Build", false); }
                    }
                    else if (Action.WorkerActionStage == ActionStages.Attack)
                    {
                        // Attack has no bool of its own here, so all four work bools are cleared.
                        if (Animator.HasBool("Dig")) { Animator.SetBool("Dig", false); }
                        if (Animator.HasBool("Cut")) { Animator.SetBool("Cut", false); }
                        if (Animator.HasBool("Mine")) { Animator.SetBool("Mine", false); }
                        if (Animator.HasBool("Build")) { Animator.SetBool("Build", false); }
                    }
                }
            }
            else
            {
                if (Animator.HasBool("Run")) { Animator.SetBool("Run", false); }
                if (Animator.HasBool("Dig")) { Animator.SetBool("Dig", false); }
                if (Animator.HasBool("Cut")) { Animator.SetBool("Cut", false); }
                if (Animator.HasBool("Mine")) { Animator.SetBool("Mine", false); }
                if (Animator.HasBool("Build")) { Animator.SetBool("Build", false); }
            }
            // The field changes after the animator is updated, so listeners and GameManager's
            // resource-change call see the new stage.
            stage = value;
            OnStageChanged(this);
            LocalSingletonBehaviour<GameManager>.I.DoResourcesChanged();
        }
    }
    public List<Resource> Backpack
    {
        get
        {
            return backpack;
        }
    }
    /// <summary>
    /// A null backpack counts as empty, the same as a list with no items.
    /// </summary>
    protected bool BackpackIsEmpty
    {
        get
        {
            if (Backpack != null)
            {
                return Backpack.Count.Equals(0);
            }
            
            return true;
        }
    }

    void LateUpdate()
    {
        if (IsRun() && resourceIcon)
        {
            ResourceIcon.transform.position = transform.position + offsetResourceIcon;
        }
    }
    protected override bool IsRun()
    {
        return Stage == Stages.InWay || Stage == Stages.Returning;
    }
    public override void SetDefaultStage()
    {
        Stage = Stages.Ready;
    }
    public override bool CanMoveFromLastNode()
    {
        // Only a returning worker may continue from its last node.
        return Stage == Stages.Returning;
    }
    public override bool ReadyToDestroy()
    {
        return Stage == Stages.Free;
    }
    public override void MoveToObject(bool mainInGroup, BaseInObject target, BaseObjectAction action, List<Node> path)
    {
        StopAllCoroutines();

        this.path = path;
        Target = target;
        // The InWay branch of the setter does not read Action, so setting Stage before Action does
        // not change the animation chosen.
        Stage = Stages.InWay;
        MainInGroup = mainInGroup;
        Action = action;

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(Target);

        // The target records the action and shows its checkmark, which stays visible until
        // WorkingCoroutine hides it when work begins.
        target.RegisterUse(Action);
        target.SetCheckmarkActivity(true);

        StartCoroutine(ReachCoroutine(OnWorkReach, path));
    }
    public void MoveToHome(List<Node> path)
    {
        StopAllCoroutines();

        this.path = path;
        Target = HomeObjectController.BaseBuildingObject;
        Stage = Stages.Returning;

        StartCoroutine(ReachCoroutine(OnHomeReach, path));
    }
    void OnHomeReach()
    {
        // Restores the home building as Target if it was cleared during the trip.
        if (Target == null)
        {
            Target = HomeObjectController.BaseBuildingObject;
        }

        StartCoroutine(WalkCloseToHome());
    }
    private IEnumerator WalkCloseToHome()
    {
        // Steps straight toward the home building's first work point, re-reading its position each
        // frame, until within 1 unit of it.
        while (Vector2.Distance(transform.position, HomeObjectController.BaseBuildingObject.GetFirstWorkPoint().transform.position) > 1f)
        {
            transform.position = Vector2.MoveTowards(transform.position, HomeObjectController.BaseBuildingObject.GetFirstWorkPoint().transform.position, Speed * Time.deltaTime);

            yield return null;
        }

        // Unloading happens only when a backpack was filled; a worker without one goes straight to
        // Free.
        if (backpack != null)
        {
            if (backpack.Count > 0)
            {
                GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("item_collected");
            }

            // Resources are added before the callback runs, and the callback receives the same
            // list.
            LocalSingletonBehaviour<GameManager>.I.AddResources(backpack, overdrawBackpack, this);
            if (onUnloadResources != null)
                onUnloadResources(backpack);
            // Clearing the backpack, the overdraw flag and the callback keeps a later trip from
            // unloading them again. The destroyed icon is recreated lazily by the next
            // FillBackpack with items.
            backpack = null;
            overdrawBackpack = false;
            onUnloadResources = null;
            if (resourceIcon != null)
                Destroy(resourceIcon.gameObject);
        }

        Stage = Stages.Free;

        // The overseer is told of the arrival only after the stage is Free.
        LocalSingletonBehaviour<OverseerController>.I.OnArriveHome(cachedObject);
    }
    /// <summary>
    /// The list must not be null. The icon shows the first resource, and the unload callback is
    /// stored only when the list has items.
    /// </summary>
    public void FillBackpack(List<Resource> backpack, bool overdraw = false, System.Action<List<Resource>> onUnloadResources = null)
    {
        this.backpack = backpack;

        if (backpack.Count > 0)
        {
            ResourceIcon.sprite = GlobalSingletonBehaviour<ResourceManager>.I.GetResourceSprite(backpack[0].Type);
            ResourceIcon.gameObject.SetActive(true);
            this.onUnloadResources = onUnloadResources;
        }

        // Set in both cases and read at the next unload.
        overdrawBackpack = overdraw;
    }
    
    /// <summary>
    /// Runs after the base coroutine finishes, does the work, and always ends by heading home.
    /// </summary>
    protected override IEnumerator WorkingCoroutine()
    {
        yield return base.WorkingCoroutine();

        Stage = Stages.Working;
        Target.SetCheckmarkActivity(false);

        if(Action.WorkerActionStage == ActionStages.Dig)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_dig");
        }

        // For actions with hidden workers, the character stays hidden for the whole UseObject run.
        if (!Action.WorkersVisible)
        {
            HideCharacter();
        }
        
        // The work lasts exactly as long as the target's UseObject coroutine.
        yield return Target.UseObject(MainInGroup, this, Action);
        
        if (!Action.WorkersVisible)
        {
            ShowCharacter();
        }

        // The worker leaves the order and frees its work point before the path home is requested.
        LocalSingletonBehaviour<OverseerController>.I.RemoveMeFromOrder(Target);
        Target.FreePoint(currentWorkPoint);

        List<Node> path = LocalSingletonBehaviour<OverseerController>.I.GetPathForCharacter(CachedObject.Node, HomeObjectController.BaseBuildingObject.Node);

        MoveToHome(path);
    }
    /// <summary>
    /// Action must be set, because it is read to decide whether to show the character again.
    /// </summary>
    public override void CancelWork()
    {
        StopAllCoroutines();

        if (!Action.WorkersVisible)
        {
            ShowCharacter();
        }

        if (Target != null)
        {
            LocalSingletonBehaviour<OverseerController>.I.RemoveMeFromOrder(Target);

            if (currentWorkPoint != null)
            {
                Target.FreePoint(currentWorkPoint);
            }
        }
        
        // Uses LastPassedNode when there is no cached object, for example when the worker is
        // interrupted while walking.
        List<Node> path = LocalSingletonBehaviour<OverseerController>.I.GetPathForCharacter(CachedObject != null ? CachedObject.Node : LastPassedNode, HomeObjectController.BaseBuildingObject.Node);

        MoveToHome(path);
    }

    /// <summary>
    /// Plays the one-shot effect at triggerPointEffect's position only for visible actions whose
    /// stage equals needStage. The public event methods pass the current stage, so for them the
    /// match always holds.
    /// </summary>
    private void OnBaseOneShotAnimationEvent(ActionStages needStage)
    {
        if (!Action.WorkersVisible)
        {
            return;
        }

        if (cachedObject != null && triggerPointEffect != null)
        {
            if (Action.WorkerActionStage == needStage)
            {
                cachedObject.PlayOneShotUseEffect(triggerPointEffect.transform.position, transform.position, true);
            }
        }
    }

    public void OnCutAnimationEvent()
    {
        if (Action != null && Action.WorkersVisible)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_cut");
            OnBaseOneShotAnimationEvent(Action.WorkerActionStage);
        }
    }
    public void OnMineAnimationEvent()
    {
        if (Action != null && Action.WorkersVisible)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_mine");
            OnBaseOneShotAnimationEvent(Action.WorkerActionStage);
        }
    }
    public void OnBuildAnimationEvent()
    {
        if(Action != null && Action.WorkersVisible)
        {
            GlobalSingletonBehaviour<AudioWrapper>.I.PlaySfx("worker_build");
            OnBaseOneShotAnimationEvent(Action.WorkerActionStage);
        }
    }
    public void OnAttackAnimatonEvent()
    {
        if (Action != null && Action.WorkersVisible)
        {
            OnBaseOneShotAnimationEvent(Action.WorkerActionStage);
        }
    }

    /// <summary>
    /// Waits 0.1 seconds before starting the dig effect; other stages do nothing here.
    /// </summary>
    public IEnumerator OnStartBaseAnimationEvent()
    {
        yield return new WaitForSeconds(0.1f);

        if (cachedObject != null && Action.WorkersVisible)
        {
            switch (Action.WorkerActionStage)
            {
                case ActionStages.Dig:
                    OnStartDigAnimationEvent();
                    break;
            }
        }
    }

    public void OnEndBaseAnimationEvent(Vector3 position)
    {
        if (cachedObject != null && Action.WorkersVisible)
        {
            switch (Action.WorkerActionStage)
            {
                case ActionStages.Dig:
                    OnEndDigAnimationEvent();
                    break;
            }

            // A pickup effect plays at the given position only when the action gives resources.
            if (Action.GiveResources.Count > 0)
            {
                cachedObject.PlayPickupEffect(position);
            }
        }
    }

    public void OnStartDigAnimationEvent()
    {
        // These checks repeat those in OnStartBaseAnimationEvent so that direct calls do not play
        // the dig effect for other stages.
        if (Action.WorkerActionStage == ActionStages.Dig && Action.WorkersVisible)
        {
            cachedObject.PlayUseEffect(Action, triggerPointEffect.transform.position, transform.position);
        }
    }

    public void OnEndDigAnimationEvent()
    {
        if (Action.WorkerActionStage == ActionStages.Dig && Action.WorkersVisible)
        {
            // Stops the effect started by OnStartDigAnimationEvent.
            cachedObject.StopUseEffect();
        }
    }
}
