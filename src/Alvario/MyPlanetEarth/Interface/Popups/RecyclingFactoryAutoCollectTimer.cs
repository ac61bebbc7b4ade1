/*
 * Writes a timer string into a text field; the caller formats it, as
 * RecyclingFactoryStorageView.GetTimerText does.
 */
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class RecyclingFactoryAutoCollectTimer : MonoBehaviour
    {
        [SerializeField] private TMP_Text _timerText;

        public void UpdateUI(string timerText)
        {
            _timerText.text = timerText;
        }
    }
}
