/*
 * Forwards EventSystem drag deltas in screen pixels: the drag start and each drag step go to
 * OnDragUpdate, and the drag end goes to OnDragEnded.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fashionista.GUI
{
    public class WorldDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public System.Action<Vector2> OnDragUpdate;
        public System.Action<Vector2> OnDragEnded;

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnDragUpdate(eventData.delta);
        }

        public void OnDrag(PointerEventData eventData)
        {
            OnDragUpdate(eventData.delta);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            OnDragEnded(eventData.delta);
        }
    }
}
