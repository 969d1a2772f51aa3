/*
 * Sends the workers. An order, the object and the action the player chose, takes its resources at
 * once and waits in OrderObjects until the town hall has enough free workers; then its workers walk
 * to the object and the order moves to Flags until the last of them leaves the object. An action
 * that needs no workers runs on the object straight away. Paths are found with A* over the graph's
 * edges; a node that is not free (an obstacle stands on it) can only end a path, unless the path may
 * go through obstacles. An object that cannot be reached is reported instead of ordered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OverseerController : LocalSingletonBehaviour<OverseerController>
{
    [SerializeField] private GameObject pathMarkerPrefab;
    [SerializeField] private PanelPathBlocked panelPathBlocked;

    public List<Flag> Flags = new List<Flag>();
    public List<Flag> OrderObjects = new List<Flag>();

    public event Action<BaseInObject> OnObjectAddedInOrder = a => { };
    public event Action<BaseInObject> OnArriveHomeEvent = a => { };

    private readonly Dictionary<Flag, int> workersInFlag = new Dictionary<Flag, int>();

    private BaseInObject Home => LocalSingletonBehaviour<GameManager>.I.TownHallObjectBuildingController.BaseBuildingObject;

    public void InteractWithObject(BaseInObject @object, BaseObjectAction action)
    {
        if (!@object.CanBeUsed() || !LocalSingletonBehaviour<GameResourceManager>.I.RequiredResourcesExistMaxCharacters(action.NeedResources))
        {
            return;
        }
        if (!PathExist(Home.Node, @object.Node))
        {
            OnPathBlocked(Home, @object.Node, @object);
            return;
        }
        LocalSingletonBehaviour<GameManager>.I.TakeResources(action.NeedResources, @object);
        OrderObjects.Add(new Flag(@object, action));
        OnObjectAddedInOrder(@object);
        SendOrders();
    }

    private void Update()
    {
        SendOrders();
    }

    /// <summary>
    /// Sends the waiting orders in turn while the town hall has the workers the next one needs.
    /// </summary>
    private void SendOrders()
    {
        while (OrderObjects.Count > 0)
        {
            var order = OrderObjects[0];
            int count = LocalSingletonBehaviour<GameResourceManager>.I.RequiredCharactersCount(order.Action.NeedResources);
            var home = Home as IOverseer;
            if (count > home.CountCharacters<Worker>())
            {
                return;
            }
            OrderObjects.RemoveAt(0);
            if (count == 0)
            {
                StartCoroutine(order.Object.UseObject(true, null, order.Action));
                continue;
            }
            Flags.Add(order);
            workersInFlag[order] = count;
            var free = home.GetFreeCharacters<Worker>(count, order.Object.Node, order.Action.NeedResources);
            free.MoveNext();
            var characters = (List<BaseCharacter>)free.Current;
            for (int i = 0; i < characters.Count; i++)
            {
                var start = characters[i].CanMoveFromLastNode() ? characters[i].LastPassedNode : Home.Node;
                characters[i].MoveToObject(i == 0, order.Object, order.Action, GetPathForCharacter(start, order.Object.Node));
            }
        }
    }

    public bool ObjectInOrder(BaseInObject @object)
    {
        return Flags.Concat(OrderObjects).Any(x => x.Object == @object);
    }

    /// <summary>
    /// A character leaves the object; the order ends with the last of its workers.
    /// </summary>
    public void RemoveMeFromOrder(BaseInObject @object)
    {
        var flag = Flags.FirstOrDefault(x => x.Object == @object);
        if (flag == null)
        {
            return;
        }
        if (--workersInFlag[flag] <= 0)
        {
            Flags.Remove(flag);
            workersInFlag.Remove(flag);
        }
    }

    public void OnArriveHome(BaseInObject cachedObject)
    {
        OnArriveHomeEvent(cachedObject);
    }

    public bool PathExist(Node from, Node to)
    {
        return GetPathForCharacter(from, to) != null;
    }

    /// <summary>
    /// The shortest path from one node to another, both included, or null when there is none.
    /// </summary>
    public List<Node> GetPathForCharacter(Node from, Node to, bool throughObstacles = false)
    {
        var open = new List<AstarNode> { new AstarNode(from, null, 0f, Vector2.Distance(from.Position, to.Position)) };
        var closed = new HashSet<Node>();
        while (open.Count > 0)
        {
            var current = open.OrderBy(x => x.EstimateFullPathLength).First();
            if (current.Node == to)
            {
                var path = new List<Node>();
                for (var step = current; step != null; step = step.CameFrom)
                {
                    path.Insert(0, step.Node);
                }
                return path;
            }
            open.Remove(current);
            closed.Add(current.Node);
            foreach (var edge in current.Node.IncidentEdges)
            {
                var next = edge.OtherNode(current.Node);
                if (closed.Contains(next) || (!next.IsFree && next != to && !throughObstacles))
                {
                    continue;
                }
                float length = current.PathLengthFromStart + Vector2.Distance(current.Node.Position, next.Position);
                var known = open.FirstOrDefault(x => x.Node == next);
                if (known == null)
                {
                    open.Add(new AstarNode(next, current, length, Vector2.Distance(next.Position, to.Position)));
                }
                else if (length < known.PathLengthFromStart)
                {
                    known.PathLengthFromStart = length;
                    known.CameFrom = current;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Marks the way the workers would take up to the blocked object, makes the object pulse and shows
    /// the notice; the marks shrink away.
    /// </summary>
    public void OnPathBlocked(BaseInObject from, Node to, BaseInObject target)
    {
        var markers = (GetPathForCharacter(from.Node, to, true) ?? new List<Node>())
            .Select(x => Instantiate(pathMarkerPrefab, x.Position, Quaternion.identity)).ToList();
        var noPath = GetComponent<NoPathController>();
        StartCoroutine(noPath.NoPathWorker(markers, 1f, 1f));
        StartCoroutine(noPath.DestroyPath(markers, 2f));
        StartCoroutine(StopPulsate(2f));
        target.StartNoPathPulsate();
        panelPathBlocked.Open();
    }

    private IEnumerator StopPulsate(float delay)
    {
        yield return new WaitForSeconds(delay);
        LocalSingletonBehaviour<GameManager>.I.StopNoPathPulsationAll();
    }
}
