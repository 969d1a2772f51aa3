/*
 * Base for actions that place a building on a BuildingPlace. It offers itself only where the place
 * is empty or holds another kind of building, and it prices construction from config reduced by
 * the global building-cost bonus.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildObjectAction : BaseObjectAction
{
    private List<Resource> originalResource = null;
	public override Worker.ActionStages WorkerActionStage
	{
		get
		{
			return Worker.ActionStages.Build;
		}
	}
    public override bool Visible()
    {
        // Targets that are not a BuildingPlace, including a null TargetObject, hide the action.
        var place = TargetObject as BuildingPlace;
        if (place == null)
            return false;
        var oldBuilding = place.BuildingObjectController.BaseBuildingObject;
        if (oldBuilding == null)
            return true;
        // A matching ObjectName means the same building already stands here.
        return oldBuilding.ObjectName != this.ObjectName;
    }

    public BaseInObject TargetObject
    {
        get
        {
            if (Metadata.ContainsKey("TargetObject"))
                return Metadata["TargetObject"] as BaseInObject;

            return null;
        }
        set
        {
            if (Metadata.ContainsKey("TargetObject"))
                Metadata["TargetObject"] = value;
            else
                Metadata.Add("TargetObject", value);
        }
    }

    public virtual int MaxLevel
    {
        get
        {
            if (Metadata.ContainsKey("MaxLevel"))
                return (int)Metadata["MaxLevel"];
            else
                return 1;
        }
        set
        {
            if (Metadata.ContainsKey("MaxLevel"))
                Metadata["MaxLevel"] = value;
            else
                Metadata.Add("MaxLevel", value);
        }
    }
    public override List<Resource> NeedResources
    {
        get
        {
            // The config list is cached on first read, so a later change of Key is not looked up
            // again.
            if (originalResource == null)
                originalResource = ConfigManager.Instance.GetPlayerAction(Key).NeedResources;

            var resources = ObjectCopier.Clone(originalResource);
            foreach (var res in resources)
            {
                // The bonus is a percent: Count 10 with bonus 20 gives 8. With bonus 90, a Count
                // of 3 rounds to 0, and the clamp below lifts it to the minimum of 1.
                var count = Mathf.RoundToInt(res.Count * (1f - GlobalSingletonBehaviour<GameBonusesManager>.I.GetBuildingCostBonusValue() / 100f));
                count = Mathf.Clamp(count, 1, count);
                res.Count = count;
            }

            return resources;
        }
    }
}
