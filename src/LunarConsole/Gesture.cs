/*
 * Lists recognised gestures; only a downward swipe is defined.
 */
using UnityEngine;

namespace LunarConsole
{
    public enum Gesture
    {
        SwipeDown
    }
}
