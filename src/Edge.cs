/*
 * Stores an undirected link between two graph nodes and answers which node lies at the other end.
 */
using UnityEngine;

public class Edge
{
    public Node From;
    public Node To;

    public Edge(Node from, Node to)
    {
        From = from;
        To = to;
    }

    public bool IsIncident(Node node)
    {
        return node == From || node == To;
    }

    public Node OtherNode(Node node)
    {
        // Returns null when the given node is at neither end.
        if (this.From == node)
            return this.To;
        else if (this.To == node)
            return this.From;
        else return null;
    }

    public override string ToString()
    {
        return $"({From.Position} - {To.Position})";
    }
}
