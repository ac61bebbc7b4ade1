using System.Collections;
using DG.Tweening;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper
{
    public class ScenarioButton : UIAnimationObject
    {
        [Header("ScenarioButton References")] [SerializeField]
        private RectTransform rectTransform;

        [SerializeField] private LineRenderer lineRenderer;
        [SerializeField] private Image transparentBackground;
        [SerializeField] private TMPro.TextMeshProUGUI scenarioName;
        [SerializeField] private TMPro.TextMeshProUGUI scenarioNameGlow;
        [SerializeField] private Button selectButton;

        public Island Island => island;

        private PlanetMenu planetMenu;
        private Island island;
        private float conspicuousness;

        private Tween backgroundColorTween;
        private Tween buttonColorTween;
        private Tween glowTween;

        private Coroutine coroutine;

        protected const float MIN_ALPHA = 0.0f;
        protected const float MAX_ALPHA = 0.8f;

        /// <summary>
        /// Method which is called after creation of this Object to setup the Object
        /// </summary>
        /// <param name="planetMenu">Defines the parent Object</param>
        /// <param name="island">Defines the connected island</param>
        public void Setup(PlanetMenu planetMenu, Island island)
        {
            this.planetMenu = planetMenu;
            this.island = island;

            SetWidth();
            SetText();
            island.Focus(this);

            selectButton.onClick.AddListener(Selected);
            selectButton.onClick.AddListener(SoundManager.Instance.PlayButtonClick);
        }

        /// <summary>
        /// Method to adjust the width of the text
        /// </summary>
        private void SetWidth()
        {
            float defaultWidth = rectTransform.rect.width;
            float newWidth = Mathf.Min(defaultWidth, 0.5625f * defaultWidth * planetMenu.Cam.aspect);
            rectTransform.sizeDelta = new Vector2(newWidth, rectTransform.rect.height);
        }

        /// <summary>
        /// Method to translate the text of the scenario button
        /// </summary>
        private void SetText()
        {
            string scenarioText = TranslationManager.Instance.GetTranslationOrKey(island.Scenario.Name);
            scenarioName.text = scenarioText;
            scenarioNameGlow.text = scenarioText;
        }

        /// <summary>
        /// Method to set the position of the button in relation to his parent and show him, call Update/Markings
        /// </summary>
        /// <param name="parent">Defines the parent rectTransform</param>
        /// <param name="index">Defines the button index for positioning</param>
        /// <param name="siblingAmount">Defines the amount of buttons for positioning</param>
        /// <param name="sideFactor">Defines the button side</param>
        public void SetBehaviour(RectTransform parent, int index, int siblingAmount, int sideFactor)
        {
            float t = (index + 1f) / (siblingAmount + 1f);
            float x = parent.position.x -
                      0.08f * Screen.height * sideFactor * Mathf.Cos(2f * t * Mathf.PI);
            float y = Screen.height * t;
            Vector3 targetPos = new Vector3(x, y, 0f);

            conspicuousness = 1f - ((Vector2) island.transform.position).magnitude / planetMenu.FocusAreaRadius;

            if (!isVisible)
            {
                Show(targetPos, 0.5f);
                transparentBackground.color = Colors.GetActivatedColor(0f);
            }

            Move(targetPos);
            Scale(conspicuousness);
            ColorizeBackground(conspicuousness);
            ColorizeButton(1.25f);
            Glow(0f);

            if (coroutine == null)
                coroutine = StartCoroutine(UpdateMarkings());
        }

        /// <summary>
        /// Coroutine to update the Height of the linerenderer and the Outline of the connected island
        /// </summary>
        private IEnumerator UpdateMarkings()
        {
            yield return new WaitForSeconds(0.5f);
            WaitForEndOfFrame wait = new WaitForEndOfFrame();

            island.ShowOutline();
            lineRenderer.enabled = true;

            while (true)
            {
                yield return wait;
                if (!gameObject.activeInHierarchy) continue;
                island.SetOutlineWidth(conspicuousness);
                DrawLine();
            }
        }

        /// <summary>
        /// Method to hide the markings, to hide the linerenderer and the outline of the connected island
        /// </summary>
        private void HideMarkings()
        {
            island.HideOutline();
            lineRenderer.enabled = false;

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }

        /// <summary>
        /// Method to colorize the background of the text
        /// </summary>
        /// <param name="lerpValue">Defines the color</param>
        private void ColorizeBackground(float lerpValue)
        {
            if (backgroundColorTween != null) backgroundColorTween.Kill();
            backgroundColorTween = transparentBackground.DOColor(GetLerpedColor(lerpValue), 0.5f);
        }

        /// <summary>
        /// Method to colorize the selectButton
        /// </summary>
        /// <param name="lerpValue">Defines the color</param>
        private void ColorizeButton(float lerpValue)
        {
            if (buttonColorTween != null) buttonColorTween.Kill();
            buttonColorTween = selectButton.GetComponent<Image>().DOColor(GetLerpedColor(lerpValue), 0.5f);
        }

        /// <summary>
        /// Method to colorize the glow of the scenario text
        /// </summary>
        /// <param name="lerpValue">Defines the color</param>
        private void Glow(float lerpValue)
        {
            if (glowTween != null) glowTween.Kill();
            glowTween = scenarioNameGlow.DOColor(GetLerpedColor(lerpValue), 0.5f);
        }

        /// <summary>
        /// Method to get the activated color lerped between MIN_ALPHA and MAX_ALPHA
        /// </summary>
        /// <param name="lerpValue">Defines the interpolation value</param>
        /// <returns>Returns the color</returns>
        private Color GetLerpedColor(float lerpValue)
        {
            return Colors.GetActivatedColor(Mathf.LerpUnclamped(MIN_ALPHA, MAX_ALPHA, lerpValue));
        }

        /// <summary>
        /// Method to draw the height of the lineRenderer
        /// </summary>
        private void DrawLine()
        {
            Vector3 pointA = planetMenu.Cam.ScreenToWorldPoint(transform.position + (20f + island.transform.position.z) * Vector3.forward);
            Vector3 pointB = Vector3.positiveInfinity;
            foreach (Transform connectionPoint in island.ConnectionPoints)
                if ((pointB - pointA).sqrMagnitude > (connectionPoint.position - pointA).sqrMagnitude)
                    pointB = connectionPoint.position;

            lineRenderer.SetPosition(0, pointA);
            lineRenderer.SetPosition(1, pointB);

            lineRenderer.widthMultiplier = 0.0125f * island.OutlineWidth;
        }

        /// <summary>
        /// Callback, when the button is pressed
        /// </summary>
        public void Selected()
        {
            planetMenu.ScenarioSelected(this);
            transform.SetParent(planetMenu.ScenarioNameCenter);
            Move(planetMenu.ScenarioNameCenter.position);
            Scale(1.5f);
            ColorizeBackground(0f);
            ColorizeButton(0f);
            Glow(1.25f);
            HideMarkings();
            selectButton.interactable = false;
        }

        /// <summary>
        /// Method to allow to use the button after a delay
        /// </summary>
        public void Unselected()
        {
            StartCoroutine(UnselectAnimation());
        }

        /// <summary>
        /// Method to automatically unlock the button to prevent deadlock
        /// </summary>
        private IEnumerator UnselectAnimation()
        {
            yield return new WaitForSeconds(1f);
            selectButton.interactable = true;
        }

        /// <summary>
        /// Method to destroy the scenarioButton
        /// </summary>
        public void Delete()
        {
            selectButton.interactable = false;
            HideMarkings();
            Hide();
            island.HideOutline();

            transparencyTween.OnComplete(() => Destroy(gameObject));
        }
    }
}
