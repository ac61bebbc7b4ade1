using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Menu.Menus.Helper;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Alvario.MyPlanetEarth.Interface.Menu
{
    public class Island : MonoBehaviour
    {
        [Header("Attributes")]
        [SerializeField] private int scenarioId;

        [Header("References")]
        [SerializeField] private Transform swimHeight;
        [SerializeField] private GameObject mesh;
        [SerializeField] private GameObject connectionPointsParent;
        [SerializeField] private GameObject scenarioAssets;

        #region InternalFields
        private ScenariosJsonTemplate scenario;
        private ScenarioButton scenarioButton;
        private Outline outline;
        private Transform[] connectionPoints;
        private TweenerCore<Vector3, Vector3, VectorOptions> tween;
        private Transform[] assetParts;
        private Vector3[] assetPartsFocusScales;
        private Coroutine coroutine;
        private bool focused;
        #endregion

        #region Constants
        private const float MIN_OUTLINE_WIDTH = 4;
        private const float MAX_OUTLINE_WIDTH = 12;
        private const float ANIMATION_DURATION = 0.25f;
        private const float MIN_ISLAND_SWIM_HEIGHT = 0.0f;
        private const float MAX_ISLAND_SWIM_HEIGHT = 0.2f;
        private const float ASSET_PARTS_MIN_SCALE_FACTOR = 0.9f;
        private const float ASSET_PARTS_MAX_SCALE_FACTOR = 1f;
        #endregion

        #region Properties
        public int ScenarioId { get { return scenarioId; } }
        public ScenariosJsonTemplate Scenario { get { return scenario; } }
        public ScenarioButton ScenarioButton { get { return scenarioButton; } }
        public float OutlineWidth { get { return outline.OutlineWidth; } }
        public Transform[] ConnectionPoints { get { return connectionPoints; } }
        public bool Focused { get { return focused; } }
        #endregion

        float scaleFactor = ASSET_PARTS_MIN_SCALE_FACTOR;

        public void Setup(ScenariosJsonTemplate scenario)
        {
            this.scenario = scenario;

            outline = mesh.AddComponent<Outline>();
            outline.OutlineMode = Outline.Mode.OutlineVisible;
            outline.enabled = false;

            connectionPoints = connectionPointsParent.GetComponentsInChildren<Transform>();

            assetParts = scenarioAssets.GetComponentsInChildren<Transform>().Skip(2).ToArray(); // skip parent and mesh
            assetPartsFocusScales = assetParts.Select(x => x.localScale).ToArray();

            SetAssetPartScale(ASSET_PARTS_MIN_SCALE_FACTOR);
        }

        public void Focus(ScenarioButton button)
        {
            if (focused)
            {
                return;
            }

            focused = true;

            scenarioButton = button;

            if (tween != null)
            {
                tween.Kill();
            }

            tween = swimHeight.DOLocalMoveY(MIN_ISLAND_SWIM_HEIGHT - 0.05f, 0.3f).OnComplete(() => { tween = swimHeight.DOLocalMoveY(MAX_ISLAND_SWIM_HEIGHT, MAX_ISLAND_SWIM_HEIGHT); });

            if(coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            coroutine = StartCoroutine(EnlargeAssetParts());
        }

        private IEnumerator EnlargeAssetParts()
        {
            float time = 0;
            float startScale = scaleFactor;
            var wait = new WaitForEndOfFrame();

            while (time < ANIMATION_DURATION)
            {
                time = Mathf.Clamp(time + Time.deltaTime, 0f, ANIMATION_DURATION);
                scaleFactor = Mathf.Lerp(startScale, ASSET_PARTS_MAX_SCALE_FACTOR, time / ANIMATION_DURATION);

                SetAssetPartScale(scaleFactor);

                yield return wait;
            }
        }

        public void Unfocus()
        {
            if (!focused)
            {
                return;
            }

            focused = false;

            scenarioButton = null;

            if (tween != null)
            {
                tween.Kill();
            }

            tween = swimHeight.DOLocalMoveY(MIN_ISLAND_SWIM_HEIGHT, 0.5f);

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }

            coroutine = StartCoroutine(ShrinkAssetParts());
        }

        private IEnumerator ShrinkAssetParts()
        {
            float time = 0;
            float startScale = scaleFactor;
            var wait = new WaitForEndOfFrame();

            while (time < ANIMATION_DURATION)
            {
                time = Mathf.Clamp(time + Time.deltaTime, 0f, ANIMATION_DURATION);
                scaleFactor = Mathf.Lerp(startScale, ASSET_PARTS_MIN_SCALE_FACTOR, time / ANIMATION_DURATION);

                SetAssetPartScale(scaleFactor);

                yield return wait;
            }
        }

        private void SetAssetPartScale(float scaleFactor)
        {
            for (var counter = 0; counter < assetParts.Length; counter++)
            {
                assetParts[counter].localScale = scaleFactor * assetPartsFocusScales[counter];
            }
        }

        public void ShowOutline()
        {
            outline.enabled = true;
        }

        public void HideOutline()
        {
            outline.enabled = false;
        }

        public void SetOutlineWidth(float conspicuousness)
        {
            outline.OutlineWidth = Mathf.Lerp(MIN_OUTLINE_WIDTH, MAX_OUTLINE_WIDTH, conspicuousness);
        }
    }
}
