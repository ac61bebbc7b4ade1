/*
 * Shows the city's trash increase rate next to the recycling or burn rate that applies to the
 * given building. When burning is enabled and the building is not paused, it also animates two
 * fill images in endless loops. Setup stores the building first because GetTrashBurnRate and
 * CanAnimate both read it.
 */
using DG.Tweening;
using TMPro;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TrashRecyclingVisualization : MonoBehaviour
    {
        [SerializeField] private Image _trashIncreaseFill;
        [SerializeField] private Image _trashRecycleFill;
        [SerializeField] private TMP_Text _trashIncreaseRateText;
        [SerializeField] private TMP_Text _trashRecyclingRateText;

        private Building _building;

        public void Setup(Building building)
        {
            // A null building leaves the texts and the fills untouched.
            if (building == null)
            {
                return;
            }

            _building = building;

            float trashIncrease = GameManager.Instance.GameValues.TrashIncreaseRate.GetValue();
            float trashBurn = GetTrashBurnRate();
            // Each rate is truncated and then formatted to two decimal places.
            _trashIncreaseRateText.text = trashIncrease.Truncate().ToString("0.00") + " L/s";
            _trashRecyclingRateText.text = trashBurn.Truncate().ToString("0.00") + " L/s";

            if (CanAnimate())
            {
                Animate(_trashIncreaseFill, Vector3.right);
                Animate(_trashRecycleFill, Vector3.up);
            }
        }

        private void Animate(Image image, Vector3 scaleDirection)
        {
            // The fill starts at zero along the given axis, for example (0,1,1) for Vector3.right,
            // and grows to full scale over 8 seconds. SetLoops(-1) repeats this forever.
            image.transform.localScale = Vector3.one - scaleDirection;
            var seq = DOTween.Sequence();
            seq.Insert(0, image.transform.DOScale(1, 8));
            seq.SetLoops(-1);
        }

        /// <summary>
        /// Animation needs burning to be enabled and the building not to be paused.
        /// </summary>
        private bool CanAnimate()
        {
            if (!TrashCycle.IsBurningEnabled())
            {
                return false;
            }
            if (_building.IsPaused())
            {
                return false;
            }
            return TrashCycle.IsBurningEnabled() && !_building.IsPaused();
        }


        private float GetTrashBurnRate()
        {
            TrashRecycleRateValue rate = GameManager.Instance.GameValues.TrashRecycleRate;

            // A RecyclingFactory uses the recycling factory rate, and any other building uses the
            // burn factory rate.
            if (_building is Interactables.Buildings.RecyclingBuildings.RecyclingFactory)
            {
                return rate.RecyclingFactoryRate;
            }

            return rate.TrashBurnFactoryRate;
        }
    }
}
