/*
 * Mixer actions: a fixed level-1 build, an upgrade keyed by the next level, and a work action
 * keyed by ActionUgprade instead of the building's Upgrade.
 */
using UnityEngine;

public class BuildMixerAction : BuildObjectAction
{
    public override string Key
    {
        get
        {
            return "act_build_mixer01";
        }
    }

    public override string ObjectName
    {
        get
        {
            return "mixer";
        }
    }
    public override string IconName
    {
        get
        {
            return "build_mixer";
        }
    }
}
public class UpgradeMixerAction : UpgradeBuildingAction
{
    public override string Key
    {
        get
        {
            // Upgrade 2 gives "act_build_mixer03", one level past the current one.
            return string.Format("{0}{1:00}", "act_build_mixer", BuildingObject.Upgrade + 1);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "mixer";
        }
    }
}
public class WorkMixerAction : WorkBuildingAction
{
    public override string Key
    {
        get
        {
            // ActionUgprade 1 gives "act_work_mixer01", padded to at least two digits.
            return string.Format("{0}{1:00}", "act_work_mixer", ActionUgprade);
        }
    }

    public override string ObjectName
    {
        get
        {
            return "mixer";
        }
    }

    public override string IconName
    {
        get
        {
            return "work_smoothies";
        }
    }
}
