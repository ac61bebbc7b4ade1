/*
 * Spawns highlight objects as children of UI buttons or buildings, tracks them in a shared list,
 * and tears them down when the highlighted thing is used. SpawnHighlighter creates and registers
 * each one, and SpawnHighlighterOneshot can also add a click listener that removes it.
 * HighlightButton and HighlightBuilding are entry points that pick the prefab and the trigger for
 * removal. The DestroyHighlighter overloads act only on objects still in the list, and
 * DestroyAllHighlighter empties it. The single manager is reached through Instance, which Awake
 * sets.
 */
using Alvario.MyPlanetEarth.Interactables;
using TMPro;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Manager
{
    public class HighlightingManager : MonoBehaviour
    {
        [Header("Prefabs")]
        [SerializeField]
        private GameObject tutorialBuildingHandPrefab;
        [SerializeField]
        private GameObject glowHighlightingPrefab;
        [SerializeField]
        private GameObject glowHighlightingBuildingPrefab;

        [SerializeField]
        private RuntimeAnimatorController bouncingAnimator;

        [Header("Runtime Values")]
        [SerializeField]
        private List<GameObject> highlighterList;

        /// <summary>
        /// Click listeners added by SetupHighlighterDestructionOnClick; the three-argument
        /// DestroyHighlighter acts only while its delegate is still in this list.
        /// </summary>
        List<UnityAction> destroyDelegates = new List<UnityAction>();
        private static HighlightingManager instance;
        public static HighlightingManager Instance { get { return instance; } }

        public List<GameObject> HighlighterList { get => highlighterList; private set => highlighterList = value; }

        public GameObject GlowHighlightingPrefab { get => glowHighlightingPrefab; }
        public GameObject TutorialBuildingHandPrefab { get => tutorialBuildingHandPrefab; }
        public GameObject GlowHighlightingBuildingPrefab { get => glowHighlightingBuildingPrefab; }

        private void Awake()
        {
            // The first manager to wake becomes Instance, and any later one throws, so only one
            // can exist in a scene.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                throw new DuplicateSingletonException();
            }
        }

        public GameObject SpawnHighlighter(GameObject highlightPrefab, Transform highlightedObject, HighlightAnimationTypes animation, float highlightScale = 1f, Vector3? pos = null)
        {
            var spawnedHighlighter = Instantiate(highlightPrefab, highlightedObject);

            // UI highlighters take pos as an anchored position relative to their parent's anchors,
            // with z dropped; other objects take it as a world position.
            if (pos != null)
            {
                if (spawnedHighlighter.GetComponent<RectTransform>() != null)
                {
                    spawnedHighlighter.GetComponent<RectTransform>().anchoredPosition = pos.Value;
                }
                else
                {
                    spawnedHighlighter.transform.position = pos.Value;
                }
            }

            HighlighterList.Add(spawnedHighlighter);
            // Scaling happens after parenting, so it multiplies the prefab's own local scale:
            // (1,1,1) with highlightScale 1.5 gives (1.5,1.5,1.5).
            spawnedHighlighter.transform.localScale *= highlightScale;

            return spawnedHighlighter;
        }

        public GameObject SpawnHighlighterOneshot(GameObject highlighter, Transform highlightedObject,
            HighlightAnimationTypes animation, Button button = null, float highlightScale = 1f, Vector3? pos = null)
        {
            var spawnedHighlighter = SpawnHighlighter(highlighter, highlightedObject, animation, highlightScale, pos);

            if (button != null)
            {
                SetupHighlighterDestructionOnClick(spawnedHighlighter, button);
            }

            return spawnedHighlighter;
        }

        public void HighlightButton(Button button)
        {
            SpawnHighlighterOneshot(GlowHighlightingPrefab, button.transform, HighlightAnimationTypes.Tap, button);
        }

        public void HighlightBuilding(Building building)
        {
            // No button is passed here, so removal is tied to the building's OnInteracted event
            // instead of a click.
            GameObject highlighter = SpawnHighlighterOneshot(GlowHighlightingBuildingPrefab, building.transform, HighlightAnimationTypes.Tap);

            Action onInteracted = null;
            // The handler refers to itself so it can unsubscribe, which is why it is declared as
            // null first; the highlighter is removed on the first interaction only.
            onInteracted = () => 
            {
                building.OnInteracted -= onInteracted;
                DestroyHighlighter(highlighter);
            };

            building.OnInteracted += onInteracted;
        }

        public void SetupHighlighterDestructionOnClick(GameObject highlighter, Button button)
        {
            UnityAction destroyHighlighter = null;
            // The delegate is passed to itself so DestroyHighlighter can remove that exact
            // listener and its entry in destroyDelegates.
            destroyHighlighter = () => DestroyHighlighter(highlighter, button, destroyHighlighter);
            destroyDelegates.Add(destroyHighlighter);

            button.onClick.AddListener(destroyHighlighter);
        }

        public void DestroyHighlighter(GameObject highlighter, Button button, UnityAction del)
        {
            // A delegate that was already handled only logs a warning, and nothing else happens.
            if(destroyDelegates.Contains(del))
            {
                destroyDelegates.Remove(del);
                button.onClick.RemoveListener(del);

                if (HighlighterList.Contains(highlighter))
                {
                    HighlighterList.Remove(highlighter);
                    if (highlighter != null)
                    {
                        Destroy(highlighter);
                        // Destroy is deferred to the end of the frame, so the transform can still
                        // be read here; this also removes any Animator on the highlighted parent.
                        if (highlighter.transform.parent.GetComponent<Animator>() != null)
                        {
                            Destroy(highlighter.transform.parent.gameObject.GetComponent<Animator>());
                        }
                    }
                }
            }
            else
            {
                Debug.LogWarning("Event still subscribed.");
            }

            
        }

        /// <summary>
        /// Used by HighlightBuilding, this overload skips the listener bookkeeping and touches only
        /// HighlighterList.
        /// </summary>
        public void DestroyHighlighter(GameObject highlighter)
        {
            if (HighlighterList.Contains(highlighter))
            {
                HighlighterList.Remove(highlighter);
                if (highlighter != null)
                {
                    if (highlighter.transform.parent.GetComponent<Animator>() != null)
                    {
                        Destroy(highlighter.transform.parent.gameObject.GetComponent<Animator>());
                    }

                    Destroy(highlighter);
                }
            }
        }

        /// <summary>
        /// Button listeners and destroyDelegates entries stay in place, so a later click removes
        /// its listener but finds nothing to destroy; parent Animators are left untouched.
        /// </summary>
        public void DestroyAllHighlighter()
        {
            foreach (var item in HighlighterList)
            {
                Destroy(item);
            }

            HighlighterList.Clear();
        }
    }
}
