/*
 * Merges several Input sources into one and re-raises each event at most once per Update.
 * SetInputs subscribes to every source's events. Update then clears the per-event flags and
 * updates each source in array order, so within a frame the first source to raise an event wins
 * and later ones are dropped. Until SetInputs is called, Update does nothing.
 */
using System;
using UnityEngine;

namespace Alvario.Modules.Input
{
    public class MultiInput : Input
    {
        public override event Action<Vector3> Click;
        public override event Action<Vector3> Move;
        public override event Action<Vector3> Release;
        public override event Action<Vector3> Press;
        public override event Action<Vector3> Stationary;
        public override event Action<float> Zoom;
        public override event Action<float> Rotate;
        public override event Action<Vector3> ActiveInput;
        
        /// <summary>
        /// Each flag records that its event has already fired this cycle; it is set even when
        /// nobody is subscribed, so later sources still stay silent.
        /// </summary>
        private bool _clicked;
        private bool _pressed;
        private bool _released;
        private bool _moved;
        private bool _activeInput;
        private bool _rotated;
        private bool _zoomed;
        private bool _stationary;

        private Input[] _inputs;

        public override void Update()
        {
            if (_inputs == null) return;
            
            // The flags must be cleared before the child updates, or this frame's events would be
            // blocked by last frame's flags.
            _clicked = false;
            _pressed = false;
            _released = false;
            _moved = false;
            _activeInput = false;
            _rotated = false;
            _zoomed = false;
            _stationary = false;

            // Example: with a touch source and a mouse source both raising Click in one frame,
            // only the position from whichever comes first in the array is forwarded.
            for (var i = 0; i < _inputs.Length; i++)
            {
                _inputs[i].Update();
            }
        }

        public void SetInputs(Input[] inputs)
        {
            _inputs = inputs;
            
            for (var i = 0; i < inputs.Length; i++)
            {
                inputs[i].Click += OnClick;
                inputs[i].ActiveInput += OnActiveInput;
                inputs[i].Press += OnPress;
                inputs[i].Move += OnMove;
                inputs[i].Release += OnRelease;
                inputs[i].Rotate += OnRotate;
                inputs[i].Zoom += OnZoom;
                inputs[i].Stationary += OnStationary;
            }
        }

        private void OnStationary(Vector3 vector3)
        {
            if (!_stationary) Stationary?.Invoke(vector3);
            _stationary = true;
        }

        private void OnZoom(float f)
        {
            if (!_zoomed) Zoom?.Invoke(f);
            _zoomed = true;
        }

        private void OnRotate(float f)
        {
            if (!_rotated) Rotate?.Invoke(f);
            _rotated = true;
        }

        private void OnRelease(Vector3 vector3)
        {
            if (!_released) Release?.Invoke(vector3);
            _released = true;
        }

        private void OnMove(Vector3 vector3)
        {
            if (!_moved) Move?.Invoke(vector3);
            _moved = true;
        }

        private void OnPress(Vector3 vector3)
        {
            if (!_pressed) Press?.Invoke(vector3);
            _pressed = true;
        }

        private void OnActiveInput(Vector3 vector3)
        {
            if (!_activeInput) ActiveInput?.Invoke(vector3);
            _activeInput = true;
        }

        private void OnClick(Vector3 vector3)
        {
            // This follows the same once-per-cycle rule, written with an explicit null check.
            if (Click != null && !_clicked)
                Click.Invoke(vector3);
            _clicked = true;
        }
    }
}
