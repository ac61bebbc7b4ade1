/*
 * Shows the current victory mission in a panel that slides between hidden, minimized and maximized
 * x positions. Setup wires the slide and task buttons and, one tick later, shows the first
 * uncompleted mission in MissionManager's list. While a mission is shown, OnTick pushes its
 * current value to the slider every tick. When the mission completes, the panel stops that loop,
 * plays a colour-and-flash sequence, slides out, and then shows the next uncompleted mission.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.YieldInstructions;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public class TaskBar : MonoBehaviour
    {
        // Position Properties

        private const float HIDDEN_X_ANCHOR = 790f;
        /// <summary>
        /// Anchored x targets used by FadeOut, Minimize and Maximize.
        /// </summary>
        private const float MINIMIZED_X_ANCHOR = 620;
        private const float MAXIMIZED_X_ANCHOR = 40;

        // References

        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private Image _taskIcon;
        [SerializeField] private WinConditionSlider _slider;
        [SerializeField] private TaskBarTrendDisplay _trendDisplay;
        [SerializeField] private TMP_Text _description;
        [SerializeField] private Button _slideButton;
        [SerializeField] private Button _taskButton;
        [SerializeField] private Image _effectScreen;

        // Runtime Values

        private VictoryMission _currentMission;
        private Coroutine _onTickCoroutine;


        public void Setup()
        {
            _slideButton.onClick.AddListener(Toggle);
            _taskButton.onClick.AddListener(OpenCultureCentrumPopup);
            StartCoroutine(ShowDelayed());
        }

        public void ShowNextWinCondition()
        {
            foreach (VictoryMission mission in MissionManager.Instance.VictoryMissionList)
            {
                // Uses list order, not priority. If every mission is completed, nothing is shown
                // and the panel stays where it is.
                if (!mission.IsCompleted())
                {
                    ShowWinCondition(mission);
                    break;
                }
            }
        }

        private IEnumerator ShowDelayed()
        {
            yield return new WaitForTicks(1);
            ShowNextWinCondition();
        }

        private void Toggle()
        {
            // Any x more than 5 units past the maximized 40 counts as not maximized. So x 620, or
            // 300 in mid-slide, maximizes, while x 40 minimizes.
            if (_rectTransform.anchoredPosition.x > MAXIMIZED_X_ANCHOR + 5)
            {
                Maximize();
            }
            else
            {
                Minimize();
            }
        }

        private void Maximize(System.Action callback = null)
        {
            _rectTransform.DOAnchorPosX(MAXIMIZED_X_ANCHOR, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                callback?.Invoke();
            });
        }

        private void Minimize(System.Action callback = null)
        {
            _rectTransform.DOAnchorPosX(MINIMIZED_X_ANCHOR, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Returns the tween so that OnCompleted can insert it into its sequence.
        /// </summary>
        private Tweener FadeOut(System.Action callback = null)
        {
            return _rectTransform.DOAnchorPosX(HIDDEN_X_ANCHOR, 0.5f).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                callback?.Invoke();
            });
        }

        private void ShowWinCondition(VictoryMission mission)
        {
            // Also brings the panel back from the hidden x after a previous mission's completion.
            Minimize();

            _currentMission = mission;

            VictoryMission.LoadIcon(mission, _taskIcon);
            _taskIcon.color = Colors.GetActivatedColor();
            _description.text = mission.Description;

            _slider.Setup(mission);
            
            _trendDisplay.Setup(_currentMission);

            // The handle is kept so that OnCompleted can stop this loop.
            _onTickCoroutine = StartCoroutine(OnTick());
        }

        private IEnumerator OnTick()
        {
            WaitForTicks wait = new WaitForTicks(1);
            while (true)
            {
                if (_currentMission == null)
                {
                    yield return wait;
                }

                // Completion is polled once per tick rather than received as an event.
                if (_currentMission.IsCompleted())
                {
                    OnCompleted();
                }

                _slider.DOValue(_currentMission.CurrentValue, 0.5f);
                yield return wait;
            }
        }

        private void OnCompleted()
        {
            StopCoroutine(_onTickCoroutine);

            // The timeline runs as follows: the icon turns to the positive colour over 1 s, the
            // effect screen fades to 0.8 by 0.3 s and back to 0 by 0.6 s, the panel slides out
            // from 2 s to 2.5 s, and the next mission is then shown.
            Sequence sequence = DOTween.Sequence();
            sequence.Insert(0, _taskIcon.DOColor(Colors.GetPositiveColor(), 1f));
            sequence.Insert(0, _effectScreen.DOFade(0.8f, 0.3f).SetEase(Ease.OutQuint));
            sequence.Insert(0.3f, _effectScreen.DOFade(0f, 0.3f).SetEase(Ease.InSine));
            sequence.Insert(2, FadeOut());
            sequence.OnComplete(() =>
            {
                ShowNextWinCondition();
            });
        }
        
        private void OpenCultureCentrumPopup()
        {
            Minimize();
            // The panel is minimized first; the popup opens only if a CultureCentrum building
            // exists.
            CultureCentrum cultureCentrum = BuildingManager.Instance.GetSocialBuilding<CultureCentrum>();
            if (cultureCentrum != null)
            {
                PopupManager.Instance.ShowPopup<CultureCentrumPopup>(cultureCentrum);
            }
        }


    }
}
