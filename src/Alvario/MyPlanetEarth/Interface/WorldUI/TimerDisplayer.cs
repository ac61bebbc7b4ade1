using TMPro;
using UnityEngine;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.WorldUI
{
    /// <summary>
    /// This class is responsible for displaying a timer on the UiWorldObject.
    /// </summary>
    public class TimerDisplayer : MonoBehaviour
    {
        [Header("TimerDisplayer References")]
        [SerializeField] private TextMeshProUGUI counterText;

        /// <summary>
        /// Sets up the timer displayer to the specified process.
        /// </summary>
        public void Setup(Process process)
        {
            process.OnTick += SetTime;
            process.OnFinish += Destroy;
            process.OnStop += Destroy;
            SetTime(process.CurrentValue);
        }
        
        /// <summary>
        /// This method is called when the process is finished or the process is stopped 
        /// and also destroys the attached game object.
        /// </summary>
        private void Destroy(Process process)
        {
            process.OnTick -= SetTime;
            process.OnFinish -= Destroy;
            Destroy(gameObject);
        }
        
        /// <summary>
        /// Sets the time of the time displayer.
        /// </summary>
        private void SetTime(float time)
        {
            counterText.text = Mathf.RoundToInt(time).ToString();
        }
    }
}
