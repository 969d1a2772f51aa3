/*
 * Dry tree obstacle break with the Cut stage; "{1:00}" only pads to at least two digits, so
 * Upgrade 12 gives "act_break_obst_dry_tree12".
 */
using UnityEngine;

public class BreakObstacleDryTreeAction : BreakObstacleAction
{
    public override string Key
    {
        get
        {
            return string.Format("{0}{1:00}", "act_break_obst_dry_tree", ObstacleObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "obst_dry_tree";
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
