/*
 * Worker-free cancel action, shown only while its Rebuild flag kept in Metadata is true.
 */
using UnityEngine;

public class CancelRebuildAction : BaseObjectAction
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
        return Rebuild;
    }

    public override string IconName
    {
        get
        {
            return "icon_cancel";
        }
    }

    public bool Rebuild
    {
        get
        {
            // This defaults to false when unset. A stored value that is not a bool makes the
            // unboxing cast throw.
            if (Metadata.ContainsKey("Rebuild"))
                return (bool)Metadata["Rebuild"];

            return false;
        }
        set
        {
            if (Metadata.ContainsKey("Rebuild"))
                Metadata["Rebuild"] = value;
            else
                Metadata.Add("Rebuild", value);
        }
    }
}
