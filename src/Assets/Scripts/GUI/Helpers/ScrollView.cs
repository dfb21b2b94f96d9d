/*
 * Virtualizes a grid inside a Unity ScrollRect so that only a window of items exists at a time.
 * SetupScrollViewHandling stores the settings and hooks the ScrollRect's value-changed event. It
 * then sizes the content through SetChangableValues, which ends in ForceUpdate. Scroll events only
 * raise a flag. LateUpdate turns the content offset into a row or column index, and when that
 * index changes, UpdateScrollViewPosition moves the Container and UpdateScrollViewItems reports
 * which indices leave and enter the window through the callbacks that subclasses assign.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Fashionista.GUI.Helpers
{
    public abstract class ScrollView : MonoBehaviour
    {
        /// <summary>
        /// Shared layout state, set in SetupScrollViewHandling and nulled by Reset; LateUpdate does
        /// nothing while it is null, and UpdateScrollHandling needs it set.
        /// </summary>
        protected ScrollViewSettings currentScrollView { get; private set; }

        /// <summary>
        /// Window size is the visible rows or columns plus itemOffset extra ones, times the items
        /// in each. With ItemsPerRow 3 and NumberOfRows 3 it is 3 * (3 + 2) = 15.
        /// </summary>
        protected int numberOfItemsToShow;

        private List<int> savedItems = new List<int>();
        private List<int> visibleItems = new List<int>();
        /// <summary>
        /// Extra rows or columns kept beyond those in view; its integer half (1) is placed before
        /// the current index as a buffer.
        /// </summary>
        private int itemOffset = 2;
        /// <summary>
        /// Element size plus spacing along the scroll axis, used to turn content offsets into
        /// indices.
        /// </summary>
        private float relevantElementSize;
        /// <summary>
        /// Set to -1 by ForceUpdate so the next computed index, which is never negative, always
        /// counts as a change.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// Both clamps come from the leading offset object's size and stay 0 until one is given.
        /// </summary>
        private float maxClampValueY;
        private float minClampValueX;
        /// <summary>
        /// Largest index LateUpdate will use, so the window stops moving once its last rows reach
        /// the end of the list.
        /// </summary>
        private int iteratorMax;

        private Vector2 scrollPosition;
        /// <summary>
        /// Optional leading element before the first item; its size lengthens the content and
        /// shifts every offset.
        /// </summary>
        private RectTransform firstObjectOffset;

        private bool updateScrollRect;
        private bool forceUpdate;

        [SerializeField]
        protected Transform InactiveContainer;

        protected ScrollRect scrollRect;

        /// <summary>
        /// Receives an index entering the window; the bool is true only for the last item created
        /// in that pass.
        /// </summary>
        protected Action<int, bool> createButtonCallback;
        protected Action<int> destroyButtonCallback;
        protected Action setupCompleteCallback;

        public int ItemsPerRow = 3;
        public int NumberOfRows = 3;
        public int ItemsPerColumn = 1;
        public int NumberOfColumns = 1;

        /// <summary>
        /// Only records the normalized position and flags work, so several events in one frame lead
        /// to a single recalculation in LateUpdate.
        /// </summary>
        private void OnScrollViewUpdate(Vector2 position)
        {
            if (scrollPosition == position)
            {
                return;
            }
            scrollPosition = position;
            updateScrollRect = true
                ;
        }

        protected virtual void LateUpdate()
        {
            if (currentScrollView == null || updateScrollRect == false || currentScrollView.NumberOfElements == 0)
            {
                return;
            }

            updateScrollRect = false;

            if (!forceUpdate)
            {
                // Normalized values outside 0..1 occur while the ScrollRect overshoots its ends,
                // and those frames are ignored unless a rebuild was forced.
                if (scrollPosition.x > 1.0f || scrollPosition.x < 0.0f || 
                    scrollPosition.y < 0.0f || scrollPosition.y > 1.0f)
                {
                    return;
                }
            }

            forceUpdate = false;

            float position = 0.0f;
            if (currentScrollView.Vertical)
            {
                // Vertical content moves to positive y when scrolled down; the leading height is
                // removed so index 0 starts at the first item.
                position = scrollRect.content.anchoredPosition.y;
                if (firstObjectOffset)
                {
                    position -= firstObjectOffset.sizeDelta.y;
                }

                position = Mathf.Clamp(position, 0.0f, float.MaxValue);
            }
            else
            {
                // Horizontal content moves to negative x, so the leading width is added and the
                // value is kept at or below zero; Math.Abs drops the sign below.
                position = scrollRect.content.anchoredPosition.x;
                if (firstObjectOffset)
                {
                    position += firstObjectOffset.sizeDelta.x;
                }

                position = Mathf.Clamp(position, float.MinValue, 0.0f);
            }

            int tmpIndex = currentIndex;
            // Truncating division, e.g. an offset of 250 with element size 100 gives index 2.
            currentIndex = Math.Abs((int)(position / relevantElementSize));

            if (currentIndex > iteratorMax)
            {
                currentIndex = iteratorMax;
            }

            if (tmpIndex == currentIndex)
            {
                return;
            }

            UpdateScrollViewPosition(currentIndex);
        }

        private void UpdateScrollViewPosition(int index)
        {
            Vector3 currentContainerPos = currentScrollView.Container.localPosition;

            // One row or column before the index: index 2 with size 100 gives (2 - 1) * 100 = 100.
            float containerPos = (index - itemOffset / 2) * relevantElementSize;
            if (firstObjectOffset)
            {
                if (currentScrollView.Vertical)
                {
                    containerPos += firstObjectOffset.sizeDelta.y;
                }
                else
                {
                    containerPos += firstObjectOffset.sizeDelta.x;
                }
            }

            int startingIndex = 0;

            // The lower bound keeps the Container inside the content. With content 1000 and
            // element 100, the vertical tmpMax is -(1000 - 200) = -800, so the example above puts
            // the Container at y = -100.
            float sizeOffset = currentScrollView.ScrollSize.y != 0.0f ? itemOffset * relevantElementSize : 0.0f;
            if (currentScrollView.Vertical)
            {
                float tmpMax = -(currentScrollView.ScrollSize.y - sizeOffset); 
                if(tmpMax < maxClampValueY)
                {
                    currentContainerPos.y = Mathf.Clamp(-containerPos, tmpMax, maxClampValueY);
                }
                else
                {
                    currentContainerPos.y = maxClampValueY;
                }

                // First item of the buffer row: index 2 with 3 per row gives 6 - 3 = 3. At index 0
                // the result is -3, which UpdateScrollViewItems raises to 0.
                startingIndex = ItemsPerRow * index - ItemsPerRow * (itemOffset / 2);
            }
            else
            {
                float tmpMax = currentScrollView.ScrollSize.x - sizeOffset;
                if (tmpMax > minClampValueX)
                {
                    currentContainerPos.x = Mathf.Clamp(containerPos, minClampValueX, tmpMax);
                }
                else
                {
                    currentContainerPos.x = minClampValueX;
                }
                
                startingIndex = ItemsPerColumn * index - ItemsPerColumn * (itemOffset / 2);
            }

            currentScrollView.Container.localPosition = currentContainerPos;
            UpdateScrollViewItems(startingIndex);
        }

        /// <summary>
        /// Diffs the old window against the new one. Example: the previous window is 0..14 and the
        /// new one is 3..17 out of 30. Items 0, 1 and 2 are destroyed, the created count is 15 -
        /// (15 - 3) = 3, and only item 17 gets true.
        /// </summary>
        private void UpdateScrollViewItems(int startIndex)
        {
            savedItems.AddRange(visibleItems);
            visibleItems.Clear();

            if (startIndex < 0)
            {
                startIndex = 0;
            }

            for (int i = startIndex; i < startIndex + numberOfItemsToShow && i < currentScrollView.NumberOfElements; i++)
            {
                visibleItems.Add(i);
            }

            int numberOfDestroyedElements = 0;

            for (int i = 0; i < savedItems.Count; i++)
            {
                if (!visibleItems.Contains(savedItems[i]))
                {
                    destroyButtonCallback.Invoke(savedItems[i]);
                    numberOfDestroyedElements++;
                }
            }

            // Counts the indices of the new window that were not in the old one.
            int numberOfCreatedElements = visibleItems.Count - (savedItems.Count - numberOfDestroyedElements);
            int done = 0;

            for (int i = 0; i < visibleItems.Count; i++)
            {
                if (!savedItems.Contains(visibleItems[i]))
                {
                    done++;
                    if (createButtonCallback != null)
                    {
                        createButtonCallback.Invoke(visibleItems[i], done == numberOfCreatedElements);
                    }
                }
            }

            savedItems.Clear();
        }

        /// <summary>
        /// Rebuilds the window on the next LateUpdate. Clearing the lists means no destroy
        /// callbacks are raised for earlier items, and every item of the new window is created
        /// again. Unless useOldPos is set, the content returns to the start.
        /// </summary>
        public void ForceUpdate(bool useOldPos = false)
        {
            updateScrollRect = true;
            scrollPosition = new Vector2(0.5f, 0.5f);

            if (!useOldPos)
            {
                scrollRect.content.anchoredPosition = new Vector2(0.0f, 0.0f);
            }

            forceUpdate = true;
            currentIndex = -1;
            Clear();
        }

        /// <summary>
        /// Changes the element count and recomputes the layout. StopMovement drops any scroll
        /// inertia left from the old size.
        /// </summary>
        public void UpdateScrollHandling(int numberOfElements, bool useOldPos = false,
            RectTransform objectOffset = null)
        {
            currentScrollView.NumberOfElements = numberOfElements;
            SetChangableValues(objectOffset, useOldPos);

            scrollRect.StopMovement();
        }

        /// <summary>
        /// Sizes the content and derives the index limit. Vertical example: 30 elements, 3 per row
        /// and element height 100 give 10 rows and a content height of 1000, so iteratorMax = 10 -
        /// (3 + 1) = 6. With 10 elements, the result is 4 - 4 = 0.
        /// </summary>
        private void SetChangableValues(RectTransform objectOffset, bool useOldPos = false)
        {
            firstObjectOffset = objectOffset;
            float diff = 0.0f;
            if (currentScrollView.Vertical)
            {
                scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, 
                    Mathf.Ceil(currentScrollView.NumberOfElements / (float)ItemsPerRow) * currentScrollView.ElementSize.y);
                currentScrollView.ScrollSize.y = scrollRect.content.sizeDelta.y;

                diff = currentScrollView.ScrollSize.y / currentScrollView.ElementSize.y - (NumberOfRows + itemOffset / 2);
                relevantElementSize = currentScrollView.ElementSize.y;

                var rect = scrollRect.transform as RectTransform;
                currentScrollView.Container.sizeDelta = new Vector2(rect.rect.width, currentScrollView.Container.sizeDelta.y);

                if (firstObjectOffset)
                {
                    scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, 
                        scrollRect.content.sizeDelta.y + firstObjectOffset.sizeDelta.y);
                    maxClampValueY = -firstObjectOffset.sizeDelta.y;
                }
            }
            else
            {
                scrollRect.content.sizeDelta = new Vector2(Mathf.Ceil(currentScrollView.NumberOfElements / (float)ItemsPerColumn) * currentScrollView.ElementSize.x,
                    scrollRect.content.sizeDelta.y);
                currentScrollView.ScrollSize.x = scrollRect.content.sizeDelta.x;

                diff = currentScrollView.ScrollSize.x / currentScrollView.ElementSize.x - (NumberOfColumns + itemOffset / 2);
                relevantElementSize = currentScrollView.ElementSize.x;

                if (firstObjectOffset)
                {
                    scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x + firstObjectOffset.sizeDelta.x,
                        scrollRect.content.sizeDelta.y);
                    minClampValueX = firstObjectOffset.sizeDelta.x;
                }
            }

            iteratorMax = (int)diff;
            // Negative when the list is shorter than the window; clamping keeps index 0 allowed.
            iteratorMax = Mathf.Clamp(iteratorMax, 0, int.MaxValue);

            ForceUpdate(useOldPos);
        }

        public void SetupScrollViewHandling(ScrollRect scrollRect, 
                                            ScrollViewSettings scrollView)
        {
            currentScrollView = scrollView;
            this.scrollRect = scrollRect;

            scrollRect.onValueChanged.AddListener(OnScrollViewUpdate);

            if (scrollView.Vertical)
            {
                numberOfItemsToShow = ItemsPerRow * (NumberOfRows + itemOffset);
            }
            else
            {
                numberOfItemsToShow = ItemsPerColumn * (NumberOfColumns + itemOffset);
            }

            scrollPosition = new Vector2(1.0f, 1.0f);
            SetChangableValues(null);

            if (setupCompleteCallback != null)
            {
                setupCompleteCallback.Invoke();
            }
        }

        public virtual void Reset()
        {
            currentScrollView = null;
            savedItems.Clear();
            visibleItems.Clear();
        }

        public virtual void Clear()
        {
            savedItems.Clear();
            visibleItems.Clear();
        }
    }

    /// <summary>
    /// On the scroll axis, ScrollSize starts as the viewport size and is replaced by the content
    /// length in SetChangableValues.
    /// </summary>
    public class ScrollViewSettings
    {
        public int NumberOfElements;

        public RectTransform Container;

        public Vector2 ScrollSize;
        public Vector2 ElementSize;

        public bool Vertical;

        public ScrollViewSettings()
        { }

        public ScrollViewSettings(RectTransform elementContainer, RectTransform scrollRect,
                                  Vector2 elementSize, Vector2 elementSpacing, int numberOfElements = 0,
                                  bool vertical = true)
        { 
            Container = elementContainer;

            ScrollSize.x = scrollRect.rect.width;
            ScrollSize.y = scrollRect.rect.height;
            // Spacing is folded in, so positions and indices step by size plus spacing.
            ElementSize = new Vector2(elementSize.x + elementSpacing.x, elementSize.y + elementSpacing.y);
            NumberOfElements = numberOfElements;
            Vertical = vertical;
        }
    }
}
