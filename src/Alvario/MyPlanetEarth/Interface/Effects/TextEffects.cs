/*
 * Spawns fade-out text showing a translated string, either under a UI RectTransform or at a world
 * position. Each call loads the prefab asynchronously and creates and sets up the effect only once
 * the load completes.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Grids;
using JaldaVex;

namespace Alvario.MyPlanetEarth.Interface.Effects
{
    public class TextEffects
    {
        public static void SpawnFadeOutText(RectTransform transform, string key)
        {
            // Nothing appears until OnDone fires; the instance is parented under the given
            // transform.
            ResourceManager.Instance.LoadRessource<GameObject>("FX/FadeOutTextUI.prefab").OnDone += (x) =>
            {
                var fx = GameObject.Instantiate(x.Asset, transform).GetComponent<global::Effects.FadeOutText>();

                fx.Setup(TranslationManager.Instance.GetTranslation(key), transform);
            };
        }
        public static void SpawnFadeOutText(Vector3 position, string key)
        {
            ResourceManager.Instance.LoadRessource<GameObject>("FX/FadeOutText.prefab").OnDone += (x) =>
            {
                var fx = GameObject.Instantiate(x.Asset).GetComponent<global::Effects.FadeOutText>();

                fx.Setup(TranslationManager.Instance.GetTranslation(key), position);
            };
        }

        public static void SpawnPlacingError(Placeable placeable, PlacementValidationResult validationResult)
        {
            // A null placeable shows no text at all.
            if (placeable == null)
            {
                return;
            }

            // The message is placed 50 units above the placeable, with the key taken from the
            // validation result.
            SpawnFadeOutText(placeable.transform.position + new Vector3(0, 50, 0) ,validationResult.GetTranslationKey());
        }
    }
}
