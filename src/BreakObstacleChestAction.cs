/*
 * Chest obstacle break with the Dig stage; Key appends ObstacleObject.Upgrade in two digits, so
 * Upgrade 1 gives "act_break_obst_chest01".
 */
using UnityEngine;

public class BreakObstacleChestAction : BreakObstacleAction
{
    public override string Key
    {
        get
        {
            return string.Format("{0}{1:00}", "act_break_obst_chest", ObstacleObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "obst_chest";
        }
    }

    public override Worker.ActionStages WorkerActionStage
    {
        get
        {
            return Worker.ActionStages.Dig;
        }
    }
}
