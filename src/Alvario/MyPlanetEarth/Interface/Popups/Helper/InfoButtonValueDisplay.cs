/*
 * Shows one value next to a type icon. Setup writes the text and picks the sprite listed for the
 * type, and tints the icon and text with the negative color when the value counts as negative.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class InfoButtonValueDisplay : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private TMP_Text _text;
        [SerializeField]
        private List<ValueDisplaySprite> _sprites;

        public enum Type
        {
            MONEY,
            SOCIAL,
            ECOLOGY,
            ECONOMY
        }

        [Serializable]
        public class ValueDisplaySprite
        {
            [SerializeField]
            public Type type;
            [SerializeField]
            public Sprite sprite;
        }

        public void Setup(Type type, int value)
        {
            _text.text = value.ToString();
            
            SetupIcon(type, value);
        }
        /// <summary>
        /// Uses two fixed decimals in the current culture, so 0.5f gives "0.50".
        /// </summary>
        public void Setup(Type type, float value)
        {
            _text.text = value.ToString("0.00");
            
            SetupIcon(type, value);
        }

        /// <summary>
        /// Changes only the text; the icon and colors keep whatever the last Setup set.
        /// </summary>
        public void UpdateUI(int value)
        {
            _text.text = value.ToString();
        }

        private void SetupIcon(Type type, float value)
        {
            // If several entries share the type, the last one wins. The 1.5 aspect ratio is
            // applied whenever the list holds any MONEY entry, whatever type is being shown.
            foreach (ValueDisplaySprite sprite in _sprites)
            {
                if (sprite.type == type)
                {
                    _icon.overrideSprite = sprite.sprite;
                }

                if (sprite.type == Type.MONEY)
                {
                    _icon.GetComponent<AspectRatioFitter>().aspectRatio = 1.5f;
                }
            }

            // && binds before ||, so money counts as negative at zero or below and other types
            // only below zero; money 0 is tinted but ecology 0 is not.
            if (type == Type.MONEY && value <= 0 || value < 0)
            {
                _icon.color = Colors.GetNegativeColor();
                _text.color = Colors.GetNegativeColor();
            }   
        }
    }
}
