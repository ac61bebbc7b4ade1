/*
 * Fills a townhall statistics popup: Setup initialises the two child displays, then writes the
 * planet's lifetime in whole minutes. The wording is chosen by whether the game is over.
 */
using TMPro;
using UnityEngine;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallStatisticsView : MonoBehaviour
    {
        [SerializeField]
        private StatisticsBNEDisplay _statisticsBNEDisplay;
        [SerializeField]
        private TownhallStatisticsDisplay _statisticsDisplay;
        [SerializeField]
        private TMP_Text _planetLifetimeText;

        public void Setup()
        {
            _statisticsBNEDisplay.Setup();
            _statisticsDisplay.Setup();
            SetupPlanetLifetime();
        }

        private void SetupPlanetLifetime()
        {
            // Integer division by 60 drops the remainder, so a TotalGameTime of 125 yields 2.
            int minutesPlanetSurvived = GameManager.Instance.TotalGameTime / 60;
            bool isGameOver = GameOverManager.Instance.IsGameOver();
            // Both branches pass the same minute value as the translation's only argument; only
            // the translation key differs.
            if (isGameOver)
            {
                _planetLifetimeText.text = TranslationManager.Instance.GetTranslation("TownhallDetailsPlanetSurviveTime", new string[] { minutesPlanetSurvived.ToString() });
            }
            else
            {
                _planetLifetimeText.text = TranslationManager.Instance.GetTranslation("TownhallDetailsPlanetLifetime", new string[] { minutesPlanetSurvived.ToString() });
            }
            
        }
    }
}
