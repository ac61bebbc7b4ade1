/*
 * Runs before default-order scripts. On first entry it activates the manager, screen-effect canvas
 * and sound manager objects and keeps the manager alive across scene loads.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    [DefaultExecutionOrder(-1)]
    public class Entry : MonoBehaviour
    {
        [SerializeField]
        private GameObject _manager;
        [SerializeField]
        private GameObject _screenEffectCanvas;
        [SerializeField]
        private GameObject _soundManager;

        private void Awake()
        {
            // Once a GameManager exists, later scenes leave their own copies inactive. This avoids
            // creating a duplicate singleton.
            if(GameManager.Instance == null)
            {
                _manager.SetActive(true);
                _screenEffectCanvas.SetActive(true);
                _soundManager.SetActive(true);
                
                DontDestroyOnLoad(_manager);
            }
        }
    }
}
