/*
 * Shared parent of the break actions, giving a destroy icon and the Build worker stage unless a
 * subclass overrides them.
 */
using UnityEngine;

public class BreakObjectAction : BaseObjectAction
{
    public override string IconName
    {
        get
        {
            return "icon_destroy";
        }
    }
    public override Worker.ActionStages WorkerActionStage
    {
        get
        {
            return Worker.ActionStages.Build;
        }
    }
}
