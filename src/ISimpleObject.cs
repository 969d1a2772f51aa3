/*
 * An object with a single action, which a click hands straight to the overseer.
 */
public interface ISimpleObject
{
    BaseObjectAction Action { get; }
}
