/*
 * Shows impact icons above an object. Play loads the impact effect prefab asynchronously, spawns
 * it as a child placed on top of the target, and calls Setup on the copy. Setup picks one icon
 * material per impact value that DecimalUtility.HasSignificance accepts, choosing the plus or
 * minus variant by sign. EffectOneshot then loads that material, assigns it to the particle
 * renderer, plays it, and destroys the whole effect object three seconds later.
 */
using System.Collections;
using JaldaVex;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Effects
{
    public class ImpactEffect : MonoBehaviour
    {
        /// <summary>
        /// Material name parts; EffectOneshot turns ECO_PLUS, for example, into the asset path
        /// FX/Icn_Eco_plus.mat.
        /// </summary>
        public class ImpactSymbol
        {
            public const string ECO_PLUS = "Eco_plus";
            public const string ECO_MINUS = "Eco_minus";
            public const string FIN_PLUS = "Fin_plus";
            public const string FIN_MINUS = "Fin_minus";
            public const string SOCIAL_PLUS = "Social_plus";
            public const string SOCIAL_MINUS = "Social_minus";
        }

        [Header("ImpactEffect References")]
        [SerializeField] private ParticleSystem particleSystem;

        /// <summary>
        /// Checks run in the order ecology, economy, social, which differs from the parameter
        /// order. Each passing value starts its own asynchronous load, so up to three oneshots can
        /// act on the same particle system.
        /// </summary>
        public void Setup(float ecologyImpact, float socialImpact, float economyImpact)
        {
            if (DecimalUtility.HasSignificance(ecologyImpact))
            {
                // Only strictly positive values get the plus icon; any other significant value
                // gets the minus icon.
                var materialName = ecologyImpact > 0 ? ImpactSymbol.ECO_PLUS : ImpactSymbol.ECO_MINUS;
                EffectOneshot(materialName);
            }

            if (DecimalUtility.HasSignificance(economyImpact))
            {
                var materialName = economyImpact > 0 ? ImpactSymbol.FIN_PLUS : ImpactSymbol.FIN_MINUS;
                EffectOneshot(materialName);
            }

            if (DecimalUtility.HasSignificance(socialImpact))
            {
                var materialName = socialImpact > 0 ? ImpactSymbol.SOCIAL_PLUS : ImpactSymbol.SOCIAL_MINUS;
                EffectOneshot(materialName);
            }
        }

        public void EffectOneshot(string materialName)
        {
            // Loading is asynchronous, so the material is applied and the system played only when
            // OnDone fires. Each callback assigns to the one shared renderer, restarts it, and
            // starts its own three-second SelfDestroy.
            ResourceManager.Instance.LoadRessource<Material>("FX/Icn_" + materialName + ".mat").OnDone += 
            (sprite) => {

                particleSystem.GetComponent<ParticleSystemRenderer>().sharedMaterial = sprite.Asset;
                particleSystem.Play();

                StartCoroutine(SelfDestroy(3));
            };
        }

        private IEnumerator SelfDestroy(float time)
        {
            yield return new WaitForSeconds(time);
            Destroy(gameObject);
        }

        public static void Play(Building target, float ecologyImpact, float socialImpact, float economyImpact)
        {
            if(target == null)
            {
                return;
            }

            // The Building overload does its own null check and then forwards its GameObject.
            Play(target.gameObject, ecologyImpact, socialImpact, economyImpact);
        }

        public static void Play(GameObject target, float ecologyImpact, float socialImpact, float economyImpact)
        {
            if (target == null)
            {
                return;
            }

            ResourceManager.Instance.LoadRessource<GameObject>("FX/ImpactEffect.prefab").OnDone += 
            (effect) => {
                // Parenting the copy to the target makes it follow the target and be destroyed
                // along with it.
                var copy = Instantiate(effect.Asset, target.transform);
                // Keeps the target's x and z but lifts the effect to the top of the target's
                // BoxCollider bounds; without a BoxCollider it sits at the target's pivot height.
                copy.transform.position = new Vector3(target.transform.position.x, target.GetComponent<BoxCollider>() != null ? target.GetComponent<BoxCollider>().bounds.max.y : target.transform.position.y, target.transform.position.z);
                copy.GetComponent<ImpactEffect>().Setup(ecologyImpact, socialImpact, economyImpact);
            };
        }
    }
}
