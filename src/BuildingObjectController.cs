/*
 * Ties a building slot to whichever BuildingObject prefab currently represents it, showing the
 * empty BuildingPlace at level 0 and a spawned building otherwise. Setting UpgradeValue drives
 * everything: a changed level or object key destroys the current building and spawns the prefab
 * named by key plus two-digit level, copying position, rotation, node and flip. The controller
 * subscribes to OnBuilt on both place and building, and to upgrade and pre-destroy events on each
 * spawned building. It re-raises these to its own listeners and to the GameManager. InitObject
 * covers buildings that already exist at start, adopting them without a respawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuildingObjectController : MonoBehaviour
{
    public object CustomData;

    public string DropPointID;

    public string ObjectKey;
    public bool Flip;
    /// <summary>
    /// Together with lastObjectKey, compared in the UpgradeValue setter to choose between
    /// respawning and reactivating the existing object.
    /// </summary>
    private int lastUpgradeValue;
    private string lastObjectKey;
    private int upgradeValue;
    private BuildingPlace buildingPlace;
    private BuildingObject buildingObject;

    /// <summary>
    /// Handed unchanged to every spawned building's SetActions.
    /// </summary>
    private List<BaseObjectAction> buildingActionsTemplate;

    public BuildingPlace BuildingPlace
    {
        get { return buildingPlace; }
        // The handler is moved from the old place to the new one, so only the current place can
        // trigger a build.
        set
        {
            if (buildingPlace != null)
            {
                buildingPlace.OnBuilt -= Building_OnBuilt;
            }

            if (value != null)
            {
                value.OnBuilt += Building_OnBuilt;
            }

            buildingPlace = value;

            // Any non-zero level hides the place.
            if (upgradeValue > 0 || upgradeValue < 0)
            {
                if (buildingPlace != null)
                {
                    buildingPlace.gameObject.SetActive(false);
                }
            }
        }
    }

    public BuildingObject BaseBuildingObject
    {
        get { return buildingObject; }
        set
        {
            if (buildingObject != null)
            {
                buildingObject.OnBuilt -= Building_OnBuilt;
            }

            if (value != null)
            {
                value.OnBuilt += Building_OnBuilt;
            }

            buildingObject = value;
        }
    }

    public int UpgradeValue
    {
        get { return upgradeValue; }
        // For example, with lastUpgradeValue 1 and ObjectKey unchanged, setting 2 spawns a new
        // object. Setting 1 again only reactivates the existing object.
        set
        {
            upgradeValue = value;

            if (value == 0)
            {
                // Level 0 dereferences both BuildingPlace and BaseBuildingObject, so both must be
                // assigned first.
                BuildingPlace.gameObject.SetActive(true);
                BaseBuildingObject.gameObject.SetActive(false);
            }
            else
            {
                BuildingPlace.gameObject.SetActive(false);
                if (lastUpgradeValue != value || lastObjectKey != ObjectKey)
                {
                    SpawnObject();
                }
                else
                {
                    BaseBuildingObject.gameObject.SetActive(true);
                }
            }

            lastUpgradeValue = value;
        }
    }

    public virtual event Action<BuildingObject> OnSuccessBuild = a => { };
    public virtual event Action<BuildingObject, int> OnSuccessUpgrade = (a, b) => { };
    public virtual event Action<BuildingObject> PreSuccessDestroy = (a) => { };

    public void SetActions(List<BaseObjectAction> buildingActionsTemplate)
    {
        this.buildingActionsTemplate = buildingActionsTemplate;
    }

    /// <summary>
    /// Adopts a building present at start. It does nothing when the building has no
    /// UpgradeBuildingAction. The level is written to the field directly, bypassing the setter, so
    /// no respawn happens.
    /// </summary>
    public void InitObject(BuildingObject baseBuildObject)
    {
        if (baseBuildObject.UpgradeBuildingAction != null)
        {
            ObjectKey = baseBuildObject.UpgradeBuildingAction.Key.GetObjectKeyFromActionKey();

            upgradeValue = baseBuildObject.Upgrade;
            BaseBuildingObject = baseBuildObject;
            BaseBuildingObject.OnSuccessUpgrade += BaseBuildObject_OnSuccessUpgrade;
            BaseBuildingObject.PreSuccessDestroy += BaseBuildObject_PreSuccessDestroy;

            BaseBuildingObject.transform.localScale = new Vector3(Flip ? -1 : 1, 1, 1);
            BaseBuildingObject.BuildingObjectController = this;
            // An empty character list is passed as the build metadata.
            BaseBuildingObject.AfterBuildProcess(new List<BaseCharacter>());
            BaseBuildingObject.CorrectFlipState(Flip);

            if (BaseBuildingObject != null)
            {
                BaseBuildingObject.OnBuildedAtStart();
            }

            if (BuildingPlace != null)
            {
                BuildingPlace.Node = BaseBuildingObject.Node;
                BuildingPlace.gameObject.SetActive(false);
            }

            lastObjectKey = ObjectKey;
        }
    }

    private void SpawnObject()
    {
        // These defaults are overwritten below; the values come from the current building when one
        // exists, otherwise from the empty place.
        Vector3 spawnPosition = Vector2.zero;
        Quaternion rotation = Quaternion.identity;
        Node node = new Node(Vector2.zero);
        bool flip = false;

        spawnPosition = BaseBuildingObject != null
            ? BaseBuildingObject.transform.position
            : BuildingPlace.transform.position;
        rotation = BaseBuildingObject != null ? BaseBuildingObject.transform.rotation : BuildingPlace.transform.rotation;
        node = BaseBuildingObject != null ? BaseBuildingObject.Node : BuildingPlace.Node;
        flip = BaseBuildingObject != null ? BaseBuildingObject.LayerObject.Flip : BuildingPlace.LayerObject.Flip;
        object customData = null;

        // The old building is unregistered from the GameManager before it is destroyed; the
        // replacement is registered only after its full setup at the end.
        if (BaseBuildingObject != null && BaseBuildingObject.gameObject != null)
        {
            var oldObject = BaseBuildingObject.gameObject;
            LocalSingletonBehaviour<GameManager>.I.RemoveObject(BaseBuildingObject);
            DestroyImmediate(oldObject);
        }

        // The level is zero-padded to two digits: key "Mill" at level 2 yields "Mill02".
        string targetKey = $"{ObjectKey}{UpgradeValue:00}";
        BaseBuildingObject =
            LocalSingletonBehaviour<GameManager>.I.SpawnObject(targetKey,
                spawnPosition, rotation, node, flip).GetComponent<BuildingObject>();
        BaseBuildingObject.OnSuccessUpgrade += BaseBuildObject_OnSuccessUpgrade;
        BaseBuildingObject.PreSuccessDestroy += BaseBuildObject_PreSuccessDestroy;

        BaseBuildingObject.transform.localScale = new Vector3(Flip ? -1 : 1, 1, 1);
        BaseBuildingObject.BuildingObjectController = this;
        BaseBuildingObject.SetActions(buildingActionsTemplate);
        // Spawned buildings always receive null metadata.
        BaseBuildingObject.AfterBuildProcess(customData);
        BaseBuildingObject.CorrectFlipState(Flip);
        LocalSingletonBehaviour<GameManager>.I.AddObject(BaseBuildingObject);
    }

    private void Building_OnBuilt(string actionKey)
    {
        // The building's key is taken from the action key. UpgradeValue 1 then spawns the level-01
        // prefab, because lastUpgradeValue differs or the key changed.
        ObjectKey = actionKey.GetObjectKeyFromActionKey();
        UpgradeValue = 1;
        lastObjectKey = ObjectKey;
        if (BaseBuildingObject != null)
        {
            BaseBuildingObject.OnBuildedAtGame();
        }

        OnSuccessBuild(BaseBuildingObject);
        LocalSingletonBehaviour<GameManager>.I.HandleSuccessBuildBuilding(this);
    }

    private void BaseBuildObject_OnSuccessUpgrade(BuildingObject building, int upgrade)
    {
        // Unsubscribes from the object about to be replaced; SpawnObject subscribes the new one.
        BaseBuildingObject.OnSuccessUpgrade -= BaseBuildObject_OnSuccessUpgrade;
        UpgradeValue = upgrade;
        if (BaseBuildingObject != null)
        {
            BaseBuildingObject.OnUpgradeAtGame();
        }

        OnSuccessUpgrade(BaseBuildingObject, upgrade);
        LocalSingletonBehaviour<GameManager>.I.HandleSuccessUpgradeBuilding(this);
    }

    private void BaseBuildObject_PreSuccessDestroy(BuildingObject building)
    {
        // Listeners are notified first. Level 0 then shows the place and hides the building before
        // it is destroyed.
        PreSuccessDestroy(building);
        UpgradeValue = 0;
        Destroy(BaseBuildingObject.gameObject);
        LocalSingletonBehaviour<GameManager>.I.HandleSuccessDestroyBuilding(this);
    }
}
