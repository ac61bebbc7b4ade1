using UnityEngine;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.ValueDisplayers
{
    /// <summary>
    /// Class used to display the current population on the UI.
    /// </summary>
    public class PopulationValueDisplayer : ValueDisplayer
    {
        /// <summary>
        /// Checks the state of the population
        /// and changes the color accordingly.
        /// </summary>
        public void TriggerColorCheck(int value = 0)
        {
            //Set the color according to the current state
            if (GameManager.Instance.GameValues.Population.GetValue() < GameManager.Instance.GameValues.Workplaces.GetValue())
            {
                ValueText.color = Color.red;
            }
            else if (GameManager.Instance.GameValues.Population.GetValue() > GameManager.Instance.GameValues.Workplaces.GetValue())
            {
                ValueText.color = Color.yellow;
            }
            else
            {
                ValueText.color = Color.green;
            }
        }
    }
}
