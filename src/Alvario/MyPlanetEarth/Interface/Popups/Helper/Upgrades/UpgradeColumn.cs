/*
 * Shows one column of upgrade elements. Setup discards the previous elements and hides the column
 * when it gets no data. Otherwise it instantiates one element per item in ascending
 * DisplayPosition order and forces an immediate layout rebuild. UpgradeElements exposes the
 * created elements so that callers can find them, highlight them and connect them.
 */
using System.Collections.Generic;
using System.Linq;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeColumn : MonoBehaviour
    {
        [SerializeField]
        private GameObject _contentLayout;
        [SerializeField]
        private GameObject _upgradeElementPrefab;

        private List<UpgradeViewData> _data;

        private readonly List<UpgradeElement> _upgradeElements = new List<UpgradeElement>();

        public List<UpgradeElement> UpgradeElements => _upgradeElements;

        public void Setup(List<UpgradeViewData> data)
        {
            // The list and the child objects are cleared together so they stay in step; null or
            // empty input still removes old content before the column is hidden.
            _upgradeElements.Clear();
            UIUtility.ClearContent(_contentLayout);

            if (data == null || !data.Any())
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);
            _data = SortByDisplayPosition(data);
            _data.ForEach(element => AddUpgradeElement(element));
            // The immediate rebuild means element positions are already final when callers read
            // them in the same frame.
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }

        private void AddUpgradeElement(UpgradeViewData data)
        {
            UpgradeElement upgradeElement = Instantiate(_upgradeElementPrefab, _contentLayout.transform)
                .GetComponent<UpgradeElement>();
            upgradeElement.Setup(data);
            
            _upgradeElements.Add(upgradeElement);
        }

        private List<UpgradeViewData> SortByDisplayPosition(List<UpgradeViewData> data)
        {
            // OrderBy is a stable sort, so items with equal DisplayPosition keep their input
            // order.
            return data.OrderBy(x => x.DisplayPosition).ToList();
        }
    }
}
