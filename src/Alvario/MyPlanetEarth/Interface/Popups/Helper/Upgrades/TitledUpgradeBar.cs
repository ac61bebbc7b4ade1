/*
 * Extends the upgrade bar so that, once the base setup has run, the title is shown only while the
 * info text is hidden.
 */
using TMPro;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class TitledUpgradeBar : UpgradeBar
    {
        [SerializeField]
        private TMP_Text _title;

        public override void Setup()
        {
            base.Setup();

            _title.gameObject.SetActive(!_infoText.gameObject.activeSelf);
        }

    }
}
