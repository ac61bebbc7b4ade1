/*
 * Keeps one scene-wide instance that registers the scene's input module on Awake and unregisters
 * it on destroy, and switches that module between a default mode and a navigation mode. Each
 * switch starts the new mode on the module, records it as current, then reapplies the stored pause
 * flag so a paused state carries over to the new mode. Start enters the default mode once the
 * module is registered.
 */
using Alvario.Modules.Core;
using Alvario.Modules.Input;
using Alvario.MyPlanetEarth.Input;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    // this manager is just here as a door. Used to interface the InputModuleManager with the rest of the game
    public class InputModeManager : MonoBehaviour
    {
        [Header("Runtimevalues")]
        [SerializeField]
        private InputModule module;
        private static InputModeManager instance;
        public static InputModeManager Instance => instance;


        // the mode
        [SerializeField]
        private DefaultInputMode defaultInputMode;
        private IInputMode currentInputmode;
        public IInputMode CurrentInputMode => currentInputmode;
        [SerializeField]
        private bool isPaused;


        public static bool IsCurrentInputMode<T>()
        {
            // Returns false when no instance exists instead of throwing, so callers may ask before
            // Awake or after destroy.
            return Instance == null ? false : Instance.CurrentInputMode is T;
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
                module = ModuleManager.RegisterModule<InputModule>(FindObjectOfType<InputModule>());
            }
            else
            {
                // A second instance throws, and the first keeps the module registration.
                throw new DuplicateSingletonException();
            }
        }

        private void OnDestroy()
        {
            ModuleManager.UnregisterModule<InputModule>();

            instance = null;
        }

        private void Start()
        {
            StartDefaultMode();
        }

        public void PauseCurrentMode()
        {
            module.PauseCurrentMode();
            isPaused = true;
        }

        public void UnpauseCurrentMode()
        {
            module.ContinueCurrentMode();
            isPaused = false;
        }

        public void StartDefaultMode()
        {
            // Asking for the mode that is already current does nothing, so the pause flag is not
            // reapplied then.
            if (!(currentInputmode is DefaultInputMode))
            {
                if (defaultInputMode == null)
                {
                    // The default mode object is created at most once and reused on later switches
                    // back to it.
                    defaultInputMode = new DefaultInputMode();
                    module.StartMode(defaultInputMode, false);
                }
                else
                {
                    module.StartMode(defaultInputMode, false);
                }
                currentInputmode = defaultInputMode;

                // For example, pausing in navigation then switching to default starts default and
                // pauses it straight away.
                if (isPaused)
                {
                    PauseCurrentMode();
                }
                else
                {
                    UnpauseCurrentMode();
                }
            }
        }

        /// <summary>
        /// The placeable reaches only a newly created navigation mode, and it is ignored when
        /// navigation is already current.
        /// </summary>
        public void StartNavigationMode(Interactables.Placeable placeable = null)
        {
            if (!(currentInputmode is NavigationInputMode))
            {
                NavigationInputMode navigationInputMode = new NavigationInputMode(placeable);
                module.StartMode(navigationInputMode, false);
                currentInputmode = navigationInputMode;

                if (isPaused)
                {
                    PauseCurrentMode();
                }
                else
                {
                    UnpauseCurrentMode();
                }
            }
        }
    }
}
