/*
 * Worker-free cancel action that is always visible, so it costs nothing and has zero duration.
 */
using UnityEngine;

public class CancelFullStorageAction : BaseObjectAction
{
    public override bool NeedWorkers
    {
        get
        {
            return false;
        }
    }

    public override bool Visible()
    {
        return true;
    }

    public override string IconName
    {
        get
        {
            return "icon_cancel";
        }
    }
}
