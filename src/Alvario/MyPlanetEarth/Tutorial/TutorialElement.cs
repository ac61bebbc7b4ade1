/*
 * Holds the settings for one tutorial step, and the tutorial flow reads them to decide what the
 * player must do. The constructor fills the three values every step needs and sets two defaults.
 * All other settings are assigned afterwards through the public properties. Any property left
 * unset keeps its type's default: null, false, zero or Vector3.zero.
 */
using System.Collections.Generic;
using JaldaVex;
using Alvario.MyPlanetEarth.Interface;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Tutorial
{
    /// <summary>
    /// Element for the tutorial sequence which dictates the behaviour of the game
    /// </summary>
    public class TutorialElement
    {
        /// <summary>
        /// Exposed through the Watcher property; the constructor does not set it, so it stays null
        /// until assigned.
        /// </summary>
        private InfluencerWatcher watcher;
        private string translationKey;
        private int influencerID;

        public InfluencerWatcher Watcher { get => watcher; set => watcher = value; }

        /// <summary>
        /// Only changed through the Completed property; starts false.
        /// </summary>
        private bool completed;
        private List<GameObject> highlightObjects;
        private bool needToClickHighlightedObject;
        private bool needToClickSpeechbubble;
        private bool showTutorialHand;
        /// <summary>
        /// A System.Type, not an object, so steps refer to a kind of building rather than to a
        /// particular placed one.
        /// </summary>
        private System.Type popupBuildingType;
        private string popupButtonName;
        private int categoryNumber;
        private string itemName;
        private string technologyName;
        private System.Type buildingToHighlight;

        /// <summary>
        /// Paired with buildingToBuildPosition and cameraSnapPosition, which stay Vector3.zero
        /// unless set.
        /// </summary>
        private System.Type buildingToBuild;
        private Vector3 buildingToBuildPosition;
        private Vector3 cameraSnapPosition;
        private bool restartOnBuildingExit;

        private System.Type buildingToUnpause;

        private System.Type pinToHighlight;

        private int highlightSize;

        private string imageSuffix;
        /// <summary>
        /// The constructor sets this to 1. A step that should jump further back must overwrite it
        /// after construction.
        /// </summary>
        private int stepsBackIfUserFails;
        /// <summary>
        /// Button and text field to highlight are picked by name string, so the value must match
        /// the target's name exactly.
        /// </summary>
        private string circleMenuButtonToHighlight;
        private string textfieldToHighlight;
        private HighlightAnimationTypes highlightAnimationType;

        private bool lockCamera;

        public bool Completed { get => completed; set => completed = value; }
        public string TranslationKey { get => translationKey; set => translationKey = value; }
        public int InfluencerID { get => influencerID; set => influencerID = value; }
        public List<GameObject> HighlightObjects { get => highlightObjects; set => highlightObjects = value; }
        public bool NeedToClickHighlightedObject { get => needToClickHighlightedObject; set => needToClickHighlightedObject = value; }
        public System.Type PopupBuildingType { get => popupBuildingType; set => popupBuildingType = value; }
        public string PopupButtonName { get => popupButtonName; set => popupButtonName = value; }
        public int CategoryNumber { get => categoryNumber; set => categoryNumber = value; }
        public string ItemName { get => itemName; set => itemName = value; }
        public string TechnologyName { get => technologyName; set => technologyName = value; }
        public System.Type BuildingToHighlight { get => buildingToHighlight; set => buildingToHighlight = value; }
        public bool NeedToClickSpeechbubble { get => needToClickSpeechbubble; set => needToClickSpeechbubble = value; }
        public System.Type BuildingToBuild { get => buildingToBuild; set => buildingToBuild = value; }
        public int HighlightSize { get => highlightSize; set => highlightSize = value; }
        public System.Type BuildingToUnpause { get => buildingToUnpause; set => buildingToUnpause = value; }
        public string ImageSuffix { get => imageSuffix; set => imageSuffix = value; }
        public int StepsBackIfUserFails { get => stepsBackIfUserFails; set => stepsBackIfUserFails = value; }
        public System.Type PinToHighlight { get => pinToHighlight; set => pinToHighlight = value; }
        public Vector3 BuildingToBuildPosition { get => buildingToBuildPosition; set => buildingToBuildPosition = value; }
        public bool RestartOnBuildingExit { get => restartOnBuildingExit; set => restartOnBuildingExit = value; }
        public Vector3 CameraSnapPosition { get => cameraSnapPosition; set => cameraSnapPosition = value; }
        public bool ShowTutorialHand { get => showTutorialHand; set => showTutorialHand = value; }
        public string CircleMenuButtonToHighlight { get => circleMenuButtonToHighlight; set => circleMenuButtonToHighlight = value; }
        public string TextfieldToHighlight { get => textfieldToHighlight; set => textfieldToHighlight = value; }
        public HighlightAnimationTypes HighlightAnimationType { get => highlightAnimationType; set => highlightAnimationType = value; }

        /// <summary>
        /// Speech-bubble text key, influencer number and click requirement are the only values set
        /// by arguments. The constructor also sets one step back on failure and shows the tutorial
        /// hand by default. A step without the hand must set ShowTutorialHand to false afterwards.
        /// </summary>
        public TutorialElement(string translationKey, int influencerID, bool needToClickSpeechbubble)
        {
            this.TranslationKey = translationKey;
            this.InfluencerID = influencerID;
            this.NeedToClickSpeechbubble = needToClickSpeechbubble;
            this.StepsBackIfUserFails = 1;
            this.ShowTutorialHand = true;
        }
    }
}
