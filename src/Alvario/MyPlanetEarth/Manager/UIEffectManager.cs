/*
 * Creates UI effect components on a shared screen-space overlay canvas and drives them with a
 * per-frame callback. CreateEffect builds the canvas on first use, adds the effect, subscribes to
 * its destruction event and starts the tick coroutine when the first effect is registered.
 * RemoveEffect undoes the subscription and stops the coroutine once the list is empty. Effects
 * hook OnFrameTick to update themselves after each frame while any are active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.Interface.Effects;

namespace Alvario.MyPlanetEarth.Manager {
    public class UIEffectManager : MonoBehaviour {

        /// <summary>
        /// Effects that are currently alive; when the count goes from zero to one the tick
        /// coroutine starts, and when it goes from one to zero the coroutine stops.
        /// </summary>
        [SerializeField] private List<BaseEffect> currentEffects = new List<BaseEffect>();
        [Header("UIEffectManager Runtimevalues")]
        [SerializeField] private Canvas effectCanvas;

        private Coroutine currentFrameTickCoroutine;

        private static UIEffectManager instance;
        public static UIEffectManager Instance { get { return instance; } }

        #region Setup
        /// <summary>
        /// The first instance to start becomes the singleton; any later instance throws instead of
        /// being destroyed.
        /// </summary>
        private void Start() {
            if (instance == null) {
                instance = this;
                return;
            }
            
            throw new DuplicateSingletonException();
        }

        public T CreateEffect<T>() where T : BaseEffect {
            if (effectCanvas == null) {
                effectCanvas = new GameObject("Effect Canvas").AddComponent<Canvas>();
                effectCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
                effectCanvas.sortingOrder = 98;
            }

            GameObject gameObject = new GameObject();
            gameObject.transform.SetParent(effectCanvas.transform);
            
            T effect = gameObject.AddComponent<T>();
            effect.Setup(this, effectCanvas.GetComponent<Canvas>());
            effect.OnGetDestroyed += RemoveEffect;
            currentEffects.Add(effect);

            // Only the first registered effect starts the coroutine, so adding a second effect
            // while one is running does nothing here.
            if (currentEffects.Count == 1) {
                StartFrameTickCoroutine();
            }

            return effect;
        }

        private void RemoveEffect(BaseEffect effect) {
            // Unsubscribing keeps a removed effect from calling back into this manager again.
            effect.OnGetDestroyed -= RemoveEffect;
            currentEffects.Remove(effect);

            if (currentEffects.Count == 0) {
                StopFrameTickCoroutine();
            }
        }

        private void StartFrameTickCoroutine() {
            if (currentFrameTickCoroutine != null) {
                Debug.Log("EffectCoroutine is already running");
                return;
            }

            currentFrameTickCoroutine = StartCoroutine(FrameTickCoroutine());
        }

        private void StopFrameTickCoroutine() {
            if (currentFrameTickCoroutine == null) {
                Debug.Log("EffectCoroutine isn't running");
                return;
            }

            StopCoroutine(currentFrameTickCoroutine);
            currentFrameTickCoroutine = null;
        }
        #endregion

        #region Frame Tick
        public Action OnFrameTick;

        private IEnumerator FrameTickCoroutine() {
            WaitForEndOfFrame wait = new WaitForEndOfFrame();
            
            while (currentEffects.Count > 0) {
                // Waits until the end of the frame, after rendering, before raising OnFrameTick.
                yield return wait;
                OnFrameTick?.Invoke();
            }
        }
        #endregion
    }
}
