/*
 * Fades a vehicle in when it appears and, on request, fades it out, removes it from VehicleManager
 * and destroys it. Both fades use the manager's transitionTime as their duration. Each fade
 * changes only the alpha of the base color, through a MaterialPropertyBlock on the child renderer.
 */
using System.Collections;
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Vehicles
{
    public enum VehicleType
    {
        Car,
        Truck
    }
    
    public class Vehicle : MonoBehaviour
    {
        public float speed = 6f;
        public float turnRatio = 0.6f;
        public float turnSpeedPercentage = 0.6f;
        [Header("Options")]
        [SerializeField] private VehicleType type;
        public VehicleType Type => type;
        
        public Waypoint currentWaypoint;

        [Header("Debugging")]
        public bool testTransition;

        private bool isRedirecting;
        public bool IsRedirecting { get => isRedirecting; set => isRedirecting = value; }

        private MeshRenderer rend;
        private int colorID;
        
        // Start is called before the first frame update
        void Start()
        {
            rend = GetComponentInChildren<MeshRenderer>();
            // Looks up the shader property ID once; both the color read and the property-block
            // writes use it.
            colorID = Shader.PropertyToID("_BaseColor");
            IsRedirecting = false;
            StartCoroutine(TransitionVisibility(0, VehicleManager.Instance.transitionTime));
        }

        /// <summary>
        /// The alpha lerps from Clamp01(start-target) to Clamp01(target-start). A fade-in (0, T)
        /// goes from 0 to Clamp01(T), and a fade-out (T, 0) goes from Clamp01(T) to 0. The loop
        /// runs for |start-target| seconds, and t rises by deltaTime over that span to about 1.
        /// Equal arguments skip the loop, so the division is never reached.
        /// </summary>
        public IEnumerator TransitionVisibility(float startingTime, float targetTime)
        {
            MaterialPropertyBlock block = new MaterialPropertyBlock();
            // RGB come from the material's base color, and only the alpha is rewritten each frame.
            Color tmpColor = rend.material.GetColor(colorID);
            float delta = Mathf.Abs(startingTime - targetTime), deltaTmp = delta, t = 0;
            while (delta > 0)
            {
                t += Time.deltaTime / deltaTmp;
                tmpColor = new Color(tmpColor.r, tmpColor.g, tmpColor.b, Mathf.Lerp(Mathf.Clamp01(startingTime-targetTime), Mathf.Clamp01(targetTime - startingTime), t));
                block.SetColor(colorID, tmpColor);
                if(rend)
                    rend.SetPropertyBlock(block);
                delta -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        public void FadeOut()
        {
            StartCoroutine(FadeOutRoutine());
        }
        private IEnumerator FadeOutRoutine()
        {
            StartCoroutine(TransitionVisibility(VehicleManager.Instance.transitionTime,0));
            // Waits the same duration as the fade, so the vehicle is invisible before it leaves
            // the manager and is destroyed.
            yield return new WaitForSeconds(VehicleManager.Instance.transitionTime);
            VehicleManager.Instance.RemoveVehicle(this);

            Destroy(gameObject);
        }
    }
}
