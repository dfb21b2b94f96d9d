/*
 * Lays out a vertical stack of news elements inside the widget's item holder, with at most two
 * elements per row. OnEnter spawns one pooled element per configured name and calls
 * CalculateLayout. CalculateLayout groups elements into ElementRect rows and writes positions,
 * widths and the total height to this context, its LayoutElement and the parent holder.
 * UpdateElements lets each element re-validate; invalid ones run their exit and report to
 * OnElementExitComplete, which despawns them, relayouts with animation and starts the coroutine
 * that slides the rest into place. OnExit despawns everything; the element, row and move lists are
 * shared state reused across these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fashionista.Assets;
using Fashionista.Game;
using Fashionista.GUI.Helpers;
using Fashionista.GUI.Widgets;
using Fashionista.Helpers;
using Fashionista.States;
using Fashionista.Users;
using UnityEngine;
using Webp;
using UnityEngine.UI;
using Foundation.GUI;

namespace Fashionista.GUI.News {
    public class NewsContextBase : MonoBehaviour, INewsContext {
        [SerializeField]
        private LayoutElement layoutElement;

        [SerializeField]
        private Vector2 spacing;

        [SerializeField]
        private RectOffset padding;

        /// <summary>
        /// True while AnimateElementPositions runs, so MoveElements stops the previous slide before
        /// starting a new one.
        /// </summary>
        bool movingElements;
        [SerializeField]
        private HudAnimation moveAnimation;

        [SerializeField, ReordableList("elementNames", true)]
        private string[] elementNames;

        private HUDNewsState newsState;
        private GUINewsWidget newsWidget;
        /// <summary>
        /// Set only during OnEnter's spawn loop; while true, removed elements skip their exit
        /// animation and relayouts place elements directly instead of animating.
        /// </summary>
        private bool inSetup;
        /// <summary>
        /// Row width behind every width calculation; refreshed at the start of each
        /// CalculateLayout.
        /// </summary>
        private float totalWidth;

        /// <summary>
        /// Filled by AddElementMove during an animated CalculateLayout and read by the move
        /// coroutine.
        /// </summary>
        private List<ElementMove> elementMoves = new List<ElementMove>();
        private List<INewsElement> elements = new List<INewsElement>();
        /// <summary>
        /// Rows from the latest layout, rebuilt from scratch on every CalculateLayout.
        /// </summary>
        private List<ElementRect> elementRects = new List<ElementRect>();

        public string Name { get { return gameObject.name; } }

        public string[] GetElementNames() {
            return elementNames;
        }

        public IEnumerable<INewsElement> GetElements() {
            return elements;
        }

        public void OnEnter(HUDNewsState newsState, GUINewsWidget newsWidget) {
            this.newsState = newsState;
            this.newsWidget = newsWidget;

            // With no names configured the context stays inactive and unparented, though state and
            // widget are still stored.
            if (elementNames == null || elementNames.Length == 0) {
                return;
            }

            // Elements entered below may invalidate themselves and call back into UpdateElements;
            // this flag makes those removals immediate and unanimated.
            inSetup = true;

            ActiveGameObjectManager.Instance.SetActive(gameObject, true);

            transform.SetParent(newsWidget.NewsItemHolder, false);

            var player = UserManager.LocalPlayer;

            // Spawn order is the order in which CalculateLayout fills rows.
            for (int i = 0; i < elementNames.Length; ++i) {
                var elementName = elementNames[i];
                var newsElement = GUIManager.Instance.SpawnNewsItem<NewsElementBase>(elementName);

                elements.Add(newsElement);

                newsElement.transform.SetParent(transform, false);

                newsElement.OnEnter(player, newsState, newsWidget, this);
            }

            // Runs after every element has entered, so it replaces any relayout triggered by a
            // removal inside the loop.
            CalculateLayout();

            inSetup = false;
        }


        /// <summary>
        /// The first pass puts each element into the first existing row with room, so a later
        /// half-width element can fill a gap in an earlier row; the second pass stacks rows
        /// top-down. Example with top and bottom padding 10, spacing.y 8 and rows 100 and 150 high:
        /// y goes 10, 118, 268 (no spacing after the last row), then 278, which becomes the
        /// preferred height and the holder height.
        /// </summary>
        void CalculateLayout(bool animate = false) {
            int count = elements.Count;

            if (count == 0) {
                return;
            }

            elementMoves.Clear();

            var parent = (RectTransform)newsWidget.NewsItemHolder;

            //if the width is less than the max width, change the context size
            totalWidth = Mathf.Min(parent.rect.width, layoutElement.flexibleWidth);

            float yPosition = padding.top;

            elementRects.Clear();

            for (int i = 0; i < count; i++) {
                var element = elements[i];
                var elementRect = elementRects.Find(x => x.CanContain(element));

                if (elementRect == null) {
                    elementRect = new ElementRect(totalWidth, GetElementWidth, element);
                    elementRects.Add(elementRect);
                } else {
                    elementRect.AddElement(element);
                }
            }

            // Left null when not animating, so ElementRect places elements directly instead of
            // recording moves.
            Action<RectTransform, Vector2> animateMove = null;
            if (animate && !inSetup) {
                animateMove = AddElementMove;
            }

            for (int i = 0; i < elementRects.Count; i++) {
                var element = elementRects[i];

                // Row y is passed negative because positions are anchored downward from the top.
                element.SetElementsWidthAndPosition(-yPosition, padding.left, spacing.x, animateMove);

                yPosition += element.Height + (i == elementRects.Count - 1 ? 0 : spacing.y);
            }

            yPosition += padding.bottom;

            layoutElement.preferredHeight = yPosition;
            layoutElement.preferredWidth = totalWidth;

            var contextTransform = (RectTransform)transform;
            contextTransform.sizeDelta = new Vector2(totalWidth, yPosition);
            contextTransform.anchoredPosition = Vector2.zero;

            // The holder keeps its width and takes the content height, so it grows or shrinks with
            // the rows.
            parent.sizeDelta = new Vector2(parent.sizeDelta.x, yPosition);
        }

        /// <summary>
        /// Maps a size type to pixels from the current totalWidth; unsupported types are logged and
        /// count as zero width. Example with totalWidth 600, left and right padding 20 and
        /// spacing.x 10: HalfWidth is (600 - 50) / 2 = 275, FullWidthAndPadding 560, FullWidth 600.
        /// </summary>
        private float GetElementWidth(NewsElementSizeType type) {
            switch (type) {
                case NewsElementSizeType.HalfWidth: return HalfWidth();
                case NewsElementSizeType.FullWidthAndPadding: return FullWidthAndPadding();
                case NewsElementSizeType.FullWidth: return FullWidth();
                default:
                    DevLog.Print("ElementRect:GetElementWidth", "Type {0} is missing a supported size type", type);
                    return 0;
            }
        }

        private float HalfWidth() {
            return ((totalWidth - (spacing.x + padding.left + padding.right)) / 2);
        }

        private float FullWidthAndPadding() {
            return (totalWidth - (padding.left + padding.right));
        }

        private float FullWidth() {
            return totalWidth;
        }

        /// <summary>
        /// Unparents first, then returns every element to the pool and deactivates this object.
        /// </summary>
        public void OnExit() {
            transform.SetParent(null, false);

            int count = elements.Count;
            for (int i = 0; i < count; ++i) {
                GUIManager.Instance.DespawnResetable(elements[i]);
            }

            elements.Clear();

            ActiveGameObjectManager.Instance.SetActive(gameObject, false);
        }

        public void SetElements(IEnumerable<INewsElement> elements) {
        }

        /// <summary>
        /// Elements already marked invalid exit without calling Validate again; valid ones
        /// re-validate and then either refresh or exit.
        /// </summary>
        public void UpdateElements() {
            var count = elements.Count;
            if (count == 0) {
                return;
            }

            // create a temporary copy, so the original isn't modified
            var elementArray = elements.ToArray();
            // The copy is needed because an exit can finish synchronously and remove the element
            // from elements through OnElementExitComplete.
            for (int i = 0; i < count; i++) {
                var element = elementArray[i];

                if (!element.Valid || !element.Validate()) {
                    // Passing inSetup as skipAnimation makes exits during OnEnter finish at once.
                    element.OnExit(OnElementExitComplete, inSetup);
                } else {
                    element.UpdateGui();
                }
            }
        }

        /// <summary>
        /// Runs once per exiting element; each call relayouts with animation and restarts the
        /// slide, so removals in a row each replace the previous animation.
        /// </summary>
        void OnElementExitComplete(INewsElement element) {
            elements.Remove(element);
            GUIManager.Instance.DespawnResetable(element);

            CalculateLayout(true);

            MoveElements();
        }

        /// <summary>
        /// The start is the element's current position, so a slide can begin partway through an
        /// earlier one.
        /// </summary>
        private void AddElementMove(RectTransform elementTransform, Vector2 targetPosition) {
            elementMoves.Add(new ElementMove(elementTransform, elementTransform.anchoredPosition, targetPosition));
        }

        /// <summary>
        /// StopAllCoroutines stops every coroutine on this component, not only the slide.
        /// </summary>
        void MoveElements() {
            if (movingElements) {
                StopAllCoroutines();
            }

            StartCoroutine(AnimateElementPositions(elementMoves));
        }

        /// <summary>
        /// Waits for the end of the frame, then drives moveAnimation from 0 to 1 and lerps each
        /// element every frame until the animation ends; an empty list moves nothing.
        /// </summary>
        IEnumerator AnimateElementPositions(List<ElementMove> moves) {
            movingElements = true;

            if (moves == null || moves.Count == 0) {
                yield break;
            }

            yield return new WaitForEndOfFrame();

            moveAnimation.StartAnimation(0f, 1f);
            while (moveAnimation.IsActive) {
                moveAnimation.UpdateCurrentValue();
                for (int i = 0; i < moves.Count; ++i) {
                    var move = moves[i];
                    move.Transform.anchoredPosition = Vector2.Lerp(move.From, move.To, moveAnimation.CurrentValue);
                }
                yield return null;
            }

            movingElements = false;
        }

        internal class ElementMove {

            public Vector2 From;
            public Vector2 To;
            public RectTransform Transform;

            public ElementMove(RectTransform elementTransform, Vector2 from, Vector2 to) {
                Transform = elementTransform;
                From = from;
                To = to;
            }
        }

        /// <summary>
        /// One layout row of at most two elements. Rect.width starts at the full row width and each
        /// added element's width is subtracted, so it holds the free space left; Rect.height grows
        /// to the tallest element.
        /// </summary>
        internal class ElementRect {
            public Rect Rect;

            public INewsElement Element1;
            public INewsElement Element2;

            private Func<NewsElementSizeType, float> getElementWidth;

            public ElementRect(float fullWidth, Func<NewsElementSizeType, float> getElementWidth, INewsElement element) {
                Rect.width = fullWidth;
                this.getElementWidth = getElementWidth;
                AddElement(element);
            }

            public float Height {
                get {
                    return Rect.height;
                }
            }

            /// <summary>
            /// A second element fits only if its width is strictly less than the space left. With
            /// the widths above, two half-width elements leave 600 - 275 = 325, so the second 275
            /// fits; a full-width-and-padding element leaves 40, so nothing else fits.
            /// </summary>
            internal bool CanContain(INewsElement element) {
                if (Element1 == null) {
                    return true;
                }

                if (Element2 != null) {
                    return false;
                }

                return getElementWidth(element.SizeType()) < Rect.width;
            }

            internal void AddElement(INewsElement element) {
                if (Element1 == null) {
                    Element1 = element;
                } else {
                    Element2 = element;
                }

                Rect.width -= getElementWidth(element.SizeType());

                var height = element.GetHeight();
                if (height > Rect.height) {
                    Rect.height = height;
                }
            }

            /// <summary>
            /// The first element sits at x 0 if it is FullWidth, otherwise at the left padding; the
            /// second always sits after one half-width column plus spacing, e.g. 275 + 20 + 10 =
            /// 305. Rect is reused to hold each element's position in turn.
            /// </summary>
            internal void SetElementsWidthAndPosition(float yPosition, float leftPadding, float spacing, Action<RectTransform, Vector2> animateMove) {
                Rect.y = yPosition;

                var element = Element1;
                if (element != null) {
                    Rect.x = (element.SizeType() == NewsElementSizeType.FullWidth ? 0 : leftPadding);

                    SetupElement(element, animateMove);
                }

                element = Element2;
                if (element != null) {
                    Rect.x = (getElementWidth(NewsElementSizeType.HalfWidth) + leftPadding + spacing);

                    SetupElement(element, animateMove);
                }
            }

            /// <summary>
            /// With a move callback the target is recorded for animation instead of applied; width
            /// is set at once either way.
            /// </summary>
            private void SetupElement(INewsElement element, Action<RectTransform, Vector2> animateMove) {
                if (animateMove == null) {
                    element.SetPosition(Rect.position);
                } else {
                    animateMove(element.GetTransform(), Rect.position);
                }
                element.SetWidth(getElementWidth(element.SizeType()));
            }
        }
    }
}

/// <summary>
/// Attribute holding a field name and an array flag; applied above to elementNames with its own
/// name.
/// </summary>
public class ReordableListAttribute : PropertyAttribute {
    public readonly string VariableName;
    public readonly bool IsArray;
    public ReordableListAttribute(string variableName, bool isArray) {
        VariableName = variableName;
        IsArray = isArray;
    }
}
