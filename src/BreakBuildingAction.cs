/*
 * Break action for buildings that needs no workers: with NeedWorkers false, the inherited duration
 * is 0 and both resource lists are new empty lists.
 */
using UnityEngine;

public class BreakBuildingAction : BreakObjectAction
{
    public override bool NeedWorkers
    {
        get
        {
            return false;
        }
    }
    public override string Key
    {
        get
        {
            return "act_break_building";
        }
    }
    public override string IconName
    {
        get
        {
            return "icon_build";
        }
    }
}
