/*
 * Fires OnClickDown the moment the pointer goes down rather than on release, unless ignoreEvents
 * is set.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Pigeon
{
    public class Button : MonoBehaviour, IPointerDownHandler
    {
        public UnityEvent OnClickDown = new UnityEvent();
        public bool ignoreEvents;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!ignoreEvents)
            {
                OnClickDown.Invoke();
            }
        }
    }
}
