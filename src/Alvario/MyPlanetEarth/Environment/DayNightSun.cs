/*
 * Loops a light through the configured SunPhase assets without end. Start snaps to the first
 * phase, then a coroutine blends x rotation, colour and intensity from their current values to
 * each phase in turn.
 */
using System.Collections;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Environment.SunSettings;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Environment
{
    public class DayNightSun : MonoBehaviour
    {
        [Header("DayNightSun References")]
        [SerializeField] private Light light;

        [Header("DayNightSun Attributes")]
        [SerializeField] private List<SunPhase> phases = new List<SunPhase>();

        private Coroutine phaseCycleCoroutine;

        void Start()
        {
            // Needs at least one phase. The first phase's full rotation is applied here, but
            // transitions set only x and force the y and z angles to zero.
            transform.eulerAngles = phases[0].rotation;
            light.color = phases[0].color;
            light.intensity = phases[0].intensity;

            StartPhaseCycle();
        }

        private void StartPhaseCycle()
        {
            // Guards against starting a second coroutine that would drive the same transform and
            // light.
            if (phaseCycleCoroutine == null)
            {
                phaseCycleCoroutine = StartCoroutine(PhaseCycle());
            }
        }

        private void StopPhaseCycle()
        {
            if (phaseCycleCoroutine != null)
            {
                StopCoroutine(phaseCycleCoroutine);
                phaseCycleCoroutine = null;
            }
        }

        private IEnumerator PhaseCycle()
        {
            WaitForSeconds wait = new WaitForSeconds(0.01f);
            // A transition takes 3000 steps with at least 0.01 s between steps, so each phase
            // lasts about 30 s or more, depending on frame rate.
            float transitionDuration = 3000;
            float counter = 0.0f;

            while (true)
            {
                foreach (var phase in phases)
                {
                    counter = 0;

                    // Each transition starts from the values the previous one left, so wrapping
                    // back to phase 0 also blends.
                    var startXRotation = transform.eulerAngles.x;
                    var startColor = light.color;
                    var startIntensity = light.intensity;

                    // counter is a float that counts whole steps, so it reaches exactly 3000 and
                    // ends the loop; the last fraction applied is 2999/3000.
                    while (counter != transitionDuration)
                    {
                        transform.eulerAngles = new Vector3(Mathf.Lerp(startXRotation, phase.rotation.x, counter / transitionDuration), 0, 0);
                        light.color = Color.Lerp(startColor, phase.color, counter / transitionDuration);
                        light.intensity = Mathf.Lerp(startIntensity, phase.intensity, counter / transitionDuration);

                        counter++;
                        yield return wait;
                    }
                }
            }
        }
    }
}
