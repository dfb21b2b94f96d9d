/*
 * Moves a UI object to the pointer's screen position on each drag event. While the drag lasts,
 * raycast blocking on its CanvasGroup is switched off so objects beneath it can receive the drop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Foundation.GUI {
    public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
        CanvasGroup canvasGroup;
        
        void Start() {
            // A CanvasGroup is required on the same object; without one, the drag handlers throw.
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public void OnBeginDrag(PointerEventData eventData) {
            Debug.Log("OnBeginDrag");
            canvasGroup.blocksRaycasts = false;
        }

        public void OnDrag(PointerEventData eventData) {
            transform.position = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData) {
            Debug.Log("OnEndDrag");
            canvasGroup.blocksRaycasts = true;
        }
    }
}
