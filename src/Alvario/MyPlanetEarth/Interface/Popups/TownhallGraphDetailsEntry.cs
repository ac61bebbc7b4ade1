/*
 * Shows one event record type's impact as a row with an icon, a translated name and ecology,
 * social and economy texts. It keeps the impact so that a parent view can add the rows up for each
 * BNE type.
 */
using Lean.Localization;
using TMPro;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallGraphDetailsEntry : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TMP_Text _name;
        [SerializeField] private TMP_Text _ecologyImpact;
        [SerializeField] private TMP_Text _socialImpact;
        [SerializeField] private TMP_Text _economyImpact;

        /// <summary>
        /// Set by Setup and read by GetTotalBNEValue, so before Setup runs that method reads a
        /// default Impact.
        /// </summary>
        private Impact _impact;

        public void Setup(EventDataRecordType type, Impact impact)
        {
            _impact = impact;
            type.LoadIcon(_icon);
            _name.text = type.GetTranslation();
            impact.ecology.SetBNEText(_ecologyImpact);
            impact.social.SetBNEText(_socialImpact);
            impact.economy.SetBNEText(_economyImpact);
        }

        public float GetTotalBNEValue(BNEType type)
        {
            // Each known type returns the matching Impact component, and any other type
            // contributes 0.
            switch (type)
            {
                case BNEType.ECOLOGY:
                    return _impact.ecology;
                case BNEType.SOCIAL:
                    return _impact.social;
                case BNEType.ECONOMY:
                    return _impact.economy;
                default:
                    return 0;
            }
        }
    }
}
