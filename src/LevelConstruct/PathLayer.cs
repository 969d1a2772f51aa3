/*
 * The level's path graph: points by ID and the joints between them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LevelConstruct
{
    public class PathLayer : Layer
    {
        public PathGraph PathGraph;
    }

    public class PathGraph
    {
        public List<PathPoint> Points;
        public List<PathJoint> Joints;
    }

    public class PathPoint
    {
        public string ID;
        public Vector2 Position;
    }

    public class PathJoint
    {
        public string Point1ID;
        public string Point2ID;
    }
}
