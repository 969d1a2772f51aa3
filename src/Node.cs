/*
 * A point of the path graph: its position, the edges that touch it, and whether characters may pass
 * through it. An obstacle standing on a node makes it not free until the obstacle is cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class Node
{
    public Vector2 Position;
    public List<Edge> IncidentEdges = new List<Edge>();
    public bool IsFree = true;

    public Node(Vector2 position)
    {
        Position = position;
    }

    /// <summary>
    /// Joins two nodes with one edge that both of them list; a pair that is joined already stays as it is.
    /// </summary>
    public static void Connect(Node from, Node to, Graph graph)
    {
        if (from == to || from.IncidentEdges.Exists(x => x.IsIncident(to)))
            return;

        var edge = new Edge(from, to);
        from.IncidentEdges.Add(edge);
        to.IncidentEdges.Add(edge);
    }

    public static void Disconnect(Edge edge)
    {
        edge.From.IncidentEdges.Remove(edge);
        edge.To.IncidentEdges.Remove(edge);
    }
}
