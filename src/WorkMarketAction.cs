/*
 * Market trade action whose cost and yield are whatever lists were stored in Metadata, bypassing
 * config and the NeedWorkers check. Only its Key and ObjectName come from the market building.
 * IconName depends on the give list, so the trade lists must be set before the action is
 * displayed.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorkMarketAction : WorkBuildingAction
{
    public List<Resource> ResourcesToNeedTrade
    {
        get
        {
            // An entry of another type reads as null through the as cast, the same as an unset
            // key.
            if (Metadata.ContainsKey("ResourcesToNeedTrade"))
                return Metadata["ResourcesToNeedTrade"] as List<Resource>;

            return null;
        }
        set
        {
            if (Metadata.ContainsKey("ResourcesToNeedTrade"))
                Metadata["ResourcesToNeedTrade"] = value;
            else
                Metadata.Add("ResourcesToNeedTrade", value);
        }
    }
    public List<Resource> ResourcesToGiveTrade
    {
        get
        {
            if (Metadata.ContainsKey("ResourcesToGiveTrade"))
                return Metadata["ResourcesToGiveTrade"] as List<Resource>;

            return null;
        }
        set
        {
            if (Metadata.ContainsKey("ResourcesToGiveTrade"))
                Metadata["ResourcesToGiveTrade"] = value;
            else
                Metadata.Add("ResourcesToGiveTrade", value);
        }
    }
    public override List<Resource> NeedResources
    {
        get
        {
            return ResourcesToNeedTrade;
        }
    }
    public override List<Resource> GiveResources
    {
        get
        {
            return ResourcesToGiveTrade;
        }
    }

    public override string IconName
    {
        get
        {
            // A null give list makes Count throw, while an empty one logs a warning and returns an
            // empty icon name.
            if (GiveResources.Count > 0)
                return string.Format("work_{0}", ResourceManager.ResourceTypeToString(GiveResources[0].Type));
            else
                Debug.LogWarning("No give item in market object");

            return string.Empty;
        }
    }

    public override string Key
    {
        get
        {
            // Upgrade 3 gives "act_work_market03".
            return string.Format("{0}{1:00}", "act_work_market", BuildingObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "market";
        }
    }
}
