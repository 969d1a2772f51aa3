/*
 * Tracks the elapsed and total time of one action on an object. The icon comes from the action's
 * IconName, and the Use coroutines read Paused to hold their timer.
 */
using UnityEngine;

public class ObjectTaskProgress : IObjectProgress
{
    private float time;
    private float maxTime;
    public bool Paused;
    public BaseObjectAction Action;

    public Sprite Icon => 
        GlobalSingletonBehaviour<ResourceManager>.I.GetActionIconSprite(Action.IconName);

    public float Time { get => time; set => time = value; }
    public float MaxTime => maxTime;

    public ObjectTaskProgress(BaseObjectAction action, float time, float maxTime)
    {
        Action = action;
        this.time = time;
        this.maxTime = maxTime;
    }
}
