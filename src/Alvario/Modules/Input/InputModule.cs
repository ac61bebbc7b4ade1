/*
 * Owns one platform-specific Input source and routes its gesture events to whichever input mode is
 * current, keeping paused modes on a stack so they can resume later. OnRegister must run before
 * Update, since it creates the Input that every other method subscribes to. StartMode wires up the
 * new mode's handlers, then either pauses and stacks the old mode or aborts it, and finally starts
 * the new one. ContinuePreviousMode pops the stack and wires the popped mode up again. Each frame,
 * Update polls the Input, which raises its events into the subscribed mode, and then calls the
 * mode's own OnUpdate unless it is paused.
 */
using System;
using System.Collections.Generic;
using Alvario.Modules.Core;
using UnityEngine;

namespace Alvario.Modules.Input
{
    public class InputModule:MonoBehaviour, IInputModule
    {
        public Input Input { get; protected set; }
        
        public IInputMode CurrentInputMode { get; protected set; }
        
        public IInputMode PreviousInputMode => _previousInputModes.Peek();
        
        private readonly Stack<IInputMode> _previousInputModes = new Stack<IInputMode>();

        /// <summary>
        /// Each handler is removed before it is added, so a mode stays subscribed at most once per
        /// event even if this runs twice for it.
        /// </summary>
        protected void RegisterEvents(IInputMode mode)
        {
            Input.Click -= mode.OnClick;
            Input.Click += mode.OnClick;
            
            Input.Move -= mode.OnMove;
            Input.Move += mode.OnMove;
            
            Input.Stationary -= mode.OnPositionHold;
            Input.Stationary += mode.OnPositionHold;
            
            Input.Press -= mode.OnPress;
            Input.Press += mode.OnPress;
            Input.ActiveInput -= mode.OnActiveInput;
            Input.ActiveInput += mode.OnActiveInput;
            Input.Release -= mode.OnRelease;
            Input.Release += mode.OnRelease;
            
            Input.Rotate -= mode.OnRotate;
            Input.Rotate += mode.OnRotate;
            
            Input.Zoom -= mode.OnZoom;
            Input.Zoom += mode.OnZoom;
        }
        
        /// <summary>
        /// An exception while unsubscribing is logged as a warning rather than thrown, so a failed
        /// removal does not stop a mode switch.
        /// </summary>
        protected void UnRegisterEvents(IInputMode mode)
        {
            try
            {
                Input.Click -= mode.OnClick;
                Input.Move -= mode.OnMove;
                Input.Stationary -= mode.OnPositionHold;
                Input.ActiveInput -= mode.OnActiveInput;
                Input.Press -= mode.OnPress;
                Input.Release -= mode.OnRelease;
                Input.Rotate -= mode.OnRotate;
                Input.Zoom -= mode.OnZoom;
            }
            catch (Exception ex)
            {
                ModuleLogger.LogWarning(this, ex+"\nInput: "+Input?.ToString());
            }
        }
        
        /// <summary>
        /// Changes the input mode a new input mode. If you wish to pause the current mode use the parameter pausePrevious.
        /// This means that the current mode will be paused, and when the new mode is aborted it will continue.
        /// </summary>
        /// <param name="mode">The mode.</param>
        /// <param name="pausePrevious">Should the current mode be paused and restored after the next one ends?</param>
        public void StartMode(IInputMode mode, bool pausePrevious = false)
        {
            // The new mode is wired up before the current one is paused or aborted, and its
            // OnStart runs last, after Paused has been cleared.
            UnRegisterEvents(mode);
            RegisterEvents(mode);

            if (CurrentInputMode != null)
            {
                if (pausePrevious)
                {
                    // Pausing unsubscribes the old mode and marks it paused, and pushing it lets
                    // ContinuePreviousMode restore it later; without pausePrevious it is ended and
                    // dropped instead.
                    PauseCurrentMode();
                    _previousInputModes.Push(CurrentInputMode);
                }
                else
                {
                    AbortCurrentMode();
                }
            }

            CurrentInputMode = mode;
            CurrentInputMode.Paused = false;
            mode.OnStart();
        }

        public void PauseCurrentMode()
        {
            if(CurrentInputMode == null)
                return;            
            UnRegisterEvents(CurrentInputMode);
            CurrentInputMode.OnPause();
            CurrentInputMode.Paused = true;
        }

        public void AbortCurrentMode()
        {
            if(CurrentInputMode == null)
                return;            
            UnRegisterEvents(CurrentInputMode);
            CurrentInputMode.Paused = false;
            // OnEnd runs after the handlers are removed and Paused is cleared; the mode is not
            // pushed, so it cannot be resumed.
            CurrentInputMode.OnEnd();
            CurrentInputMode = null;   
        }

        public void ContinuePreviousMode()
        {
            if(CurrentInputMode != null)
                AbortCurrentMode();
            // Stack.Pop throws InvalidOperationException when no mode was paused, as does Peek in
            // PreviousInputMode.
            CurrentInputMode = _previousInputModes.Pop();
            ContinueCurrentMode();            
        }

        public void ContinueCurrentMode()
        {
            if(CurrentInputMode == null)
                return;            
            RegisterEvents(CurrentInputMode);
            CurrentInputMode.Paused = false;
            CurrentInputMode.OnContinue();            
        }
        
        void Update()
        {
            // Input.Update raises this frame's gesture events, so the mode's handlers run before
            // its OnUpdate.
            Input.Update();
            
            // Update the input mode, if it exists and is not paused currently.
            if(CurrentInputMode != null && !CurrentInputMode.Paused)
                CurrentInputMode.OnUpdate();
        }
        
        public void OnRegister()
        {
            // Mobile platforms get the touch-based MobileInput; every other platform gets
            // StandaloneInput.
            if (Application.isMobilePlatform)
            {
                Input = new MobileInput();
            }
            else
            {
                Input = new StandaloneInput();
            }
        }

        public void OnGameInitialized()
        {
            
        }

        public void Dispose(){}
        
        
    }
}
