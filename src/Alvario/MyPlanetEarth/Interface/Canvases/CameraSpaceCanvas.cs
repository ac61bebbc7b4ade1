/*
 * Sets the attached Canvas to screen-space-camera rendering in Awake and points it at the camera
 * held by the GameManager singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Canvases
{
    public class CameraSpaceCanvas : MonoBehaviour
    {
        private void Awake()
        {
            GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            GetComponent<Canvas>().worldCamera = GameManager.Instance.Camera;
        }
    }
}
