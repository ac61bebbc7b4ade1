/*
 * Forwards Unity's renderer visibility callbacks to two public actions. With no subscriber, the
 * null-conditional invoke does nothing.
 */
using System;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Helper
{
    public class VisibleEventBehaviour : MonoBehaviour
    {
        public Action OnBecomeVisible;
        public Action OnBecomeInvisible;

        private void OnBecameVisible()
        {
            OnBecomeVisible?.Invoke();
        }

        private void OnBecameInvisible()
        {
            OnBecomeInvisible?.Invoke();
        }
    }
}
