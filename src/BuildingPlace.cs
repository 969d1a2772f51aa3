/*
 * Represents a construction site that characters work on until a building is finished. SetActions
 * installs the site's action list, points every build action back at this site and appends a
 * cancel action. Use is a coroutine run for each participating character. Every participant waits
 * until enough characters have arrived for the action's resources; helpers then wait out the
 * duration and leave. The main character drives the task progress, the work bar and the build
 * effect, and on completion raises OnBuilt with the action key and clears the waiting and sent
 * characters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingPlace : BaseInObject, ISelectableObject
{
    [SerializeField]
    private SpriteRenderer selectSprite;
    [SerializeField]
    private SpriteRenderer redSelectSprite;
    [SerializeField]
    protected GameObject buildEffect;

    private GameObject buildInstanceEffect;

    public BuildingObjectController BuildingObjectController;
    private bool canSelect = true;
    private List<BaseObjectAction> objectActions = new List<BaseObjectAction>();

    /// <summary>
    /// Created lazily at the site's position on first access and reused afterwards; OnDestroy
    /// destroys that instance.
    /// </summary>
    private GameObject BuildInstanceEffect
    {
        get
        {
            if(buildInstanceEffect == null)
            {
                buildInstanceEffect = GameObject.Instantiate(buildEffect, transform.position, Quaternion.identity);
            }

            return buildInstanceEffect;
        }
    }

    public event Action<string> OnBuilt = delegate { };

    public List<BaseObjectAction> ObjectActions => objectActions;

    public bool CanSelect
    {
        get => canSelect;
        set => canSelect = value;
    }

    /// <summary>
    /// Keeps the passed list itself rather than a copy, so the cancel action appended at the end
    /// also appears in the caller's list.
    /// </summary>
    public void SetActions(List<BaseObjectAction> objectActions)
    {
        this.objectActions = objectActions;
        foreach(var action in objectActions)
        {
            if(action is BuildObjectAction)
            {
                (action as BuildObjectAction).TargetObject = this;
            }
        }

        ObjectActions.Add(new CancelRebuildAction());
    }

    /// <summary>
    /// The green and red highlights never show together: PathBlocked picks red, otherwise green,
    /// and passing false hides both.
    /// </summary>
    public void SetHighlight(bool value)
    {
        if(selectSprite != null)
        {
            selectSprite.gameObject.SetActive(!PathBlocked && value);
        }
        if(redSelectSprite != null)
        {
            redSelectSprite.gameObject.SetActive(PathBlocked && value);
        }
    }

    protected override IEnumerator Use(bool mainInGroup, BaseCharacter character, BaseObjectAction action)
    {
        ObjectTaskProgress taskProgress = GetTaskProgress(action);

        TrySetActiveBuildEffect(action, true);
        AddWaitingCharacters(action);

        // Every participant, main or helper, blocks here until the number of waiting characters
        // reaches what the action's resources require.
        while (CountWaitingCharacters(action) < LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(action.NeedResources))
        {
            yield return null;
        }

        float durationWork = LocalSingletonBehaviour<GameManager>.I.GetFinishActionDurationWork(action.Duration);
        float timer = durationWork;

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

        // The work bar appears only for jobs longer than one second after the duration modifier.
        if(durationWork > 1)
        {
            WorkBar.gameObject.SetActive(true);
        }

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);

        // While the task is paused the timer holds still, but the bar keeps being redrawn with the
        // frozen value.
        while (timer >= 0)
        {
            if (!taskProgress.Paused)
            {
                timer -= DeltaTimeWork;
                taskProgress.Time = durationWork - timer;
            }

            if (durationWork > 1)
            {
                WorkBar.UpdateBar(null, taskProgress.Icon, durationWork - timer, durationWork);
            }

            yield return null;
        }

        TrySetActiveBuildEffect(null, false);
        var position = transform.position;

        if(durationWork > 1)
        {
            WorkBar.gameObject.SetActive(false);
        }

        OnBuilt(action.Key);

        LocalSingletonBehaviour<LevelTaskPingController>.I.DisablePin(this);
        SetWaitingCharacters(action, 0);
        ClearSendedCharacters(action);

        PlayOnEndUse(position);
        RemoveTaskProgress(action);

        LocalSingletonBehaviour<GameGUIManager>.I.DoObjectProgress(this);
    }

    /// <summary>
    /// Showing the effect hides the building sprites, and the reverse. A true value turns the
    /// effect on only for build, upgrade or repair actions and does nothing for any other action,
    /// while false always turns the effect off and restores the sprites.
    /// </summary>
    protected void TrySetActiveBuildEffect(BaseObjectAction action, bool value)
    {
        if((value == true && action is BuildObjectAction) ||
            (action is UpgradeBuildingAction || action is RepairBuildingAction))
        {
            BuildInstanceEffect.SetActive(value);

            foreach(var spriteRenderer in objectSpriteRenderers)
            {
                spriteRenderer.enabled = !value;
            }
        }
        else if(value == false)
        {
            BuildInstanceEffect.SetActive(value);

            foreach (var spriteRenderer in objectSpriteRenderers)
            {
                spriteRenderer.enabled = !value;
            }
        }
    }

    protected override void OnDestroy()
    {
        Destroy(buildInstanceEffect);
        base.OnDestroy();
    }
}
