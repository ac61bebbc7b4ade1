/*
 * Turns Unity's per-frame touch data into the abstract gesture events. A single touch yields
 * press, move, hold, release and click, while two touches yield zoom and rotation deltas. Its
 * fields carry state from one frame to the next, so Update has to be called once per frame. Once a
 * second finger lands, single-touch handling stays off until every finger lifts, which also resets
 * the turn count and the inherited State to None.
 */
using System;
using UnityEngine;

namespace Alvario.Modules.Input
{
    public class MobileInput : Input
    {
        private float _distanceLastFrame;
        private float _angleLastFrame;
        private int _fullRotations;
        /// <summary>
        /// Screen-space path length in pixels of the current single touch; null means the next
        /// one-touch frame starts measuring again at zero.
        /// </summary>
        private float? _singleTouchDistance;
        /// <summary>
        /// Accumulates Time.deltaTime while one finger is down and is reset to zero when a touch
        /// begins.
        /// </summary>
        private float _clickFireCounter;
        private bool _twoFingerGesture;

        public override event Action<Vector3> Click;
        public override event Action<Vector3> Move;
        public override event Action<Vector3> Release;
        public override event Action<Vector3> Press;
        public override event Action<Vector3> Stationary;
        public override event Action<Vector3> ActiveInput;
        public override event Action<float> Zoom;
        public override event Action<float> Rotate;

        public override void Update()
        {
            // _twoFingerGesture keeps a finger left over after a pinch from being treated as a new
            // single touch.
            if (UnityEngine.Input.touchCount == 1 && !_twoFingerGesture)
            {
                // Path length example: positions (0,0), (12,5) and (24,10) in three frames give 0,
                // then 13, then 26, which passes the default MoveDistance of 20 on the third
                // frame.
                if (_singleTouchDistance.HasValue)
                    _singleTouchDistance += Vector2.Distance(UnityEngine.Input.GetTouch(0).position, LastPosition);
                else
                    _singleTouchDistance = 0f;

                LastPosition = UnityEngine.Input.GetTouch(0).position;
                ActiveInput?.Invoke(LastPosition);

                _clickFireCounter += Time.deltaTime;

                TouchPhase phase = UnityEngine.Input.GetTouch(0).phase;

                if (phase == TouchPhase.Began)
                {
                    _clickFireCounter = 0f;
                    Press?.Invoke(LastPosition);
                }
                else if (phase == TouchPhase.Moved && _singleTouchDistance > MoveDistance)
                {
                    // Move fires only once the path exceeds MoveDistance, and State switches to
                    // Move so the end of this touch is not reported as a click.
                    Move?.Invoke(LastPosition);
                    State = TouchState.Move;
                }
                else if (phase == TouchPhase.Ended && State == TouchState.None)
                {
                    // With State still None, the touch ends as both a release and a click, and the
                    // path measure resets for the next touch.
                    _singleTouchDistance = null;
                    Release?.Invoke(LastPosition);
                    Click?.Invoke(LastPosition);
                }
                else if (phase == TouchPhase.Ended && State == TouchState.Move && _singleTouchDistance > MoveDistance)
                {
                    // A dragged touch ends with Release only and no Click.
                    _singleTouchDistance = null;
                    Release?.Invoke(LastPosition);
                }
                else if (phase == TouchPhase.Stationary)
                {
                    Stationary?.Invoke(LastPosition);
                }
            }
            else if (UnityEngine.Input.touchCount == 2)
            {
                _twoFingerGesture = true;

                // The second finger's position becomes LastPosition and is reported as the active
                // input.
                LastPosition = UnityEngine.Input.GetTouch(1).position;
                ActiveInput?.Invoke(LastPosition);

                Touch firstTouch = UnityEngine.Input.GetTouch(0);
                Touch secondTouch = UnityEngine.Input.GetTouch(1);

                if (firstTouch.phase == TouchPhase.Began || secondTouch.phase == TouchPhase.Began)
                {
                    // When either finger lands, the current spacing and angle become the baseline,
                    // so the first movement frame reports small deltas rather than a jump.
                    _distanceLastFrame = Vector2.Distance(firstTouch.position, secondTouch.position);
                    _angleLastFrame = GetAngle(firstTouch.position, secondTouch.position);
                }
                else if (firstTouch.phase == TouchPhase.Ended && secondTouch.phase == TouchPhase.Ended)
                {
                    Release?.Invoke(firstTouch.position);
                }
                else if (firstTouch.phase == TouchPhase.Moved || secondTouch.phase == TouchPhase.Moved)
                {
                    State = TouchState.Zoom;

                    float distance = Vector2.Distance(firstTouch.position, secondTouch.position);
                    // Zoom receives a tenth of the change in finger spacing: fingers moving from
                    // 200 to 230 pixels apart give +3, while pinching in gives negative values.
                    Zoom?.Invoke((distance - _distanceLastFrame) * 0.1f);
                    _distanceLastFrame = distance;

                    float angle = GetAngle(firstTouch.position, secondTouch.position);
                    float previousAngle = _angleLastFrame + _fullRotations * 360f;

                    // GetAngle wraps at 0/360, so counting full turns keeps the angle continuous:
                    // last angle 350 and new angle 5 give previousAngle 350, _fullRotations 1 and
                    // rotation 5 + 360 − 350 = 15.
                    if (_angleLastFrame > 270f && angle < 90f)
                        _fullRotations++;
                    else if (_angleLastFrame < 90f && angle > 270f)
                        _fullRotations--;

                    float rotation = angle + _fullRotations * 360f - previousAngle;
                    Rotate?.Invoke(rotation);

                    _angleLastFrame = angle;
                }
            }
            else if (UnityEngine.Input.touchCount == 0)
            {
                // With no touches, the two-finger lock, the turn count and State reset, ready for
                // the next gesture.
                _twoFingerGesture = false;
                _fullRotations = 0;
                State = TouchState.None;
            }
        }

        /// <summary>
        /// Atan2 yields −180 to 180 degrees; adding 180 maps the direction from the second point to
        /// the first into the range 0 to 360.
        /// </summary>
        private float GetAngle(Vector2 pos1, Vector2 pos2)
        {
            Vector2 direction = pos1 - pos2;
            return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg + 180f;
        }
    }
}
