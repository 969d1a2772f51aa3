/*
 * A level task: the key of what is counted (act_build_bakery02, act_produce_fish, act_save_up_gold,
 * act_break_obst_stone01, …), how many it takes, how many are there, and whether it is done. A done
 * task stays done.
 */
namespace LevelTasks
{
    public class Task
    {
        public string Key;
        public int Count;
        public int Current;
        public bool Done;
    }
}
