/*
 * One row of the action table: the resources an action needs (workers included), the resources it
 * gives and how many seconds it takes.
 */
using System.Collections.Generic;

public class PlayerAction
{
    public List<Resource> NeedResources = new List<Resource>();
    public List<Resource> GiveResources = new List<Resource>();
    public float Duration;
}
