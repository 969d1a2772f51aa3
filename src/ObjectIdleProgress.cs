/*
 * Tracks the elapsed and total time of an idle production cycle. Its icon is looked up by "work_"
 * plus the resource name, so Water gives work_Water.
 */
using UnityEngine;

public class ObjectIdleProgress : IObjectProgress
{
    private float time;
    private float maxTime;
    public Resource.Types ResourceType;

    public Sprite Icon => 
        GlobalSingletonBehaviour<ResourceManager>.I.GetActionIconSprite($"work_{ResourceType}");

    public float Time { get => time; set => time = value;}
    public float MaxTime => maxTime;

    public ObjectIdleProgress(Resource.Types resourceType, float time, float maxTime)
    {
        ResourceType = resourceType;
        this.time = time;
        this.maxTime = maxTime;
    }
}
