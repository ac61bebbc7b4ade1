/*
 * Turns mouse buttons and the scroll wheel into the Input events once per Update. The left button
 * yields Press, Click, Move, Stationary, Release and ActiveInput. A right-button drag and the
 * wheel yield Zoom and Rotate. The inherited State keeps a left drag and a right drag from running
 * at once, and _lastFramePosition lets each frame tell whether the pointer moved.
 */
using System;
using UnityEngine;

namespace Alvario.Modules.Input
{
    public class StandaloneInput : Input
    {
        public override event Action<Vector3> Click;
        public override event Action<Vector3> Move;
        public override event Action<Vector3> Release;
        public override event Action<Vector3> Press;
        public override event Action<Vector3> Stationary;
        public override event Action<Vector3> ActiveInput;

        public override event Action<float> Zoom;
        public override event Action<float> Rotate;

        private float _clickFireCounter;
        private Vector3? _startPos;

        private Vector3 _lastFramePosition = Vector3.zero;

        public override void Update()
        {
            if (UnityEngine.Input.GetMouseButton(0))
            {
                ActiveInput?.Invoke(UnityEngine.Input.mousePosition);
            }

            // Unscaled time keeps click timing correct when Time.timeScale changes; the counter
            // restarts on each left press.
            _clickFireCounter += Time.unscaledDeltaTime;

            if (State != TouchState.Zoom &&
                (UnityEngine.Input.GetMouseButton(0) || UnityEngine.Input.GetMouseButtonUp(0)))
            {
                if (State == TouchState.None && UnityEngine.Input.GetMouseButtonDown(0))
                {
                    _startPos = UnityEngine.Input.mousePosition;
                    _clickFireCounter = 0;
                    Press?.Invoke(UnityEngine.Input.mousePosition);
                }
                else if (State == TouchState.None && UnityEngine.Input.GetMouseButtonUp(0))
                {
                    // A release counts as a Click only within 0.5 seconds of the press and while
                    // State is still None, that is, without a drag.
                    if (Click != null && _clickFireCounter <= 0.5f) Click.Invoke(UnityEngine.Input.mousePosition);

                    if (Release != null) Release.Invoke(UnityEngine.Input.mousePosition);

                    _startPos = null;
                }
                else if (UnityEngine.Input.GetMouseButtonUp(0))
                {
                    if (Release != null) Release.Invoke(UnityEngine.Input.mousePosition);

                    State = TouchState.None;
                    _startPos = null;
                }
                else if (_lastFramePosition != UnityEngine.Input.mousePosition)
                {
                    // && binds tighter than ||, so this is true when an undragged press has moved
                    // past Input.MoveDistance, or when a drag is already under way.
                    if (State == TouchState.None && _startPos != null &&
                        Vector3.Distance(_startPos.Value, UnityEngine.Input.mousePosition) > Input.MoveDistance ||
                        State == TouchState.Move)
                    {
                        Move?.Invoke(UnityEngine.Input.mousePosition);
                        State = TouchState.Move;
                        // The early return skips Stationary, the scroll wheel and the position
                        // update below for this frame.
                        return;
                    }
                }

                if (UnityEngine.Input.GetMouseButton(0) && _lastFramePosition == UnityEngine.Input.mousePosition)
                    Stationary?.Invoke(UnityEngine.Input.mousePosition);
            }
            else if (State != TouchState.Move)
            {
                if (UnityEngine.Input.GetMouseButton(1) || UnityEngine.Input.GetMouseButtonUp(1))
                    if (UnityEngine.Input.GetMouseButtonDown(1))
                    {
                        State = TouchState.Zoom;
                        _startPos = UnityEngine.Input.mousePosition;
                    }
                    else if (UnityEngine.Input.GetMouseButton(1) && _startPos != null)
                    {
                        // _startPos is reset each frame, so delta is per frame; moving from
                        // (100,200) to (110,180) gives delta (-10,20), which means Zoom 8 and
                        // Rotate 2.
                        var delta = _startPos.Value - UnityEngine.Input.mousePosition;
                        Zoom?.Invoke(delta.y * 0.4f);
                        Rotate?.Invoke(delta.x * -0.2f);
                        _startPos = UnityEngine.Input.mousePosition;
                    }
                    else if (UnityEngine.Input.GetMouseButtonUp(1))
                    {
                        if (Release != null) Release.Invoke(UnityEngine.Input.mousePosition);
                        _startPos = null;
                        State = TouchState.None;
                    }
            }

            if (Mathf.Abs(UnityEngine.Input.GetAxis("Mouse ScrollWheel")) > 0 && Zoom != null)
            {
                // A wheel axis of 0.1 becomes Zoom(10), and Release follows each wheel step.
                Zoom.Invoke(UnityEngine.Input.GetAxis("Mouse ScrollWheel") * 100);
                if (Release != null) Release.Invoke(UnityEngine.Input.mousePosition);
            }

            _lastFramePosition = UnityEngine.Input.mousePosition;
        }
    }
}
