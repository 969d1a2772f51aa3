/*
 * A level as the level editor stores it: its time and star times, its start stock and workers, its
 * tasks, the thief and bird schedules, and its layers (objects first, then paths).
 */
using System.Collections.Generic;
using LevelTasks;

namespace LevelConstruct
{
    public class Level
    {
        public float TotalTime;
        public float Time1;
        public float Time2;
        public float Time3;
        public int StartCoin;
        public int StartWorker;
        public int StartCapacity;
        public int[] StartDynamicResourceTypes;
        public int[] StartDynamicResourceValue;
        public List<Task> Tasks = new List<Task>();
        public ThiefSpawn[] ThiefSpawns = new ThiefSpawn[0];
        public BirdSpawn[] BirdSpawns = new BirdSpawn[0];
        public LayerContainer LayerContainer;
    }

    public class LayerContainer
    {
        public List<Layer> Layers;
    }

    public abstract class Layer
    {
    }

    /// <summary>
    /// Count thieves set out when the level's clock reaches Seconds.
    /// </summary>
    public class ThiefSpawn
    {
        public int Seconds;
        public int Count;
    }

    /// <summary>
    /// A bird flies by when the level's clock reaches Seconds; a dropping bird gives a feather when clicked.
    /// </summary>
    public class BirdSpawn
    {
        public int Seconds;
        public bool Drop;
    }
}
