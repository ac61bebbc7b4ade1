/*
 * Holds the radius, edge smoothing and screen position of a mask cutout on a UI graphic. When a
 * focus target is set, the cutout follows it in every LateUpdate. A world-space target is
 * projected through the main camera, and otherwise the target's transform position is used as is.
 * The position is stored as an offset from the screen center, and DOTween helpers animate radius
 * and smoothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.ShaderComponents
{
    public class InverseMask : MaskableGraphic
    {
        [Header("InverseMask Values")]
        [SerializeField] private float _radius;
        [SerializeField] private float _smoothing;
        [SerializeField] private Vector2 _cutoutPosition;

        private GameObject _focusTarget;
        private bool _worldSpaceTarget;

        public float Radius { get => _radius; set => _radius = value; }
        public float Smoothing { get => _smoothing; set => _smoothing = value; }
        public Vector2 CutoutPosition { get => _cutoutPosition; set => _cutoutPosition = value; }

        private void LateUpdate()
        {
            if (_focusTarget != null)
            {
                UpdateCutoutPosition();
            }
        }

        public void SetFocusTarget(GameObject target, bool worldSpace)
        {
            _focusTarget = target;
            _worldSpaceTarget = worldSpace;
            UpdateCutoutPosition();
        }

        public void ResetMask()
        {
            // Clearing the target stops LateUpdate from moving the cutout.
            _focusTarget = null;
            _radius = 0f;
            _smoothing = 0f;
            _cutoutPosition = Vector2.zero;
        }

        public Tweener DORadius(float endValue, float duration)
        {
            return DOTween.To(() => Radius, x => Radius = x, endValue, duration);
        }

        public Tweener DOSmoothing(float endValue, float duration)
        {
            return DOTween.To(() => Smoothing, x => Smoothing = x, endValue, duration);
        }

        private void UpdateCutoutPosition()
        {
            if (_focusTarget == null)
            {
                return;
            }

            Vector2 screenPosition = _worldSpaceTarget
                ? (Vector2)Camera.main.WorldToScreenPoint(_focusTarget.transform.position)
                : (Vector2)_focusTarget.transform.position;
            // Measures from the screen center: on a 1920×1080 screen a target at (960, 540) gives
            // (0, 0), and one at (1060, 540) gives (100, 0).
            _cutoutPosition = screenPosition - new Vector2(Screen.width, Screen.height) * 0.5f;
        }
    }
}
