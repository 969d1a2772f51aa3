/*
 * Base for the player actions on map objects. It supplies defaults and derives worker count,
 * duration and resource lists from the config entry that Key selects. Derived actions override
 * Key, ObjectName, IconName and the flags, and keep their per-instance targets in the shared
 * Metadata dictionary. When NeedWorkers is false, the cost properties return 0 or a new empty list
 * before any config lookup, so such an action needs no config entry for Key.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseObjectAction
{
    public ISelectableObject SelectableObject;

    public virtual bool NeedWorkers
    {
        get
        {
            return true;
        }
    }
    public virtual bool WorkersVisible
    {
        get
        {
            return true;
        }
    }
    public virtual int CountNeedWorkers
    {
        get
        {
            if (NeedWorkers == false)
                return 0;

            // This reads NeedResources from the config entry, not from the overridable
            // NeedResources property. So subclasses that change that property do not change this
            // worker count.
            return LocalSingletonBehaviour<GameResourceManager>.I.GetCountResource(Resource.Types.Worker, ConfigManager.Instance.GetPlayerAction(Key).NeedResources);
        }
    }
    public virtual bool HandleActionNoWorkers
    {
        get
        {
            return false;
        }
    }
    public virtual string IconName
    {
        get
        {
            return string.Empty;
        }
    }
    public virtual string Key
    {
        get
        {
            return string.Empty;
        }
    }
    public string TitleKey
    {
        get
        {
            // Replace swaps every occurrence of the prefix. Key "act_build_mill01" gives
            // "title_build_mill01", and a Key without "act_" comes back unchanged.
            return Key.Replace("act_", "title_");
        }
    }
    public string TaskKey
    {
        get
        {
            return Key.Replace("act_", "task_");
        }
    }
    public virtual string ObjectName
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual bool Available
    {
        get
        {
            return true;
        }
    }
    public virtual float Duration
    {
        get
        {
            if (NeedWorkers == false)
                return 0;

            return ConfigManager.Instance.GetDurationAction(Key);
        }
    }
    public virtual List<Resource> GiveResources
    {
        get
        {
            if (NeedWorkers == false)
                return new List<Resource>();

            return ConfigManager.Instance.GetPlayerAction(Key).GiveResources;
        }
    }
    public virtual List<Resource> NeedResources
    {
        get
        {
            if (NeedWorkers == false)
                return new List<Resource>();

            return ConfigManager.Instance.GetPlayerAction(Key).NeedResources;
        }
    }
    public Dictionary<string, object> Metadata = new Dictionary<string, object>();
    public virtual Worker.ActionStages WorkerActionStage
    {
        get
        {
            return Worker.ActionStages.Mine;
        }
    }
    public virtual bool Visible()
    {
        return true;
    }
}
