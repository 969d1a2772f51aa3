/*
 * An object that works by itself over time: its idle progress, and whether the action panel shows it.
 */
public interface IIdleProductionObject
{
    ObjectIdleProgress IdleProgress { get; }
    bool ShowInPanelActions { get; }
}
