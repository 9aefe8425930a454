/*
 * Holds the state of one touch gesture as the gesture manager builds it: start and end screen
 * positions, their difference, distances, the raycast hits at the start and end points, and the
 * detected type. Reset clears positions, distances, type and the start hit, so a new touch doesn't
 * inherit the last one's values. Clone makes a separate object, so a finished gesture can be kept
 * while the live one goes on changing every frame.
 */
using System;
using UnityEngine;

namespace DorneBex.Utils.Gestures
{
    public class Gesture
    {
        //data members
        public float startDistance;
        public float endDistance;
        public float distanceDelta;
        
        public Vector2 startPosition = Vector2.zero;
        public Vector2 endPosition = Vector2.zero;
        public Vector2 positionDelta = Vector2.zero;

        /// <summary>
        /// NONE means no gesture is in progress; the manager resets to it on a frame with no
        /// touches.
        /// </summary>
        public Type type = Type.NONE;
        
        public RaycastHit raycastData;
        public RaycastHit endPointRaycastData;

        public enum Type
        {
            SwipeLeft,
            SwipeRight,
            SwipeUp,
            SwipeDown,

            Swipe, // This is a safety fallback just in case buildings and comb code relies on this event.

            PinchToZoom,

            Tap,
            DoubleTap,

            LongTouch,

            TouchStart,

            /// <summary>
            /// The manager never reports this type, so listeners only see the values above it.
            /// </summary>
            NONE
        };
        
        public Gesture()
        {
        }

        public void Reset()
        {
            startPosition = Vector2.zero;
            endPosition = Vector2.zero;
            positionDelta = Vector2.zero;

            startDistance = 0.0f;
            endDistance = 0.0f;
            distanceDelta = 0.0f;

            type = Type.NONE;

            raycastData = new RaycastHit();
        }

        public Gesture Clone()
        {
            return new Gesture()
            {
                startPosition = this.startPosition,
                endPosition = this.endPosition,
                positionDelta = this.positionDelta,
                startDistance = this.startDistance,
                endDistance = this.endDistance,
                distanceDelta = this.distanceDelta,
                type = this.type,
                raycastData = this.raycastData
            };
        }
    }
}
