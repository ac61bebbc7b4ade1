/*
 * Contract for one input mode: a pausable state with start, pause, continue and end hooks, a
 * per-frame update, pointer callbacks that receive a Vector3 position, and zoom and rotate
 * callbacks that receive a float amount.
 */
using UnityEngine;

namespace Alvario.Modules.Input
{
    public interface IInputMode
    {
        bool Paused { get; set; }

        void OnStart();

        void OnPause();

        void OnContinue();

        void OnEnd();

        void OnUpdate();

        void OnClick(Vector3 position);

        void OnMove(Vector3 position);

        void OnPress(Vector3 position);

        void OnRelease(Vector3 position);

        void OnPositionHold(Vector3 position);

        void OnActiveInput(Vector3 position);

        void OnZoom(float value);

        void OnRotate(float value);
    }
}
