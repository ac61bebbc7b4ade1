using UnityEngine;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.ValueDisplayers
{
    /// <summary>
    /// Class used to display the current energy on the UI.
    /// </summary>
    public class EnergyValueDisplayer : ValueDisplayer
    {
        /// <summary>
        /// Checks the state of the energy
        /// and changes the color accordingly.
        /// </summary>
        public void TriggerColorCheck(int value = 0)
        {
            //Set the color according to the current state
            if (GameManager.Instance.GameValues.TotalRequiredEnergy.GetValue() < GameManager.Instance.GameValues.Energy.GetValue())
            {
                ValueText.color = Color.green;
            }
            else if (GameManager.Instance.GameValues.TotalRequiredEnergy.GetValue() > GameManager.Instance.GameValues.Energy.GetValue())
            {
                ValueText.color = Color.red;
            }
            else
            {
                ValueText.color = Color.yellow;
            }
        }
    }
}
