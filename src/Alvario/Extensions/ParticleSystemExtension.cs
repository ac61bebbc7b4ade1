/*
 * Toggle particle emission and read or set its rate over time through the EmissionModule and
 * MinMaxCurve structs.
 */
using UnityEngine;

namespace Alvario.Extensions
{
    public static class ParticleSystemExtension
    {
        public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
        {
            // The module is a struct view that writes through to the particle system, so setting a
            // property on this local copy takes effect.
            ParticleSystem.EmissionModule emission = particleSystem.emission;
            emission.enabled = enabled;
        }
        
        public static float GetEmissionRate(this ParticleSystem particleSystem)
        {
            return particleSystem.emission.rateOverTime.constantMax;
        }
        
        public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
        {
            ParticleSystem.EmissionModule emission = particleSystem.emission;
            // MinMaxCurve is a plain struct copy, so it must be assigned back; only constantMax
            // changes, and GetEmissionRate reads only that value.
            var emissionCurve = emission.rateOverTime;
            emissionCurve.constantMax = emissionRate;
            emission.rateOverTime = emissionCurve;
        }
    }
}
