/*
 * Plays a short UI animation for a building's ecology, social or economy impact. An icon pops out
 * near the building's screen position, drifts by a random offset, then flies to the HUD's impact
 * target, which pulses when the icon arrives. The static Play overloads spawn one ImpactEffectUI
 * prefab per significant impact value, each loaded asynchronously and given a single nonzero
 * impact so the sprite chooser picks that category. Each instance loads its icon prefab and
 * sprite, spawns one icon, and destroys its own game object once its icon list empties.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Effects
{
    public class ImpactEffectUI : MonoBehaviour
    {
        /// <summary>
        /// These fields are serialized so they can be inspected, but Setup assigns them at runtime.
        /// </summary>
        [Header("Runtimevalues")]
        [SerializeField]private Transform target;
        [SerializeField]private Transform parent;
        [SerializeField]private string spriteName;
        /// <summary>
        /// Holds the icons still in flight. When the last one is removed, the whole effect object
        /// is destroyed.
        /// </summary>
        [SerializeField] List<GameObject> icons = new List<GameObject>();

        /// <summary>
        /// minOffset and maxOffset bound the random drift on each axis in screen units;
        /// LoadImpactUIEffect passes -200 and 200. When parent is null, the HUD transform is used.
        /// </summary>
        public void Setup(Vector2 startPosition, float ecologyImpact, float socialImpact, float economyImpact, float minOffset, float maxOffset, Transform parent = null)
        {
            target = HUD.Instance.ImpactEffectTarget;
            // The sprite name is chosen before the coroutine starts, because the coroutine loads
            // the icon by this name.
            spriteName = GetImpactEffectSpriteName(ecologyImpact, socialImpact, economyImpact);

            if (parent == null)
            {
                this.parent = HUD.Instance.transform;
            }
            else 
            {
                this.parent = parent;
            }

            // The coroutine reads target, parent and spriteName, so they must be assigned above
            // before it starts.
            StartCoroutine(StartCollectEffect(startPosition, minOffset, maxOffset));
        }


        protected virtual IEnumerator StartCollectEffect(Vector2 startPosition, float minOffset, float maxOffset)
        {
            GameObject effectPrefab = null;
            Sprite sprite = null;

            Vector2 spawnPosition = startPosition;
            WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

            // Both loads start at once and report through callbacks that fill the captured locals.
            // The coroutine waits on those locals rather than on the load operations themselves.
            ResourceManager.Instance.LoadRessource<GameObject>("Effects/UiSprite.prefab").OnDone += (AssetLoadOperation<GameObject> objPrefab) =>
            {
                effectPrefab = objPrefab.Asset;
            };

            IconLoader.LoadIcon(spriteName).OnDone += (AssetLoadOperation<Sprite> loadedSprite) =>
            {
                sprite = loadedSprite.Asset;
            };

            // Polls every frame until both callbacks have delivered non-null assets. The order in
            // which the loads finish doesn't matter.
            yield return new WaitUntil(() => effectPrefab != null && sprite != null);
            GameObject effect = Instantiate(effectPrefab, parent.transform);
            effect.GetComponent<Image>().overrideSprite = sprite;
            effect.transform.position = spawnPosition;
            // The icon starts at zero scale, so the DOScale below grows it in over 0.5s alongside
            // the drift.
            effect.transform.localScale = Vector3.zero;

            effect.transform.DOScale(1f, 0.5f); //Scale to normal
            // Example: with -200 and 200, the icon settles anywhere in a 400 by 400 square centred
            // on the spawn point. The flight to the target starts only after this 0.5s move
            // completes.
            effect.transform.DOMove(spawnPosition + new Vector2(Random.Range(minOffset,
                maxOffset), Random.Range(minOffset, maxOffset)), 0.5f).OnComplete(() =>
                {
                    StartMoveToStorageIcon(effect);
                });

            // The icon is added while its tweens are still running, so the list holds it by the
            // time its 1.5s path ends in EffectDestroyCallback.
            icons.Add(effect);
            yield return waitForEndOfFrame;
        }

        private string GetImpactEffectSpriteName(float ecologyImpact, float socialImpact, float economyImpact) 
        {
            // Checks ecology, then economy, then social, and returns the first significant value.
            // For example, (0, 0, -3) gives "IcnEconomy_Minus" if HasSignificance holds for -3.
            // Play passes only one nonzero value, so for it the order has no effect.
            if (ecologyImpact.HasSignificance())
            {
                return (ecologyImpact > 0) ? "IcnEcology_Plus" : "IcnEcology_Minus";
            }

            if (economyImpact.HasSignificance())
            {
                return (economyImpact > 0) ? "IcnEconomy_Plus" : "IcnEconomy_Minus";
            }

            if (socialImpact.HasSignificance())
            {
                return (socialImpact > 0) ? "IcnSocial_Plus" : "IcnSocial_Minus";
            }

            // Null is returned when none of the three values is significant.
            return null;
        }

        private void StartMoveToStorageIcon(GameObject obj)
        {
            // Ease.InQuart starts slowly and accelerates, reaching the target after 1s.
            obj.transform.DOMove(target.position, 1f).SetEase(Ease.InQuart).OnComplete(() =>
                 {
                     EffectDestroyCallback(obj);
                 }
            );
        }

        void EffectDestroyCallback(GameObject obj)
        {
            icons.Remove(obj);
            Destroy(obj);

            // The target pulses to 1.2 scale over 0.1s, then back to 1 over 0.1s. Overlapping
            // arrivals from other instances each start their own pulse.
            target.DOScale(1.2f, 0.1f).OnComplete(() =>
            {
                target.DOScale(1f, 0.1f);
            });

            // Each instance spawns a single icon per Setup, so this normally destroys the effect
            // object when that icon arrives.
            if (icons.Count == 0)
            {
                Destroy(gameObject);
            }
        }

        public static void PlayImpactUIEffect(Building target)
        {
            if (target == null)
            {
                return;
            }

            // Uses the building's upgraded impact values as computed by BuildingsTemplate.
            Play(target.transform.position, BuildingsTemplate.GetUpgradedImpactEcology(target), BuildingsTemplate.GetUpgradedImpactSocial(target), BuildingsTemplate.GetUpgradedImpactEconomy(target));
        }

        public static void Play(Building target, float ecologyImpact, float socialImpact, float economyImpact)
        {
            if (target == null)
            {
                return;
            }

            Play(target.transform.position, ecologyImpact, socialImpact, economyImpact);
        }


        /// <summary>
        /// Spawns up to three separate effects, one per significant value, with the other two
        /// values passed as zero.
        /// </summary>
        public static void Play(Vector3 position, float ecologyImpact, float socialImpact, float economyImpact)
        {
            //Play Ecology-Impact
            if (ecologyImpact.HasSignificance())
            {
                LoadImpactUIEffect(position, ecologyImpact, 0, 0);
            }

            //Play Social-Impact
            if (socialImpact.HasSignificance())
            {
                LoadImpactUIEffect(position, 0, socialImpact, 0);
            }

            //Play Economy-Impact
            if (economyImpact.HasSignificance())
            {
                LoadImpactUIEffect(position, 0, 0, economyImpact);
            }
        }


        private static void LoadImpactUIEffect(Vector3 position, float ecologyImpact, float socialImpact, float economyImpact)
        {
            ResourceManager.Instance.LoadRessource<GameObject>("Effects/ImpactEffectUI.prefab").OnDone += (AssetLoadOperation<GameObject> x) => {
                GameObject obj = Instantiate(x.Asset);
                ImpactEffectUI impactEffect = obj.GetComponent<ImpactEffectUI>();
                // The world position is converted to a screen point because the icon lives under
                // the HUD. No parent is passed, so Setup places the icon under
                // HUD.Instance.transform.
                impactEffect.Setup(GameManager.Instance.Camera.WorldToScreenPoint(position), ecologyImpact, socialImpact, economyImpact, -200f, 200f);
            };
        }
    }
}
