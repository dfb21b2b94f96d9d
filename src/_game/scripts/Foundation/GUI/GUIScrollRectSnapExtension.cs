/*
 * Turns a ScrollRect whose content is laid out by a layout group into a paged carousel that
 * settles on one child at a time. A drag lets the ScrollRect move freely; when it ends, the child
 * nearest the recorded centre is chosen, and SetNewSelection starts a short lerp that Update plays
 * by shifting the layout group by minus that child's local x. A TouchKit swipe instead steps one
 * child left or right. Each selection updates a row of pagination toggles and reports the previous
 * and new index through OnUpdateSelection. The lerp fields are shared by the drag, swipe and
 * Update paths, and StopLerps runs before any new target is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Foundation.GUI
{
    public class GUIScrollRectSnapExtension : MonoBehaviour, IEndDragHandler, IDragHandler, IBeginDragHandler
    {
        /// <summary>
        /// Its children are the pages; looked up among this object's children in Start when left
        /// unset.
        /// </summary>
        public HorizontalOrVerticalLayoutGroup LayoutGroup;
        public ScrollRect ScrollRectComponent;
        /// <summary>
        /// Child index shown at start; it must lie within 0 to childCount - 1, as GetChild
        /// requires.
        /// </summary>
        public int StartSelection;

        public Toggle PaginationPrefab;
        public Transform PaginationOrigin;

        /// <summary>
        /// Called with the previous and new index after each selection change.
        /// </summary>
        public Action<int, int> OnUpdateSelection;

        /// <summary>
        /// World position of this object captured at drag start; snap distances are measured from
        /// it.
        /// </summary>
        Vector2 maskCentre;
        /// <summary>
        /// Lerp length in seconds, and time elapsed in the current lerp.
        /// </summary>
        float lerpDuration = 0.1f, currentLerpTime;
        Vector2 lerpTarget;
        Vector3 lerpStartPosition;
        bool isLerping;

        List<Toggle> paginationPoints = new List<Toggle>();

        TKSwipeRecognizer swipeRecognizer;

        public RectTransform CurrentSelectedElement { get; private set; }
        public int PaginationIndex { get; private set; }

        void Start()
        {
            if (LayoutGroup == null)
            {
                LayoutGroup = GetComponentInChildren<HorizontalOrVerticalLayoutGroup>();

                if (LayoutGroup == null)
                    Debug.LogErrorFormat("{0} Does not have a child with a HorizontalOrVerticalLayoutGroup component!", name);
            }

            if (ScrollRectComponent == null)
            {
                ScrollRectComponent = GetComponentInChildren<ScrollRect>();

                if (ScrollRectComponent == null)
                    Debug.LogErrorFormat("{0} Does not have a ScrollRect component!", name);
            }

            SetupRecognizer();
            CreatePaginationPoints();
            // Waits to the end of the frame so the layout group has positioned its children before
            // their local positions are read.
            StartCoroutine(DelayedStartSelection());
        }

        IEnumerator DelayedStartSelection()
        {
            yield return new WaitForEndOfFrame();
            JumpToIndex(StartSelection);
        }

        /// <summary>
        /// Creates one non-interactable toggle per child and places them in a row around
        /// PaginationOrigin, spaced by the prefab width. With split = count / 2 the offset is (i -
        /// split) widths: 5 toggles 20 wide sit at -40, -20, 0, 20 and 40; 4 toggles sit at -40,
        /// -20, 0 and 20.
        /// </summary>
        void CreatePaginationPoints()
        {
            if (PaginationPrefab != null && PaginationOrigin != null)
            {
                // Reuses an existing ToggleGroup so all toggles share it and only one shows as on.
                ToggleGroup pGroup =  GetComponent<ToggleGroup>() != null ? GetComponent<ToggleGroup>() : gameObject.AddComponent<ToggleGroup>();

                int numElements = LayoutGroup.transform.childCount;

                RectTransform paginationRect = PaginationPrefab.transform as RectTransform;
                float paginationWidth = paginationRect.rect.width;

                for (int i = 0; i < numElements; i++)
                {
                    Toggle go = Toggle.Instantiate(PaginationPrefab);
                    go.group = pGroup;
                    go.gameObject.transform.SetParent(PaginationOrigin, false);
                    go.transform.localPosition = Vector3.zero;
                    go.interactable = false;
                    paginationPoints.Add(go);

                    int split = numElements / 2;

                    if (i < split)
                    {
                        go.transform.localPosition = new Vector3(go.transform.localPosition.x - paginationWidth * (split - i), 0,0);
                    }
                    else
                    {
                        go.transform.localPosition = new Vector3(go.transform.localPosition.x + paginationWidth * (i - split), 0, 0);
                    }
                }


            }
        }

        /// <summary>
        /// PaginationIndex changes only when a toggle exists for index, so without pagination
        /// points it keeps its value, yet OnUpdateSelection is still invoked.
        /// </summary>
        void UpdateSelectedPagination(int index)
        {
            int previousSelection = PaginationIndex;

            if (paginationPoints.Count > index)
            {
                PaginationIndex = index;
                paginationPoints[index].isOn = true;
            }

            if (OnUpdateSelection != null)
                OnUpdateSelection(previousSelection, index);
        }

        /// <summary>
        /// Cancels any snap in progress and re-enables the ScrollRect, which the snap paths
        /// disable, before forwarding the event so it starts tracking the drag.
        /// </summary>
        public void OnBeginDrag(PointerEventData eventData)
        {
            StopLerps();

            ScrollRectComponent.enabled = true;
            ScrollRectComponent.OnBeginDrag(eventData);
            maskCentre = transform.position;
        }

        public void OnDrag(PointerEventData eventData)
        {

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // If a swipe already started a snap during this drag, that snap is kept rather than
            // replaced by the nearest element.
            if (!isLerping)
            {
                ScrollRectComponent.enabled = false;
                RectTransform closestElement = GetElementClosestToCenter();
                SetNewSelection(closestElement);
            }
        }

        public void SetNewSelection(int index)
        {
            RectTransform selectedElement = GetElementByIndex(index);
            SetNewSelection(selectedElement);
        }
        /// <summary>
        /// StopLerps runs first so the lerp starts from the current position; the target keeps y
        /// and moves x to minus the child's local x, so a child at x 300 makes the layout group
        /// lerp to x -300.
        /// </summary>
        void SetNewSelection(RectTransform selectedElement)
        {
            StopLerps();
            currentLerpTime = 0f;
            isLerping = true;

            lerpStartPosition = LayoutGroup.transform.localPosition;
            lerpTarget = new Vector2(-selectedElement.transform.localPosition.x, LayoutGroup.transform.localPosition.y);

            CurrentSelectedElement = selectedElement;

            UpdateSelectedPagination(selectedElement.transform.GetSiblingIndex());
        }

        /// <summary>
        /// Places the selection at once without animating; StopLerps afterwards cancels any lerp
        /// that would move it away again.
        /// </summary>
        public void JumpToIndex(int index)
        {
            RectTransform selectedElement = GetElementByIndex(index);

            if(selectedElement != null)
            {
                LayoutGroup.transform.localPosition = new Vector2(-selectedElement.transform.localPosition.x, LayoutGroup.transform.localPosition.y);
                UpdateSelectedPagination(selectedElement.transform.GetSiblingIndex());
                CurrentSelectedElement = selectedElement;
                StopLerps();
            }
        }

        RectTransform GetElementByIndex(int index)
        {
            RectTransform selectedElement = LayoutGroup.transform.GetChild(index) as RectTransform;
            return selectedElement;
        }

        /// <summary>
        /// Iterating a Transform visits its children; the -1 sentinel lets the first child become
        /// the initial best. Returns null when there are no children.
        /// </summary>
        RectTransform GetElementClosestToCenter()
        {
            //find elment that is closest to the center of the mask
            RectTransform selectedElement = null;
            float shortestDistance = -1;

            foreach (RectTransform childTransform in LayoutGroup.transform)
            {
                if (childTransform != LayoutGroup.transform)
                {
                    float currentDistance = Vector3.Distance(maskCentre, childTransform.position);

                    if (currentDistance < shortestDistance || shortestDistance == -1)
                    {
                        shortestDistance = currentDistance;
                        selectedElement = childTransform;
                    }
                }
            }

            return selectedElement;
        }

        /// <summary>
        /// Marks the lerp finished and re-reads the start position so a later lerp begins where the
        /// layout group is now.
        /// </summary>
        void StopLerps()
        {
            lerpStartPosition = LayoutGroup.transform.localPosition;
            lerpTarget = Vector2.zero;
            currentLerpTime = lerpDuration;
            isLerping = false;
        }

        /// <summary>
        /// Advances the lerp, clamping elapsed time to lerpDuration so the final step lands exactly
        /// on the target at perc 1 and then stops.
        /// </summary>
        void Update()
        {
            if (isLerping)
            {
                currentLerpTime += UnityEngine.Time.deltaTime;
                if (currentLerpTime > lerpDuration)
                    currentLerpTime = lerpDuration;

                float perc = currentLerpTime / lerpDuration;
                if (perc <= 1)
                {
                    LayoutGroup.transform.localPosition = Vector3.Lerp(lerpStartPosition, lerpTarget, perc);

                    if (perc == 1)
                        isLerping = false;
                }
            }
        }

        void SetupRecognizer()
        {
            swipeRecognizer = new TKSwipeRecognizer(0.5f, 5f);
            // A left swipe selects the next sibling and a right swipe the previous, clamped to the
            // first and last child; with 4 children, swiping left from index 3 stays at 3.
            swipeRecognizer.gestureRecognizedEvent += (r) =>
            {
                StopLerps();
                ScrollRectComponent.enabled = false;
                int siblingIndex = CurrentSelectedElement.transform.GetSiblingIndex();

                if (r.completedSwipeDirection == TKSwipeDirection.Left)
                    siblingIndex++;
                else if (r.completedSwipeDirection == TKSwipeDirection.Right)
                    siblingIndex--;

                siblingIndex = Mathf.Clamp(siblingIndex, 0, LayoutGroup.transform.childCount - 1);

                SetNewSelection(LayoutGroup.transform.GetChild(siblingIndex) as RectTransform);
            };
            TouchKit.addGestureRecognizer(swipeRecognizer);
        }


        /// <summary>
        /// Unregisters the recognizer so its handler is not called after this component is gone.
        /// </summary>
        void OnDestroy()
        {
			TouchKit.removeGestureRecognizer(swipeRecognizer);
        }
    }
}
