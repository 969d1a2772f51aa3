/*
 * Dry bush obstacle break with the Cut stage; Key appends ObstacleObject.Upgrade in two digits, so
 * Upgrade 3 gives "act_break_obst_dry_bush03".
 */
using UnityEngine;

public class BreakObstacleDryBushAction : BreakObstacleAction
{
    public override string Key
    {
        get
        {
            return string.Format("{0}{1:00}", "act_break_obst_dry_bush", ObstacleObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "obst_dry_bush";
        }
    }

    public override Worker.ActionStages WorkerActionStage
    {
        get
        {
            return Worker.ActionStages.Cut;
        }
    }
}
