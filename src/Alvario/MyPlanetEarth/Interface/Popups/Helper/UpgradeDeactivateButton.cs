/*
 * A button that lets an unlocked upgrade be turned back off. Each Setup overload wraps its kind of
 * template in UpgradeViewData, keeps the popup, and then runs one shared configuration step.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Interface.Popups.Social;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class UpgradeDeactivateButton : Button
    {
        private UpgradeViewData _data;
        private UnlockPopup _popup;

        public void Setup(UnlockPopup popup, TechnologiesTemplate template)
        {
            _data = new UpgradeViewData(template);
            _popup = popup;

            Setup();
        }

        public void Setup(UnlockPopup popup, EducationProgramTemplate template)
        {
            _data = new UpgradeViewData(template);
            _popup = popup;

            Setup();
        }

        public void Setup(UnlockPopup popup, GlobalUpgradesTemplate template)
        {
            _data = new UpgradeViewData(template);
            _popup = popup;

            Setup();
        }

        public void Setup(UnlockPopup popup, Building building, UpgradesTemplate template)
        {
            _data = new UpgradeViewData(building, template);
            _popup = popup;

            Setup();
        }

        private void Setup()
        {
            // The button is shown only in the in-game level editor, and only for an upgrade that
            // is already unlocked.
            gameObject.SetActive(IsVisible());

            // A deactivatable upgrade gets the click handler; for any other upgrade the button
            // stays as shown but cannot be clicked.
            if (_data.IsUpgradeDeactivatable)
            {
                onClick.AddListener(OnClick);
                return;
            }

            interactable = false;
        }

        private void OnClick()
        {
            _data.DeactivateUpgrade();
            // The popup is hidden only after the deactivation has run.
            _popup.Hide();
        }

        private bool IsVisible()
        {
            return IngameLevelEditorManager.Instance.InEditor && _data.IsUpgradeUnlocked;
        }
    }
}
