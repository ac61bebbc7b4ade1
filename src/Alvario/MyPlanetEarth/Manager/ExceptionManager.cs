using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class ExceptionManager : MonoBehaviour
    {
        public enum ExceptionPriorities
        {
            Soft,       // Should be logged in console.
            Middle,     // Require appearence in console downwards
            Hard,
        };

        public static ExceptionManager instance;
        public static ExceptionManager Instance => instance;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Handles an error depending on its priority.
        /// Priorites are inserted as a parameter.
        /// Soft errors are logged to the console, mid errors are logged as errors,
        /// hard errors slow the game down almost to a halt.
        /// </summary>
        /// <param name="prioritie">eg. Soft, Mid, Hard</param>
        public void ThrowException(ExceptionPriorities prioritie, string key)
        {
            switch (prioritie)
            {
                case ExceptionPriorities.Soft:
                    ThrowSoftException(key);
                    break;
                case ExceptionPriorities.Middle:
                    ThrowMiddleException(key);
                    break;
                case ExceptionPriorities.Hard:
                    ThrowHardException(key);
                    break;
            }
        }

        private void ThrowSoftException(string key)
        {
            Debug.Log("Exception: " + key);
        }

        private void ThrowMiddleException(string key)
        {
            Debug.LogError("Exception: " + key);
        }

        private void ThrowHardException(string key)
        {
            Time.timeScale = 0.01f;
        }
    }
}
