/*
 * Bridge obstacle break whose Key carries ObstacleObject.Upgrade as two digits, so ObstacleObject
 * must be set first: Upgrade 2 gives "act_break_obst_bridge02". Its fixed icon replaces the
 * resource-based one.
 */
using UnityEngine;

public class BreakObstacleBridgeAction : BreakObstacleAction
{
    public override string Key
    {
        get
        {
            return string.Format("{0}{1:00}", "act_break_obst_bridge", ObstacleObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "obst_bridge";
        }        
    }

    public override string IconName
    {
        get
        {
            return "icon_build";
        }
    }

    public override Worker.ActionStages WorkerActionStage
    {
        get
        {
            return Worker.ActionStages.Build;
        }
    }
}
