/*
 * Shows an influencer portrait with a translated speech bubble and a button, in three setups. The
 * parameterless Setup reads the first mission of InfluencerData. The color overload slides the
 * panel in and, on click, slides it out and destroys it. The callback overload only forwards
 * clicks to the caller. LoadResource loads the prefab asynchronously, places it under the HUD and
 * calls the color overload. The portrait sprite also loads asynchronously from the influencer's
 * configured name. The Sliding flag stays true while either slide tween runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.GUI;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface
{
    public class InfluencerUI : MonoBehaviour
    {
        [SerializeField] private Image influencerImage = null;
        [SerializeField] private TextMeshProUGUI speechBubbleText = null;
        [SerializeField] private Image speechBubbleImage = null;
        [SerializeField] private Button button = null;
        [SerializeField] private bool small = false;

        private bool clicked = false;
        /// <summary>
        /// Set true at the start of SlideIn and SlideOut and false once their tween is no longer
        /// active; no shown method reads it.
        /// </summary>
        private bool sliding = false;

        /// <summary>
        /// Read only by the parameterless Setup, which takes influencerMissions[0]. It must be
        /// assigned, with at least one mission, before that call.
        /// </summary>
        private InfluencerWatcher influencerData = null;

        public Image InfluencerImage
        {
            get { return influencerImage; }
            set { influencerImage = value; }
        }

        public TextMeshProUGUI SpeechBubbleText
        {
            get { return speechBubbleText; }
            set { speechBubbleText = value; }
        }

        public Button Button
        {
            get { return button; }
            set { button = value; }
        }

        public InfluencerWatcher InfluencerData
        {
            get { return influencerData; }
            set { influencerData = value; }
        }

        public bool Clicked
        {
            get { return clicked; }
            set { clicked = value; }
        }

        public bool Sliding
        {
            get { return sliding; }
            set { sliding = value; }
        }

        public bool Small
        {
            get { return small; }
            set { small = value; }
        }

        /// <summary>
        /// Uses the first mission's Description as the translation key and its InfluencerID for the
        /// portrait. The button is non-interactable for InfluencerButtonActiveDelay seconds. A
        /// click slides the panel out, destroys it and plays the click sound. There is no slide-in
        /// here, so the panel appears at its laid-out position.
        /// </summary>
        public void Setup()
        {
            SpeechBubbleText.text = TranslationManager.Instance.GetTranslation(InfluencerData.influencerMissions[0].Description);
            GetInfluencerImage(InfluencerData.influencerMissions[0].InfluencerID);
            StartCoroutine(DelayButtonActive(InfluencerManager.Instance.InfluencerButtonActiveDelay));

            if (Button != null)
            {
                StartCoroutine(DelayButtonActive(InfluencerManager.Instance.InfluencerButtonActiveDelay));
                Button.onClick.AddListener(() => StartCoroutine(SlideOut()));
                Button.onClick.AddListener(() => SoundManager.Instance.PlayButtonClick());
            }
        }
        /// <summary>
        /// Returns before any UI exists; the panel is created later, inside the OnDone handler. A
        /// null backgroundColor keeps the prefab's own bubble color.
        /// </summary>
        public static void LoadResource(string translationKey, int influencerID, Color? backgroundColor = null)
        {
            var assetOperation = ResourceManager.Instance.LoadRessource<GameObject>("Interface/InfluencerUIObject.prefab");
            assetOperation.OnDone += delegate (AssetLoadOperation<GameObject> x)
            {

                // A null operation ends the handler, so no panel is created and Setup never runs.
                if (x == null)
                {
                    return;
                }

                // Parented to HUD.Instance.InfluencerUIPosition, so the slide offsets below are
                // relative to that container.
                var obj = Instantiate(x.Asset, HUD.Instance.InfluencerUIPosition);

                obj.GetComponent<InfluencerUI>().Setup(translationKey, influencerID, backgroundColor);
            };
        }
        
        /// <summary>
        /// The portrait and the click wiring are each optional, depending on which references the
        /// prefab has. The button gets no activation delay here. A click slides the panel out,
        /// which destroys it, and plays the click sound. The slide-in starts immediately.
        /// </summary>
        public void Setup(string translationKey, int influencerID, Color? backgroundColor = null)
        {
            SpeechBubbleText.text = TranslationManager.Instance.GetTranslation(translationKey);
            
            if(backgroundColor.HasValue)
            {
                speechBubbleImage.color = backgroundColor.Value;
            }
            
            if ( InfluencerImage != null )
            {
                GetInfluencerImage(influencerID);
            }

            if ( Button != null )
            {
                Button.onClick.AddListener(() => StartCoroutine(SlideOut()));
                Button.onClick.AddListener(() => SoundManager.Instance.PlayButtonClick());
            }
            StartCoroutine(SlideIn());
        }
        
        /// <summary>
        /// Unlike the other overloads, a click neither slides out nor destroys the panel; it only
        /// runs clickCallback and the sound. A non-empty imageSuffix selects a different sprite
        /// file for the same influencer.
        /// </summary>
        public void Setup (string translationKey, int influencerID, System.Action clickCallback, string imageSuffix = "")
        {
            SpeechBubbleText.text = TranslationManager.Instance.GetTranslation( translationKey );
            if(InfluencerImage != null && string.IsNullOrEmpty(imageSuffix) == false)
            {
                GetInfluencerImage(influencerID, imageSuffix);
            }
            else if ( InfluencerImage != null )
            {
                GetInfluencerImage(influencerID);
            }

            if ( Button != null )
            {
                StartCoroutine(DelayButtonActive(InfluencerManager.Instance.InfluencerButtonActiveDelay));
                Button.onClick.AddListener ( () => ClickInfluencerCallback(clickCallback) );
                Button.onClick.AddListener(() => SoundManager.Instance.PlayButtonClick());              
            }
        }

        /// <summary>
        /// The influencerID must match an InfluencerTemplate Id; otherwise config is null and
        /// reading Influencer throws. For example, Influencer "Mayor" with suffix "_happy" loads
        /// ".../Influencers/mayor_influencer_happy.png".
        /// </summary>
        private void GetInfluencerImage(int influencerID, string suffix = "")
        {
            var config = Config.Instance.GetConfigs<InfluencerTemplate>().Where(x => x.Id == influencerID).FirstOrDefault();           
            var assetloadoperation = ResourceManager.Instance.LoadRessource<Sprite>("Interface/Popups/Helper/Townhall/Influencers/" + config.Influencer.ToLower() + "_influencer" + suffix + ".png");
            assetloadoperation.OnDone += delegate (AssetLoadOperation<Sprite> x)
            {
                if (x == null)
                {
                    return;
                }
                // Assigned when the load finishes, which may be frames after Setup returns.
                InfluencerImage.sprite = x.Asset;
            };
        }

        /// <summary>
        /// Leaves the button disabled for the given number of seconds, then re-enables it.
        /// </summary>
        private IEnumerator DelayButtonActive( float time )
        {
            Button.interactable = false;
            yield return new WaitForSeconds(time);
            Button.interactable = true;
        }

        /// <summary>
        /// A null callback is allowed; the click then only plays the sound.
        /// </summary>
        private void ClickInfluencerCallback( Action clickCallback )
        {
            if( clickCallback != null ) 
            {
                clickCallback();
            }
        }

        /// <summary>
        /// Moves the panel left by its own width over 0.3 seconds. For example, width 400 at (0,0)
        /// ends at (-400,0). It then clears the button's listeners and destroys the GameObject, so
        /// each panel can slide out only once.
        /// </summary>
        public IEnumerator SlideOut ()
        {
            Tween slidingTween = null;
            RectTransform rectTransform = GetComponent<RectTransform>();
            sliding = true;

            Vector2 desiredPosition = new Vector2( -rectTransform.rect.width, 0) + rectTransform.anchoredPosition;
            slidingTween = rectTransform.DOAnchorPos( desiredPosition, 0.3f );
            // Polls every frame until the tween has completed or been killed.
            yield return new WaitUntil(() => { return !slidingTween.active; } );
            sliding = false;

            // Clears every listener on the button, including any that other code added, before the
            // object goes away.
            Button.onClick.RemoveAllListeners();

            Destroy(this.gameObject);
        }

        /// <summary>
        /// Shifts the panel left by its width, then tweens it back to where it was laid out over
        /// 0.3 seconds. For example, width 400 at (0,0) jumps to (-400,0) and returns to (0,0).
        /// </summary>
        public IEnumerator SlideIn()
        {
            Tween slidingTween = null;
            RectTransform rectTransform = GetComponent<RectTransform>();
            sliding = true;

            rectTransform.anchoredPosition = new Vector2(-rectTransform.rect.width, 0) + rectTransform.anchoredPosition;
            // Computed from the already-shifted position, so the target equals the original
            // position. Swapping these two lines would move the panel right by its width instead.
            Vector2 desiredPosition = new Vector2(rectTransform.rect.width, 0) + rectTransform.anchoredPosition;
            slidingTween = rectTransform.DOAnchorPos(desiredPosition, 0.3f);
            yield return new WaitUntil(() => { return !slidingTween.active; } );
            sliding = false;
        }
    }
}
