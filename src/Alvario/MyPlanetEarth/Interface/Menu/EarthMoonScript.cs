/*
 * Spins this object as the earth and orbits the moon transform around it while holding the moon
 * near a fixed radius. Each frame the moon first orbits freely and is then eased back toward that
 * radius at a capped speed.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Menu
{
    public class EarthMoonScript : MonoBehaviour
    {
        [Header("Attributes")]
        [SerializeField] private Vector3 earthRotationValue;
        [SerializeField] private Vector3 moonDirection;

        [SerializeField] private float moonRadius;
        [SerializeField] private float moonRadiusSpeed;
        [SerializeField] private float rotationSpeed;

        [Header("References")]
        [SerializeField] private Transform moon;

        [Header("Runtimevalues")]
        [SerializeField] private Vector3 desiredPosition;

        private void Start()
        {
            // Snaps the moon onto the sphere of moonRadius along its current direction, so the
            // first frame starts on the orbit.
            moon.position = (moon.position - transform.position).normalized * moonRadius + transform.position;
        }

        void Update()
        {
            transform.Rotate(earthRotationValue * Time.deltaTime);
            moon.RotateAround(transform.position, moonDirection, rotationSpeed * Time.deltaTime);
            desiredPosition = (moon.position - transform.position).normalized * moonRadius + transform.position;
            // MoveTowards moves at most moonRadiusSpeed units per second, so drift from the set
            // radius is corrected gradually rather than snapped.
            moon.position = Vector3.MoveTowards(moon.position, desiredPosition, Time.deltaTime * moonRadiusSpeed);
        }
    }
}
