/*
 * Shows the trend for a victory mission's category by subscribing UpdateUI to the matching
 * ecology, economy or social tick-change event of the game's impact loop. The display hides itself
 * when the mission has none of these categories. Setup and OnDestroy both clear earlier
 * subscriptions, so repeated setups don't stack handlers.
 */
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class TaskBarTrendDisplay : BNETrendDisplay
    {
        public void Setup(Popups.Helper.VictoryMission mission)
        {
            gameObject.SetActive(true);
            // Removing all three handlers first keeps a reused display from still reacting to its
            // previous mission's category.
            Unsubscribe();

            if (mission.IsEcologyMission())
            {
                GameManager.Instance.ImpactLoopProcess.OnEcologyTickChange += UpdateUI;
            }
            else if (mission.IsEconomyMission())
            {
                GameManager.Instance.ImpactLoopProcess.OnEconomyTickChange += UpdateUI;
            }
            else if (mission.IsSocialMission())
            {
                GameManager.Instance.ImpactLoopProcess.OnSocialTickChange += UpdateUI;
            }
            else
            {
                // The display stays hidden with no event subscribed.
                gameObject.SetActive(false);
            }
        }

        protected override float GetNegativeOrientationAngle()
        {
            return 0f;
        }

        /// <summary>
        /// The positive orientation is 180 degrees away from the negative one.
        /// </summary>
        protected override float GetPositiveOrientationAngle()
        {
            return -180f;
        }

        private void OnDestroy()
        {
            Unsubscribe();
        }

        private void Unsubscribe()
        {
            // This check skips unsubscribing when the impact loop is null.
            if (GameManager.Instance.ImpactLoopProcess != null)
            {
                GameManager.Instance.ImpactLoopProcess.OnEcologyTickChange -= UpdateUI;
                GameManager.Instance.ImpactLoopProcess.OnEconomyTickChange -= UpdateUI;
                GameManager.Instance.ImpactLoopProcess.OnSocialTickChange -= UpdateUI;
            }
        }
    }
}
