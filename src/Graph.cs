/*
 * Stores the pathfinding graph as nodes keyed by position. It supports adding single nodes, adding
 * connected node pairs, and removing a node together with its edges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Graph
{
    public Dictionary<Vector2, Node> Nodes = new Dictionary<Vector2, Node>();

    public Graph()
    {

    }

    public Graph(Dictionary<Vector2, Node> nodes)
    {
        Nodes = nodes;
    }

    public void AddNode(Node node)
    {
        // A second node at an existing position is refused with a NullReferenceException.
        if (Nodes.ContainsKey(node.Position))
            throw new NullReferenceException("node with such position already exist");

        Nodes.Add(node.Position, node);
    }

    /// <summary>
    /// Adds whichever endpoints are missing, keeps existing entries at those positions, then
    /// connects the pair through Node.Connect.
    /// </summary>
    public void AddNode(Node from, Node to)
    {
        if (!Nodes.ContainsKey(from.Position))
            Nodes.Add(from.Position, from);

        if (!Nodes.ContainsKey(to.Position))
            Nodes.Add(to.Position, to);

        Node.Connect(from, to, this);
    }

    public void RemoveNode(Node node)
    {
        // Keeps only edges that actually touch the node and snapshots them with ToList before any
        // of them is disconnected.
        var nodeEdges = node.IncidentEdges.Where(x => x.To == node || x.From == node).ToList();

        for (int e = 0; e < nodeEdges.Count; e++)
        {
            Node.Disconnect(nodeEdges[e]);
        }

        // Entries are matched by node reference rather than by key. The ToList is needed because a
        // Dictionary cannot be changed while it is being enumerated.
        foreach (var kvp in Nodes.Where(x => x.Value == node).ToList())
        {
            Nodes.Remove(kvp.Key);
        }
    }
}
