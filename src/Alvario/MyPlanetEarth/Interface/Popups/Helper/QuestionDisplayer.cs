/*
 * Shows one question and records which of its answer toggles the player turned on, numbering the
 * toggles from 1 in their child order under the toggle group.
 */
using TMPro;
using Alvario.MyPlanetEarth.Configuration.Templates;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper
{
    public class QuestionDisplayer : MonoBehaviour
    {
        [Header("References")]
        [SerializeField]
        private TextMeshProUGUI questionText = null;
        [SerializeField]
        private ToggleGroup toggleGroup = null;
        [SerializeField]
        private Image background = null;

        private QuestionTemplate questionTemplate;
        private int answerId;

        public QuestionTemplate QuestionTemplate => questionTemplate;

        public bool IsAnswered => toggleGroup.AnyTogglesOn();

        /// <summary>
        /// Stays 0 until a toggle is switched on, because the numbering starts at 1.
        /// </summary>
        public int AnswerId => answerId;

        public Image Background => background;

        public void Setup(QuestionTemplate question)
        {
            questionTemplate = question;
            questionText.text = TranslationManager.Instance.GetTranslation("Question_Description_" + question.Key);

            int index = 1;
            foreach (Transform child in toggleGroup.transform)
            {
                // The value is copied on each pass because index is shared by all passes, so
                // otherwise each lambda would read its final value.
                int tmpIndex = index;
                child.GetComponent<Toggle>().onValueChanged.AddListener((value) => ToggleChanged(value, tmpIndex));
                index++;
            }
        }

        private void ToggleChanged(bool value, int tmpIndex)
        {
            // Off events are ignored, so answerId matches the toggle that is on even when another
            // toggle turns off during a switch.
            if (value == false)
            {
                return;
            }

            answerId = tmpIndex;
        }
    }
}
