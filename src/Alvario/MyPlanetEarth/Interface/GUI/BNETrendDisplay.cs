using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class BNETrendDisplay : MonoBehaviour
    {
        [SerializeField] private Sprite _trendArrow;
        [SerializeField] private Sprite _neutralIcon;
        [SerializeField] private Image _image;

        /// <summary>
        /// Update the UI depending on the latest score.
        /// </summary>
        /// <param name="oldValue">Old value from last tick.</param>
        /// <param name="newValue">New value from last tick.</param>
        public void UpdateUI(float oldValue, float newValue)
        {
            if (gameObject == null || _image == null) return;
            float diff = newValue - oldValue;
            if (Mathf.Abs(newValue - oldValue) < 0.001)
            {
                SetNeutralIcon();
                return;
            }
            SetArrowIcon(diff < 0);
        }

        /// <summary>
        /// Set the neutral icon.
        /// </summary>
        private void SetNeutralIcon()
        {
            _image.sprite = _neutralIcon;
            _image.color = Color.white;
            _image.rectTransform.rotation = Quaternion.identity;
            _image.rectTransform.pivot = Vector2.one * 0.5f;
        }

        /// <summary>
        /// Set the arrow icon.
        /// </summary>
        /// <param name="negative">True if the value is negative, false otherwise.</param>
        private void SetArrowIcon(bool negative)
        {
            _image.sprite = _trendArrow;
            _image.color = negative ? Colors.GetNegativeColor() : Colors.GetPositiveColor();
            _image.rectTransform.rotation = negative ? Quaternion.Euler(0f, 0f, GetNegativeOrientationAngle()) : Quaternion.Euler(0f, 0f, GetPositiveOrientationAngle());
            _image.rectTransform.pivot = new Vector2(0.6f, 0.5f);
        }

        /// <summary>
        /// Get the angle from which the arrow is pointing downwards.
        /// </summary>
        /// <returns>Orientation angle.</returns>
        protected virtual float GetNegativeOrientationAngle()
        {
            return 90f;
        }

        /// <summary>
        /// Get the angle from which the arrow is pointing upwards.
        /// </summary>
        /// <returns>Orientation angle.</returns>
        protected virtual float GetPositiveOrientationAngle()
        {
            return -90f;
        }
    }
}
