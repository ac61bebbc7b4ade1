/*
 * A toggle tab for one impact category. Setup loads the icon and, if the category has entries,
 * wires the button to Toggle. If it has none, the tab is marked inactive and greyed out with no
 * listener. Setting Active tells the details view to add or remove the category and recolours the
 * icon.
 */
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallImpactsCategoryTab : MonoBehaviour
    {
        [SerializeField] private TownhallImpactsCategoryType _type;
        [SerializeField] private TownhallImpactsDetailsView _detailsView;
        [SerializeField] private Button _button;
        [SerializeField] private Image _icon;
        [SerializeField] private Color _activeColor;
        [SerializeField] private Color _inactiveColor;
        /// <summary>
        /// Starts true, so a category with entries is active after Setup without going through the
        /// setter; the details view is not notified at that point.
        /// </summary>
        private bool _active = true;

        public TownhallImpactsCategoryType CategoryType => _type;

        public bool Active
        {
            get
            {
                return _active;
            }

            set
            {
                _active = value;
                OnValueChanged();
            }
        }

        public void Setup()
        {
            _type.LoadIcon(_icon);
            if (_type.HasEntries())
            {
                _button.onClick.AddListener(Toggle);
                UpdateColor();
            }
            else
            {
                // Writes the field directly rather than the property, so the setter does not call
                // RemoveCategory on the details view for an empty category.
                _active = false;
                _icon.color = Colors.GetDeactivatedColor(1f);
            }
        }


        private void Toggle()
        {
            // The setter runs first, so the details view already holds the category when ScrollTo
            // is called.
            Active = !Active;

            if (_active)
            {
                _detailsView.ScrollTo(_type);
            }
        }

        private void OnValueChanged()
        {
            if (_active)
            {
                _detailsView.AddCategory(_type);
            }
            else
            {
                _detailsView.RemoveCategory(_type);
            }

            UpdateColor();
        }

        private void UpdateColor()
        {
            _icon.color = Active ? _activeColor : _inactiveColor;
        }
    }
}
