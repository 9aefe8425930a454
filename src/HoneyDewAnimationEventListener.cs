/*
 * Provides an empty OnShowAnimationEnded method; calling it has no effect.
 */
namespace DorneBex
{
    using UnityEngine;

    public class HoneyDewAnimationEventListener : MonoBehaviour
    {
        public void OnShowAnimationEnded()
        {

        }
    }
}
