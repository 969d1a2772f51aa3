/*
 * Pins over the objects the level's tasks point at: an object with an action whose key is a task's
 * key, or whose action gives what a produce task counts, gets a pin; a hidden building place does
 * not. The pins are made when the start window closes and shown once PingEnable is set; an
 * object's pin goes when workers are sent to it or it is used.
 */
using System.Collections.Generic;
using System.Linq;
using Map;
using UnityEngine;

public class LevelTaskPingController : LocalSingletonBehaviour<LevelTaskPingController>
{
    [SerializeField] private GameObject pinPrefab;
    [SerializeField] private Vector3 pinOffset = new Vector3(0f, 80f, 0f);

    private readonly Dictionary<BaseInObject, GameObject> pins = new Dictionary<BaseInObject, GameObject>();
    private bool pingEnable;

    public bool PingEnable
    {
        get => pingEnable;
        set
        {
            pingEnable = value;
            foreach (var pin in pins.Values)
            {
                pin.SetActive(value);
            }
        }
    }

    public void StartPing()
    {
        var keys = LocalSingletonBehaviour<LevelTaskController>.I.TargetTasks.Where(x => !x.Done).Select(x => x.Key).ToList();
        foreach (var @object in LocalSingletonBehaviour<GameManager>.I.GetObjects<BaseInObject>())
        {
            if (@object is ISelectableObject selectable && @object.gameObject.activeSelf && !pins.ContainsKey(@object)
                && selectable.ObjectActions.Any(x => keys.Contains(x.Key) || x.GiveResources.Any(r => keys.Contains($"act_produce_{ResourceManager.ResourceTypeToString(r.Type)}"))))
            {
                var pin = Instantiate(pinPrefab, @object.transform.position + pinOffset, Quaternion.identity);
                pin.SetActive(pingEnable);
                pins[@object] = pin;
            }
        }
    }

    public void DisablePin(BaseInObject @object)
    {
        if (@object != null && pins.TryGetValue(@object, out var pin))
        {
            Destroy(pin);
            pins.Remove(@object);
        }
    }
}
