/*
 * Clears every click listener on the referenced button when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class InteractionButton : MonoBehaviour
    {
        [Header("InteractionButton References")]
        [SerializeField] private Button button;
        private void Start()
        {
            button.onClick.RemoveAllListeners();
        }
    }
}
