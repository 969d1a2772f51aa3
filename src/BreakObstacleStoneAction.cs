/*
 * Stone obstacle break with the Mine stage; Key appends ObstacleObject.Upgrade in two digits, so
 * Upgrade 4 gives "act_break_obst_stone04".
 */
using UnityEngine;

public class BreakObstacleStoneAction : BreakObstacleAction
{
    public override string Key
    {
        get
        {
            return string.Format("{0}{1:00}", "act_break_obst_stone", ObstacleObject.Upgrade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "obst_stone";
        }
    }

    public override Worker.ActionStages WorkerActionStage
    {
        get
        {
            return Worker.ActionStages.Mine;
        }
    }
}
