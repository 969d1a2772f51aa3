/*
 * Holds one search node for A*. It keeps the graph node, the node it was reached from, the cost so
 * far and the heuristic estimate.
 */
using UnityEngine;

public class AstarNode
{
    public Node Node;

    public float PathLengthFromStart { get; set; }
    public AstarNode CameFrom { get; set; }
    public float HeuristicEstimatePathLength { get; set; }
    public float EstimateFullPathLength
    {
        get
        {
            // The total estimate is the known cost plus the heuristic. For example, a cost so far
            // of 3 and a heuristic of 4 give 7.
            return this.PathLengthFromStart + this.HeuristicEstimatePathLength;
        }
    }

    public AstarNode(Node node, AstarNode cameFrom, float pathLengthFromStart, float heuristicEstimatePathLength)
    {
        Node = node;
        CameFrom = cameFrom;
        PathLengthFromStart = pathLengthFromStart;
        HeuristicEstimatePathLength = heuristicEstimatePathLength;
    }
}
