/*
 * Marks the open-equipment panel as shown in UserData whenever this object is enabled.
 */
using UnityEngine;

public class PanelOpenEquipment : MonoBehaviour
{
    private void OnEnable()
    {
        GlobalSingletonBehaviour<UserData>.I.OpenEquipmentPanelShown = true;
    }
}
