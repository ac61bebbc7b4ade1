/*
 * Runs an endless loop that picks a random weather prefab from a serialized list at random
 * intervals, spawns it, keeps it for a random duration and then destroys it. Awake sets up the
 * singleton, finds the object tagged MainCamera to use as the player and starts the loop once; a
 * duplicate destroys its own GameObject. This manager keeps only one spawned effect at a time, and
 * currentEffect is null between effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager {
    public class WeatherManager : MonoBehaviour {

        [SerializeField] private List<WeatherEffect> weatherEffects = new List<WeatherEffect>();
        [Header("WeatherManager Attributes")]
        [SerializeField] private float minTimeBetweenEffects;
        [SerializeField] private float maxTimeBetweenEffects;

        [Header("WeatherManager Runtimevalues")]
        [SerializeField] private GameObject player;
        [SerializeField] private WeatherEffect currentEffect;
        /// <summary>
        /// Per-effect settings edited in the Inspector; the duration is in seconds and is drawn
        /// between minDuration and maxDuration.
        /// </summary>
        [System.Serializable]
        public class WeatherEffect {
            public string name;
            public float minDuration;
            public float maxDuration;
            public GameObject effect;
            public bool attacheToPlayer;
        }

        private static WeatherManager instance;
        private Coroutine randomWeatherGenerationCoroutine;

        public static WeatherManager Instance { get { return instance; } }

        #region Setup
        private void Awake() {
            if (Instance == null) {
                instance = this;
                player = GameObject.FindWithTag("MainCamera");
                StartRandomWeatherGeneration();
            } else {
                Destroy(gameObject);
            }
        }

        private void StartRandomWeatherGeneration() {
            // The null check keeps a second call from starting a parallel loop.
            if (randomWeatherGenerationCoroutine == null) {
                randomWeatherGenerationCoroutine = StartCoroutine(RandomWeatherGeneration());
            }
        }

        private IEnumerator RandomWeatherGeneration() {
            while (true) {
                yield return new WaitForSeconds(Random.Range(minTimeBetweenEffects, maxTimeBetweenEffects));

                // The int overload of Random.Range excludes the upper bound, so any index from 0
                // to Count-1 can be picked; the list must be non-empty.
                currentEffect = weatherEffects[Random.Range(0, weatherEffects.Count)];
                GameObject spawnedEffect = Instantiate(currentEffect.effect);

                //If the effect is attached to the player, it is parented to the player with a fixed offset.
                if (currentEffect.attacheToPlayer) {
                    spawnedEffect.transform.SetParent(player.transform);
                    spawnedEffect.transform.localPosition = new Vector3(0, 1f, 0);
                }

                yield return new WaitForSeconds(Random.Range(currentEffect.minDuration, currentEffect.maxDuration));

                Destroy(spawnedEffect);
                currentEffect = null;
            }
        }
        #endregion
    }
}
