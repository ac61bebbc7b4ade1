/*
 * Opens a quiz popup when the total game time reaches 300, 1800 or 7200, in non-debug builds only.
 * Each round takes every question config in groups 1 and 2 plus one random group-3 question,
 * shuffles them, hides all open popups and shows QuestionPopup with that list. The instance is set
 * in Start rather than Awake, and a second instance is silently ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using JaldaVex;
using Alvario.Extensions;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups;

namespace Alvario.MyPlanetEarth.Manager
{
    public class QuestionManager : MonoBehaviour
    {
        private static QuestionManager instance;

        private int maxGroupId;

		private List<QuestionTemplate> configs = new List<QuestionTemplate>();

        private List<QuestionTemplate> questions = new List<QuestionTemplate>();

        public static QuestionManager Instance => instance;

        public int MaxGroupId => maxGroupId;

        private void Start()
        {
            if (instance == null)
            {
                instance = this;
                configs = Config.Instance.GetConfigs<QuestionTemplate>(31);
                // Max on the configs throws if no question configs are loaded.
                maxGroupId = configs.Max(x => x.GroupId);
                GameManager.Instance.OnTotalGameTimeChanged += Instance_OnTotalGameTimeChanged;
            }
		}

        private void OnDestroy()
        {
            GameManager.Instance.OnTotalGameTimeChanged -= Instance_OnTotalGameTimeChanged;
            instance = null;
        }

        private void Instance_OnTotalGameTimeChanged(int time)
        {
            if (!Debug.isDebugBuild)
            {
                // Only these exact totals trigger a round; a time value that is skipped over will
                // not trigger.
                if (time == 300)
                {
                    GenerateQuestions();
                    TriggerQuestion();
                }
                else if (time == 1800)
                {
                    GenerateQuestions();
                    TriggerQuestion();
                }
                if (time == 7200)
                {
                    GenerateQuestions();
                    TriggerQuestion();
                }
            }
        }

        void GenerateQuestions()
        {
            // The list is rebuilt for each round, so a second round never adds to the first one.
            questions.Clear();

            questions.AddRange(configs.Where(x => x.GroupId == 1 || x.GroupId == 2));
            questions.Add(configs.Where(x => x.GroupId == 3).ToList().GetRandom());
            questions.Shuffle();
        }

        void TriggerQuestion()
        {
            PopupManager.Instance.HideAllPopups();
            // The list is not an object[], so it reaches the popup as its single argument.
            PopupManager.Instance.ShowPopup<QuestionPopup>(questions);
        }
    }
}
