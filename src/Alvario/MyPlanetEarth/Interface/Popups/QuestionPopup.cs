/*
 * Runs a questionnaire in groups, with one group of questions on screen at a time. Setup takes the
 * full question list and starts at group 1. SetupQuestions fills the header, the answer labels
 * and, for group 3, the tip text, then rebuilds one QuestionDisplayer row per question once the
 * prefab has loaded. Each click on the send button calls SaveAnswers. When every row is answered,
 * it copies the answers into the answers dictionary and either moves to the next group or, after
 * group 3, closes the popup. While the popup is open, ProcessManager stays paused.
 */
using System.Collections.Generic;
using System.Linq;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Enums;
using Alvario.MyPlanetEarth.Interface.Effects;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class QuestionPopup : BasePopup
    {

        [Header("References")]
        [SerializeField] private GameObject tippObj = null;
        [SerializeField] private TextMeshProUGUI tippText = null;
        [SerializeField] private TextMeshProUGUI headerText = null;
        /// <summary>
        /// Labels are filled in list order: the nth label gets the answer key numbered n, counting
        /// from 1.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> answerTexts = null;
        [SerializeField] private Transform questionDisplayerParent = null;
        [SerializeField] private Button sendButton = null;

        private List<QuestionTemplate> questions = new List<QuestionTemplate>();
        private List<QuestionDisplayer> questionDisplayers = new List<QuestionDisplayer>();

        /// <summary>
        /// Number of the group on screen, counting from 1. SetupQuestions and SaveAnswers treat
        /// group 3 as the last one.
        /// </summary>
        private int currentGroupIndex = 1;

        // Frage => Antwortsindex
        private Dictionary<string, int> answers = new Dictionary<string, int>();
        /// <summary>
        /// Restarts at group 1 on every setup. Argument 0 must be the list holding the questions of
        /// all groups, because each group is filtered from it by GroupId.
        /// </summary>
        protected override void Setup(params object[] arguments)
        {
            currentGroupIndex = 1;
            questions = GetArgument<List<QuestionTemplate>>(arguments, 0);
            SetupQuestions();
        }

        private void SetupQuestions()
        {
            if (currentGroupIndex == 3)
            {
                // If group 3 has several questions, each one overwrites the text, so the tip of
                // the last matching question is the one shown.
                foreach (QuestionTemplate item in questions.Where(x => x.GroupId == currentGroupIndex))
                {
                    tippText.text = TranslationManager.Instance.GetTranslation("Question_Tipp_" + item.Key);
                }
                // Spezifischer Tipp wird verwendet
                tippObj.SetActive(true);
            }
            else
            {
                // Spezifischer Tipp nicht verfügbar
                tippObj.SetActive(false);
            }

            int currentIndex = 1;

            foreach (var answerText in answerTexts)
            {
                // For example, in group 2 the third label gets the key
                // Question_ItemGroup_2_Answer_3.
                answerText.text = TranslationManager.Instance.GetTranslation("Question_ItemGroup_" + currentGroupIndex + "_Answer_" + currentIndex);
                currentIndex++;
            }

            headerText.text = TranslationManager.Instance.GetTranslation("Question_Header_ItemGroup_" + currentGroupIndex);

            QuestionDisplayer newQuestionDisplayer = null;
            // The old rows are dropped from the list and their objects destroyed before the load,
            // so the new group is built into an empty container.
            questionDisplayers.Clear();

            foreach (Transform item in questionDisplayerParent)
            {
                Destroy(item.gameObject);
            }

            // The callback reads currentGroupIndex when the load finishes, not when it is
            // subscribed.
            ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/QuestionDisplayer.prefab").OnDone += (x) =>
            {
                IEnumerable<QuestionTemplate> sorted = questions.Where(q => q.GroupId == currentGroupIndex);
                int index = 1;
                foreach (QuestionTemplate question in sorted)
                {
                    newQuestionDisplayer = (Instantiate(x.Asset)).GetComponent<QuestionDisplayer>();
                    // Rows 1, 3, 5 and so on show their background, which gives alternating row
                    // shading.
                    if (index % 2 == 1)
                    {
                        newQuestionDisplayer.Background.gameObject.SetActive(true);
                    }
                    newQuestionDisplayer.transform.SetParent(questionDisplayerParent);
                    // Scale is reset after parenting so the row keeps its prefab size inside the
                    // container.
                    newQuestionDisplayer.transform.localScale = Vector3.one;

                    newQuestionDisplayer.Setup(question);

                    questionDisplayers.Add(newQuestionDisplayer);
                    index++;
                }
            };
        }

        /// <summary>
        /// Answers are recorded only when every row of the current group is answered; otherwise an
        /// error text appears over the button and the group stays on screen.
        /// </summary>
        private void SaveAnswers()
        {
            if (questionDisplayers.All(x => x.IsAnswered))
            {
                if (currentGroupIndex < 3)
                {
                    // Weitermachen in der Reihe.
                    questionDisplayers.ForEach(x =>
                    {
                        // Dictionary.Add throws on a key that is already present, so each question
                        // key must be unique across the groups.
                        answers.Add(x.QuestionTemplate.Key, x.AnswerId);
                    });
                    currentGroupIndex++;
                    SetupQuestions();
                    // This is checked after advancing: when the group just built equals
                    // MaxGroupId, the button label changes from "next" to "Send".
                    if (currentGroupIndex == QuestionManager.Instance.MaxGroupId)
                    {
                        // Nächste Frage ist letzte Frage
                        sendButton.GetComponentInChildren<TextMeshProUGUI>().text = TranslationManager.Instance.GetTranslation("Send");
                    }
                }
                else
                {
                    // Alle Fragen beantwortet
                    questionDisplayers.ForEach(x =>
                    {
                        answers.Add(x.QuestionTemplate.Key, x.AnswerId);
                    });

                    Hide();
                }
            }
            else
            {
                TextEffects.SpawnFadeOutText(sendButton.GetComponent<RectTransform>(), "QuestionPopupError");
            }
        }

        public override void Show(params object[] arguments)
        {
            base.Show(arguments);
            // The button click is the only path into SaveAnswers.
            sendButton.onClick.AddListener(() => SaveAnswers());
            sendButton.GetComponentInChildren<TextMeshProUGUI>().text = TranslationManager.Instance.GetTranslation("next");
            // The pause set here is released by Hide.
            ProcessManager.Instance.Pause();
        }

        public override void Hide()
        {
            base.Hide();
            ProcessManager.Instance.Unpause();
        }
    }
}
