/*
 * Shows one upgrade, taken from the UpgradeViewData in the first setup argument: its title, icon
 * and description, plus a subheader and requirement bar chosen by upgrade type. It also shows a
 * purchase button with the cost and impact. Clicking the button takes the price from the player's
 * money, unlocks the upgrade, plays sounds and hides the popup. When the upgrade cannot be bought,
 * the button is disabled with a reason key instead. In the level editor an extra button can
 * deactivate an upgrade that is already unlocked.
 */
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.SoundEnums;
using Alvario.MyPlanetEarth.Upgrades;
using Alvario.MyPlanetEarth.Utility;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class UpgradeUnlockPopup : BasePopup
    {
        [SerializeField]
        private TMP_Text _headerText;
        
        [SerializeField]
        private TMP_Text _subheaderText;

        [SerializeField]
        private TMP_Text _upgradeText;

        [SerializeField]
        private InfoButton _infoButton;

        [SerializeField]
        private TitledUpgradeBar _upgradeBar;

        [SerializeField]
        private UpgradeIcon _upgradeIcon;

        [SerializeField] private Button _deactivateButton;

        private UpgradeViewData _upgradeData;

        protected override void Setup(params object[] arguments)
        {
            base.Setup(arguments);
            // Index 0 must hold the upgrade data, and it is assigned first because every later
            // setup step reads _upgradeData.
            _upgradeData = GetArgument<UpgradeViewData>(arguments, 0);
            
            _headerText.text = _upgradeData.DisplayName;
            _upgradeIcon.Setup(_upgradeData, UpgradeIcon.InteractionType.LINK_UPGRADE);
            _upgradeText.text = _upgradeData.Description;
            SetupUpgradeBar();
            SetupSubheader();

            //only display the impact if its not unlocked yet
            var impact = _upgradeData.IsUpgradeUnlocked ? new Impact() : _upgradeData.Impact ;
            // The price is negated so the info button shows it as a cost; for example, a price of
            // 500 is passed as -500.
            _infoButton.Setup(-_upgradeData.Price, impact, InfoButton.DisplayStyle.PER_SECOND);
            SetupButton();
            SetupDeactivateButton();
        }

        private void SetupSubheader()
        {
            // An upgrade type with no case below leaves the subheader text unchanged.
            if (_upgradeData == null) return;
            switch (_upgradeData.GetUpgradeType())
            {
                case UpgradeType.BUILDING_UPGRADE:
                    _subheaderText.text = TranslationManager.Instance.GetTranslation("BuildingUpgradeSubHeader");
                    break;
                case UpgradeType.TECHNOLOGY:
                    _subheaderText.text = TranslationManager.Instance.GetTranslation("TechnologySubHeader");
                    break;
                case UpgradeType.EDUCATION_PROGRAM:
                    _subheaderText.text = TranslationManager.Instance.GetTranslation("EducationProgramSubHeader");
                    break;
                case UpgradeType.GLOBAL_UPGRADE:
                    _subheaderText.text = TranslationManager.Instance.GetTranslation("GlobalUpgradeSubHeader");
                    break;
            }
        }

        private void SetupUpgradeBar()
        {
            // Building and global upgrades share one info key, and any other type keeps the bar's
            // existing info text; the text and requirements are both set before _upgradeBar.Setup
            // is called.
            switch (_upgradeData.GetUpgradeType())
            {
                case UpgradeType.BUILDING_UPGRADE:
                    _upgradeBar.SetInfoText("upgradeBarNoRequirements");
                    break;
                case UpgradeType.GLOBAL_UPGRADE:
                    _upgradeBar.SetInfoText("upgradeBarNoRequirements");
                    break;
                case UpgradeType.TECHNOLOGY:
                    _upgradeBar.SetInfoText("upgradeBarTechnologyNoRequirements");
                    break;
                case UpgradeType.EDUCATION_PROGRAM:
                    _upgradeBar.SetInfoText("upgradeBarEducationProgramNoRequirements");
                    break;
                default:
                    break;
            }
                        
            _upgradeBar.AddRequirements(_upgradeData);
            _upgradeBar.Setup();
        }

        private void SetupButton()
        {
            // On click the money is reduced before UnlockUpgrade runs. The handler itself does not
            // recheck money or unlock state; it relies on the disabling below.
            _infoButton.Button.onClick.AddListener(() =>
            {
                GameManager.Instance.Money -= _upgradeData.Price;
                SoundManager.Instance.PlaySound(SoundNames.SpendCurrency, SoundBus.UI, PitchStates.Cents,VolumeVariation.None,.45f);
                
                _upgradeData.UnlockUpgrade();

                SoundManager.Instance.PlaySound(SoundNames.UpgradeBuilding, SoundBus.UI);
                
                Hide();
            });
        
            // The checks run in order and only the first match gives the reason. For example, an
            // unlocked upgrade the player cannot afford shows moneyError, not alreadyUnlocked. If
            // nothing matches, the button keeps its current state.
            if (GameManager.Instance.Money < _upgradeData.Price)
            {
                ButtonUtility.DisableButton(_infoButton.Button, "moneyError");
            }
            else if (!_upgradeData.IsUpgradeUnlockable)
            {
                ButtonUtility.DisableButton(_infoButton.Button, "missingRequirement");
            } 
            else if (_upgradeData.IsUpgradeUnlocked)
            {
                ButtonUtility.DisableButton(_infoButton.Button, "alreadyUnlocked");
            }
            else if (_upgradeData.IsUpgradeLocked)
            {
                ButtonUtility.DisableButton(_infoButton.Button, "locked");
            }
            
            // The game-over handling is applied after the other checks, whatever their outcome.
            ButtonUtility.HandleGameOver(_infoButton.Button);

        }

        private void SetupDeactivateButton()
        {
            // The button is visible only inside the level editor, and its listener is attached
            // only there.
            _deactivateButton.gameObject.SetActive(IngameLevelEditorManager.Instance.InEditor);
            if(!IngameLevelEditorManager.Instance.InEditor) return;
            _deactivateButton.onClick.AddListener(HandleDeactivateButton);
        }

        private void HandleDeactivateButton()
        {
            if (_upgradeData == null) return;
            // Only an unlocked upgrade can be deactivated; otherwise the click does nothing and
            // the popup stays open.
            if (!_upgradeData.IsUpgradeUnlocked) return;
            _upgradeData.DeactivateUpgrade();
            Hide();
        }
    }
}
