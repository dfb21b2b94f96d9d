/*
 * Pans a set of parallax layers horizontally in response to WorldDrag. Each drag update moves
 * every layer by the drag delta scaled by its SpeedMultiplier, and drag end schedules an eased
 * fling that Update plays out frame by frame. All layers share one pan limit, deltaMaxDistance,
 * computed once at Awake; each layer's bounds are that limit times its own multiplier around its
 * starting x. CenterOnLocation shifts every layer so that a target lines up, using the layer
 * flagged IsLocationLayer as reference.
 */
using Foundation.GUI;
using Fashionista.GUI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fashionista.Locations
{
    public class WorldPanning : MonoBehaviour
    {
        /// <summary>
        /// Holds per-layer inspector settings plus the runtime state of the layer's fling
        /// animation. A SwipeTarget equal to Vector3.zero means no animation is pending.
        /// </summary>
        [Serializable]
        public class ParalaxLayerEntry
        {
            public float SpeedMultiplier = 1f;
            public Transform Layer;
            public bool IgnoreMaxDistanceCalculation;
            public bool IsLocationLayer;

            private float originalXOffset;

            private Vector3 swipeTarget;
            private Vector3 startPosition;
            private float duration;
            private float currentLerpTime;

            public float OriginalXOffset
            {
                get { return originalXOffset; }
                set { originalXOffset = value; }
            }

            public Vector3 SwipeTarget
            {
                get { return swipeTarget; }
                set { swipeTarget = value; }
            }

            public Vector3 StartPosition
            {
                get { return startPosition; }
                set { startPosition = value; }
            }

            public float Duration
            {
                get { return duration; }
                set { duration = value; }
            }

            public float CurrentLerpTime
            {
                get { return currentLerpTime; }
                set { currentLerpTime = value; }
            }
        }

        public List<ParalaxLayerEntry> ParalaxLayers = new List<ParalaxLayerEntry>();
        public float ParalaxPanSpeed = 100f;

        public Transform StartCenter;
        private TKPanRecognizer panRecognizer;
        private TKAnyTouchRecognizer anyTouchRecognizer;

        [SerializeField]
        private WorldDrag worldDrag;

        /// <summary>
        /// Smallest allowed pan distance over all counted layers, expressed before multiplying by a
        /// layer's SpeedMultiplier. A value of 0 means not yet set.
        /// </summary>
        private float deltaMaxDistance;
        
        private void Awake()
        {
            deltaMaxDistance = 0f;
            // SetupLayers reads CanvasManager.Instance, so the canvas manager must already exist
            // when this Awake runs.
            SetupLayers();
            worldDrag.OnDragUpdate = UpdatePanning;
            worldDrag.OnDragEnded = OnEndedPanning;
        }

        private void Start()
        {
            if (StartCenter) {
                CenterOnLocation(StartCenter);
            }
        }

        private void SetupLayers()
        {
            var canvasSize = CanvasManager.Instance.CanvasSize();
            var canvasWidth = canvasSize.x;

            for (var i = 0; i < ParalaxLayers.Count; i++) {
                ParalaxLayers[i].OriginalXOffset = (ParalaxLayers[i].Layer as RectTransform).anchoredPosition.x;

                if (!ParalaxLayers[i].IgnoreMaxDistanceCalculation) {
                    var layerWidth = (ParalaxLayers[i].Layer as RectTransform).rect.width;
                    // leftPos is how far the layer can slide before its edge shows. A 2000-wide
                    // layer on a 1000-wide canvas gives -(500 - 1000) = 500.
                    var leftPos = (canvasWidth * 0.5f - layerWidth * 0.5f) * -1;
                    // Dividing by the multiplier converts that distance into shared pan units:
                    // with multiplier 2, the 500 becomes 250. The smallest such value over all
                    // layers is kept, so that no layer runs past its edge.
                    var absPos = Math.Abs(leftPos / ParalaxLayers[i].SpeedMultiplier);
                
                    if (absPos < deltaMaxDistance || deltaMaxDistance == 0) {
                        deltaMaxDistance = absPos;
                    }
                }
            }
        }

        /// <summary>
        /// With deltaMaxDistance 250, multiplier 2 and offset 0, the range is [-500, 498]. The
        /// right bound sits 2 units short of symmetric.
        /// </summary>
        private void CalculateMaxPositions(float speedMultiplier, float xOffset, out float left, out float right)
        {
            var distance = deltaMaxDistance * speedMultiplier;

            left = -distance + xOffset;
            right = distance + xOffset - 2;
        }

        private void UpdatePanning(Vector2 positionDelta)
        {
            // A new drag cancels any fling still playing, so Update stops moving the layers.
            StopLerps();

            for (var i = 0; i < ParalaxLayers.Count; i++) {
                var multiplier = ParalaxLayers[i].SpeedMultiplier;
                float minX, maxX;

                CalculateMaxPositions(multiplier, ParalaxLayers[i].OriginalXOffset, out minX, out maxX);
                var layer = ParalaxLayers[i].Layer;
                // The division by 100 makes ParalaxPanSpeed act as a percentage. A 10-pixel drag
                // at speed 100 and multiplier 0.5 moves that layer 5 units.
                var delta = positionDelta.x * ParalaxPanSpeed * multiplier / 100;

                var xPos = Mathf.Clamp(layer.localPosition.x + delta, minX, maxX);
                layer.localPosition = new Vector3(xPos, layer.localPosition.y, layer.localPosition.z);
            }
        }

        private void OnEndedPanning(Vector2 positionDelta)
        {
            for (var i = 0; i < ParalaxLayers.Count; i++) {
                var layer = ParalaxLayers[i].Layer;
                var multiplier = ParalaxLayers[i].SpeedMultiplier;
                
                float minX, maxX;

                CalculateMaxPositions(multiplier, ParalaxLayers[i].OriginalXOffset, out minX, out maxX);
                // The fling throws a layer about 5.1 times as far as the same delta moves it
                // during a drag (0.051 against 0.01).
                var delta = positionDelta.x * ParalaxPanSpeed * multiplier * 0.051f;

                var xPos = Mathf.Clamp(layer.localPosition.x + delta, minX, maxX);
                delta = layer.localPosition.x - xPos;
                
                var deltaStart = positionDelta.x * ParalaxPanSpeed * multiplier / 100;

                // Duration scales with how many drag steps the fling covers. For delta 10, speed
                // 100 and multiplier 1, an unclamped 51-unit throw against 10 units per step gives
                // 51 / 10 / 10 = 0.51 seconds.
                ParalaxLayers[i].Duration = Mathf.Abs(delta / deltaStart) / 10;
                ParalaxLayers[i].SwipeTarget = new Vector3(xPos, layer.localPosition.y, layer.localPosition.z);
                ParalaxLayers[i].StartPosition = layer.localPosition;
            }
        }

        private void StopLerps()
        {
            for (var i = 0; i < ParalaxLayers.Count; i++)
            {
                var layer = ParalaxLayers[i];
                // Zeroing SwipeTarget is what stops the fling, because Update skips layers whose
                // target is zero.
                layer.SwipeTarget = Vector3.zero;
                layer.CurrentLerpTime = 0;
            }
        }

        private void Update()
        {
            for (var i = 0; i < ParalaxLayers.Count; i++)
            {
                var layer = ParalaxLayers[i];
                layer.CurrentLerpTime += Time.deltaTime;

                if (layer.CurrentLerpTime > layer.Duration)
                {
                    layer.CurrentLerpTime = layer.Duration;
                }

                // Sine easing of the linear fraction makes the motion decelerate. Halfway through
                // the time, sin(π/4) ≈ 0.71 of the distance is covered.
                var lerpPerc = layer.CurrentLerpTime / layer.Duration;
                lerpPerc = Mathf.Sin(lerpPerc * Mathf.PI * 0.5f);

                if (layer.SwipeTarget != Vector3.zero && lerpPerc < 1f)
                {
                    layer.Layer.localPosition = Vector3.Lerp(layer.StartPosition, layer.SwipeTarget, lerpPerc);
                }
            }
        }

        /// <summary>
        /// Targets are absolute rather than relative: each layer goes to deltaDistance times its
        /// multiplier, clamped. With the location layer at x 0 and the location at local x 300,
        /// deltaDistance is -300, and a layer with multiplier 0.5 targets -150.
        /// </summary>
        public void CenterOnLocation(Transform location, bool interpolate)
        {
            var locationLayer = GetLocationLayer();
            if (locationLayer != null)
            {
                var locationPos = transform.InverseTransformPoint(location.position);
                var deltaDistance = locationLayer.Layer.localPosition.x - locationPos.x;

                for (var i = 0; i < ParalaxLayers.Count; i++)
                {
                    var multiplier = ParalaxLayers[i].SpeedMultiplier;

                    float minX, maxX;
                    CalculateMaxPositions(multiplier, ParalaxLayers[i].OriginalXOffset, out minX, out maxX);
                    var layer = ParalaxLayers[i].Layer;
                    var yPos = layer.localPosition.y;
                    var zPos = layer.localPosition.z;
                    
                    var delta = deltaDistance * multiplier;
                    var xPos = Mathf.Clamp(delta, minX, maxX);
                    
                    if (interpolate)
                    {
                        ParalaxLayers[i].StartPosition = ParalaxLayers[i].Layer.localPosition;
                        ParalaxLayers[i].SwipeTarget = new Vector3(xPos, yPos, zPos);
                        ParalaxLayers[i].CurrentLerpTime = 0;
                        // With interpolate set, Update eases every layer to its target over a
                        // fixed 0.2 seconds instead of snapping.
                        ParalaxLayers[i].Duration = 0.2f;
                    }
                    else
                    {
                        layer.localPosition = new Vector3(xPos, yPos, zPos);
                    }
                }
            }
        }
        
        /// <summary>
        /// Moves layers relative to where they are now and snaps without easing. Each layer shifts
        /// by (location layer x - location local x) times its multiplier divided by the location
        /// layer's multiplier, so ParalaxPanSpeed cancels out. Example: location layer at
        /// multiplier 1 and x 0, location at x 400, so a layer with multiplier 0.5 moves by -200.
        /// </summary>
        public void CenterOnLocation(Transform location)
        {
            var locationLayer = GetLocationLayer();
            if (locationLayer != null)
            {
                var deltaDistance = (locationLayer.Layer.localPosition.x - location.localPosition.x) /
                                    (locationLayer.SpeedMultiplier * ParalaxPanSpeed);

                for (var i = 0; i < ParalaxLayers.Count; i++)
                {
                    var multiplier = ParalaxLayers[i].SpeedMultiplier;
                    float minX, maxX;
                    CalculateMaxPositions(multiplier, ParalaxLayers[i].OriginalXOffset, out minX, out maxX);
                    var layer = ParalaxLayers[i].Layer;
                    var yPos = layer.localPosition.y;
                    var zPos = layer.localPosition.z;

                    var delta = deltaDistance * ParalaxPanSpeed * ParalaxLayers[i].SpeedMultiplier;
                    var xPos = Mathf.Clamp(layer.localPosition.x + delta, minX, maxX);
                    layer.localPosition = new Vector3(xPos, yPos, zPos);
                }
            }
        }

        /// <summary>
        /// Returns the first layer flagged IsLocationLayer, or null when none is flagged, in which
        /// case both CenterOnLocation overloads do nothing.
        /// </summary>
        private ParalaxLayerEntry GetLocationLayer()
        {
            return ParalaxLayers.Find(x => x.IsLocationLayer == true);
        }
    }
}
