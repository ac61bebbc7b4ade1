/*
 * Drives the tutorial influencer button, which shows the current influencer's portrait and
 * restarts the current tutorial phase when clicked. Start looks up the Button and Image on the
 * same object and hooks the click to TutorialManager. It loads the icon for the current element,
 * then swaps the icon on each new tutorial element. When the tutorial finishes, the whole object
 * is destroyed. The SlideOut and SlideIn coroutines shift the panel horizontally by its own width,
 * so running one after the other returns it to where it was.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Alvario.MyPlanetEarth.Manager;
using JaldaVex;

namespace Alvario.MyPlanetEarth.Tutorial
{
    /// <summary>
    /// Icon in the upper left corner of the game
    /// </summary>
    public class TutorialInfluencerIcon : MonoBehaviour
    {
        private Button influencerButton;
        private Image influencerIcon;
        private bool sliding;

        public Button InfluencerButton => influencerButton;
        public Image InfluencerIcon { get => influencerIcon; set => influencerIcon = value; }

        void Start()
        {
            InitializeButton();
        }

        void OnDisable()
        {
            // Only the button's own click listeners are removed here.
            influencerButton.onClick.RemoveAllListeners();
        }

        private void InitializeButton()
        {
            influencerButton = GetComponent<Button>();
            influencerIcon = GetComponent<Image>();
            influencerButton.onClick.AddListener(RestartSequence);
            // Loading the current element first shows a portrait right away, before the first
            // OnNewTutorialElement event arrives.
            LoadIconFromSequence(TutorialManager.Instance.CurrentElement);
            TutorialManager.Instance.OnNewTutorialElement += LoadIconFromSequence;
            // Destroys the icon's whole GameObject, not just this component.
            TutorialManager.Instance.OnTutorialFinished += () => { Destroy(gameObject); };
        }

        /// <summary>
        /// Restart the current phase.
        /// The tutorial starts at the beginning of the current phase.
        /// </summary>
        private void RestartSequence()
        {
            TutorialManager.Instance.RestartSequence();
        }

        private void LoadIconFromSequence(TutorialElement element)
        {
            // Influencer 1 maps to the ecology icon, 2 to economy and 3 to social. Any other
            // number leaves the current sprite unchanged.
            if (element.InfluencerID == 1)
            {
                LoadIcon("ecology_influencer_icon");
            }
            else if (element.InfluencerID == 2)
            {
                LoadIcon("economy_influencer_icon");
            }
            else if (element.InfluencerID == 3)
            {
                LoadIcon("social_influencer_icon");
            }
        }

        /// <summary>
        /// Load the new influencer icon
        /// </summary>
        /// <param name="iconName"> Name of the icon</param>
        private void LoadIcon(string iconName)
        {
            // Loads asynchronously from the path "FX/<name>.png". The sprite changes only when the
            // load finishes, and a null result keeps the old sprite.
            ResourceManager.Instance.LoadRessource<Sprite>("FX/" + iconName + ".png")
                        .OnDone += (x) =>
                        {
                            if (x != null)
                            {
                                influencerIcon.sprite = x.Asset;
                            }
                        };
        }

        /// <summary>
        /// Slide the panel on the current edge of the screen
        /// </summary>
        public IEnumerator SlideOut()
        {
            Tween tween = null;
            var rectTransform = GetComponent<RectTransform>();
            sliding = true;
            // The target is the current anchored position minus the panel width. For example,
            // width 120 at (10, 0) gives (-110, 0), reached over 0.3 seconds.
            var slideAmount = new Vector2(-rectTransform.rect.width, 0) + rectTransform.anchoredPosition;     
            tween = rectTransform.DOAnchorPos(slideAmount, 0.3f);
            // Holds the coroutine until DOTween marks the tween inactive, so sliding stays true
            // for the whole move.
            yield return new WaitUntil(() => !tween.active);
            sliding = false;
        }

        /// <summary>
        /// Slide the panel a bit in the screen
        /// </summary>
        public IEnumerator SlideIn()
        {
            Tween tween = null;
            var rectTransform = GetComponent<RectTransform>();
            sliding = true;
            // The mirror of SlideOut: it adds the width, so (-110, 0) with width 120 returns to
            // (10, 0).
            var slideAmount = new Vector2(rectTransform.rect.width, 0) + rectTransform.anchoredPosition;
            tween = rectTransform.DOAnchorPos(slideAmount, 0.3f);
            yield return new WaitUntil(() => !tween.active);
            sliding = false;
        }
    }
}
