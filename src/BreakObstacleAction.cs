/*
 * Break action for an obstacle whose resource lists are supplied per instance from outside rather
 * than read from config. The obstacle itself is held in Metadata.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakObstacleAction : BreakObjectAction
{
    public ObstacleObject ObstacleObject
    {
        get
        {
            if (Metadata.ContainsKey("ObstacleObject"))
                return Metadata["ObstacleObject"] as ObstacleObject;

            return null;
        }
        set
        {
            if (Metadata.ContainsKey("ObstacleObject"))
                Metadata["ObstacleObject"] = value;
            else
                Metadata.Add("ObstacleObject", value);
        }
    }

    /// <summary>
    /// Both override fields stay null until their setter is called. The properties return them as
    /// they are, even when NeedWorkers is false.
    /// </summary>
    private List<Resource> overrideNeedResources;
    private List<Resource> overrideGiveResources;

    public override List<Resource> NeedResources
    {
        get
        {
            return overrideNeedResources;
        }
    }
    public override List<Resource> GiveResources
    {
        get
        {
            return overrideGiveResources;
        }
    }

    public override string IconName
    {
        get
        {
            // SetOverrideGiveResources must have been called first, because Count is read on the
            // field. The first give entry's type then picks a "work_" icon, and an empty list
            // gives the destroy icon.
            if (GiveResources.Count > 0)
                return string.Format("work_{0}", ResourceManager.ResourceTypeToString(GiveResources[0].Type));

            return "icon_destroy";
        }
    }

    public void SetOverrideNeedResources(List<Resource> needResources)
    {
        overrideNeedResources = needResources;
    }
    
    public void SetOverrideGiveResources(List<Resource> giveResources)
    {
        overrideGiveResources = giveResources;
    }
}
