/*
 * Shows one BNE category's icon and the total value that a TownhallBNEView reports for it. Setup
 * loads the icon and colour once, and Refresh only rewrites the value after category changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallImpactsSummaryDisplaySegment : MonoBehaviour
    {
        [SerializeField]
        BNEType _bneType;

        [SerializeField]
        Image _icon;

        [SerializeField]
        TMP_Text _valueText;

        [SerializeField]
        TownhallBNEView _detailsView;

        public void Setup()
        {
            _bneType.LoadIcon(_icon);
            _icon.color = _bneType.GetColor();
            Refresh();
        }

        public void Refresh()
        {
            UIUtility.SetBNEText(_detailsView.GetTotalBNEValue(_bneType), _valueText);
        }
    }
}
