/*
 * Raises OnClickVoid whenever the event system delivers a pointer click to this object. The empty
 * default handler lets the event fire with no subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Zalmero.MedievalVillageDefenders
{
    public class VoidHightlightChecker : MonoBehaviour, IPointerClickHandler
    {
        public event Action OnClickVoid = () => { };

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClickVoid.Invoke();
        }
    }
}
