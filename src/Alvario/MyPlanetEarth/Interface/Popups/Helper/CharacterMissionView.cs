/*
 * Shows one character mission as a clickable portrait inside a popup. Assign Mission before
 * calling Setup, which builds Title and Description from the mission's type, value and first
 * target name. While the view is enabled, a click on the portrait's Button does three things: it
 * passes this view to the popup's mission displayer, plays the click sound and makes this mission
 * MissionManager's selected mission.
 */
using System.Linq;
using TMPro;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class CharacterMissionView : MonoBehaviour
    {
        #region Inspector Fields
        [SerializeField]
        private CharacterMission mission;
        [SerializeField]
        private Image characterImage;

        #endregion

        #region Runtime Fields
        private CultureCentrumPopupDeprecated popup;
        private Button button;
        private string title;
        private string description;
        private bool selected;
        #endregion

        #region Properties
        public CharacterMission Mission
        {
            get => mission;
            set => mission = value;
        }

        public Image CharacterImage
        {
            get => characterImage;
            set => characterImage = value;
        }

        public CultureCentrumPopupDeprecated Popup
        {
            get => popup;
            set => popup = value;
        }

        public Button Button
        {
            get => button;
            set => button = value;
        }

        public string Title
        {
            get => title;
            set => title = value;
        }

        public string Description
        {
            get => description;
            set => description = value;
        }

        public bool Selected
        {
            get => selected;
            set => selected = value;
        }
        #endregion

        #region Methods
        private void OnEnable()
        {
            // The Button is looked up on the portrait image on every enable. Popup must be set
            // before the first click, because the listener reads it only when clicked.
            button = characterImage.GetComponent<Button>();
            button.onClick.AddListener(() => Popup.MissionDisplayer.DisplayCharacterMission(this));
            button.onClick.AddListener(() => SoundManager.Instance.PlayButtonClick());
            button.onClick.AddListener(() => Select());
        }

        private void OnDisable()
        {
            // Removes every listener on the Button, including any added elsewhere, so enabling the
            // view again does not stack duplicate handlers.
            button.onClick.RemoveAllListeners();
        }

        public void Setup()
        {
            title = mission.Title;

            // With no target names the target part is an empty string. Only the first name is ever
            // used.
            string targetName = mission.TargetName.Any() ? TranslationManager.Instance.GetTranslation(mission.TargetName[0]) : "";

            // Increase and Reduce read as a change by an amount (the word "um" before the value).
            // Every other type reads as a count (the value followed by "Mal"). The format "0.##"
            // writes 2.5 as "2.5" and 3 as "3".
            if (mission.Type == MissionType.Increase || mission.Type == MissionType.Reduce)
            {
                description = mission.Description
                    + "\n" + TranslationManager.Instance.GetTranslation("mission_" + mission.Type) + " " + targetName + " um " + mission.Value.ToString("0.##") + ".";
            }
            else
            {
                description = mission.Description
                    + "\n" + TranslationManager.Instance.GetTranslation("mission_" + mission.Type) + " " + mission.Value.ToString("0.##") + " Mal " + targetName + ".";
            }
        }

        public void Select()
        {
            MissionManager.Instance.SelectedMission = mission;
            button.Select();
        }
        #endregion
    }
}
