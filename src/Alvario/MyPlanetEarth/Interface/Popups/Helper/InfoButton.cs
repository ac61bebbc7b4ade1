/*
 * Fills a button's four value readouts, one for money and three for the impact's ecology, economy
 * and social values, then adapts the layout to a display style. In the default style, any impact
 * readout whose value DecimalUtility reports as insignificant is hidden, the layout is shrunk and
 * the info text is hidden. Any other style keeps every readout and leaves the existing sizes
 * alone.
 */
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class InfoButton : MonoBehaviour
    {
        [SerializeField]
        private Button _button;
        [SerializeField]
        protected RectTransform _iconLayout;
        [SerializeField]
        protected RectTransform _border;
        [SerializeField]
        protected GameObject _valueDisplayPrefab;
        [SerializeField]
        protected TMP_Text _text;
        [SerializeField]
        protected GameObject _infoText;
        [SerializeField]
        protected InfoButtonValueDisplay _moneyDisplay;
        [SerializeField]
        protected InfoButtonValueDisplay _ecologyDisplay;
        [SerializeField]
        protected InfoButtonValueDisplay _economyDisplay;
        [SerializeField]
        protected InfoButtonValueDisplay _socialDisplay;

        public Button Button
        {
            get { return _button; }
        }

        public TMP_Text Text
        {
            get { return _text; }
        }

        public InfoButtonValueDisplay MoneyDisplay
        {
            get { return _moneyDisplay; }
        }
        
        public void Setup(int money, Impact impact, DisplayStyle style = DisplayStyle.DEFAULT)
        {
            _moneyDisplay.Setup(InfoButtonValueDisplay.Type.MONEY, money);
            _ecologyDisplay.Setup(InfoButtonValueDisplay.Type.ECOLOGY, impact.ecology);
            _economyDisplay.Setup(InfoButtonValueDisplay.Type.ECONOMY, impact.economy);
            _socialDisplay.Setup(InfoButtonValueDisplay.Type.SOCIAL, impact.social);

            // Nothing is reactivated here, so a readout hidden by one Setup stays hidden after a
            // later Setup, even in per-second style.
            if (style == DisplayStyle.DEFAULT) 
            {
                // The money readout is not part of these checks and stays visible whatever its
                // value.
                if (DecimalUtility.HasSignificance(impact.ecology) == false) 
                {
                    _ecologyDisplay.gameObject.SetActive(false);
                }
                if (DecimalUtility.HasSignificance(impact.social) == false) 
                {
                    _socialDisplay.gameObject.SetActive(false);
                }
                if (DecimalUtility.HasSignificance(impact.economy) == false) 
                {
                    _economyDisplay.gameObject.SetActive(false);
                }

                // These are fixed heights for the compact default layout: 140 for the icon row and
                // 90 for the border, keeping the current anchors.
                _iconLayout.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 140);
                _border.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 90);
                _infoText.SetActive(false);
            }
        }

        /// <summary>
        /// PER_SECOND is never tested directly; any style other than DEFAULT simply skips the
        /// hiding and resizing.
        /// </summary>
        public enum DisplayStyle
        {
            DEFAULT,
            PER_SECOND,
        }
    }
}
