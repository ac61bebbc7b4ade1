/*
 * Each frame, places this object behind the earth as seen from the game manager's camera, facing
 * away from that camera.
 */
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Menu
{
    public class Atmosphere : MonoBehaviour
    {
        [Header("References")]
        [SerializeField] private Earth earth;
        
        private Camera cam;
        
        void Start()
        {
            cam = GameManager.Instance.Camera;
        }

        void Update()
        {
            var dir = earth.transform.position - cam.transform.position;
            // Adding dir puts this object as far beyond the earth as the camera is in front of it.
            transform.position = earth.transform.position + dir;
            transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
