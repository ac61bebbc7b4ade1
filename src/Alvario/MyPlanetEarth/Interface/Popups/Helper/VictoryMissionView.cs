/*
 * Shows one victory mission as a clickable image for the popup set through Popup. Setup copies the
 * title and description, tints the image green for a completed mission and loads its icon.
 * Enabling the component wires the button so that a click shows the mission in the popup's mission
 * displayer, plays a click sound and makes it the selected mission.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class VictoryMissionView : MonoBehaviour
    {
        [SerializeField]
        private VictoryMission mission = null;
        [SerializeField]
        private Image victoryImage = null;

        private CultureCentrumPopupDeprecated popup = null;
        private Button button = null;

        private string title;
        private string description;
        private bool selected;

        public VictoryMission Mission { get { return mission; } set { mission = value; } }

        public Image VictoryImage { get { return victoryImage; } set { victoryImage = value; } }

        public Button Button { get { return button; } set { button = value; } }

        public string Title { get { return title; } set { title = value; } }
        public string Description { get { return description; } set { description = value; } }
        public bool Selected { get { return selected; } set { selected = value; } }
        public CultureCentrumPopupDeprecated Popup { get { return popup; } set { popup = value; } }
        private void OnEnable()
        {
            // The Button is taken from the victory image's object, so that object must carry a
            // Button.
            button = victoryImage.GetComponent<Button>();
            // Popup must be assigned before the first click; the three listeners run in the order
            // they are added.
            button.onClick.AddListener(() => Popup.MissionDisplayer.DisplayVictoryMission(this));
            button.onClick.AddListener(() => SoundManager.Instance.PlayButtonClick());
            button.onClick.AddListener(() => Select());
        }

        private void OnDisable()
        {
            // Removing all listeners on disable lets the next enable add its three listeners
            // without doubling them.
            button.onClick.RemoveAllListeners();
        }

        public void Setup()
        {
            title = mission.Title;
            description = mission.Description;

            // Only ever sets green; a mission that is not completed keeps its current color.
            if (mission.Completed == true)
            {
                victoryImage.color = Color.green;
            }

            VictoryMissionLoadIcon(mission);
        }

        public void Select()
        {
            // Sets the mission manager's selected mission and moves UI selection to the button.
            MissionManager.Instance.SelectedMission = mission;
            button.Select();
        }

        private void VictoryMissionLoadIcon(VictoryMission tmpMission)
        {
            if (tmpMission.TargetName.Count == 0)
            {
                return;
            }

            // Same mapping as VictoryMission.LoadIcon, except that the social target uses a
            // different icon name; names that are not listed get the same icon as
            // "populationneed".
            switch (tmpMission.TargetName[0].ToLower())
            {
                case "impactsocial":
                    IconLoader.LoadIcon("IcnHUD_Social_one", victoryImage);
                    break;

                case "impacteconomy":
                    IconLoader.LoadIcon("IcnEconomy", victoryImage);
                    break;

                case "impactecology":
                    IconLoader.LoadIcon("IcnHUD_Ecology", victoryImage);
                    break;

                case "population":
                    IconLoader.LoadIcon("IcnPopulation", victoryImage);
                    break;

                case "populationneed":
                    IconLoader.LoadIcon("icn_poll", victoryImage);
                    break;

                default:
                    IconLoader.LoadIcon("icn_poll", victoryImage);
                    break;
            }
        }
    }
}
