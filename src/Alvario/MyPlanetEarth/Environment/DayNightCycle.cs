/*
 * Rotates and tints a directional light through a 360-second day-night cycle, driven by a local
 * clock that follows GameManager.TotalGameTime.
 */
using UnityEngine;
using Alvario.MyPlanetEarth.Manager;

namespace Alvario.MyPlanetEarth.Environment
{
    public class DayNightCycle : MonoBehaviour
    {
        [SerializeField] private Light _light;

        private static Color SUNLIGHT_COLOR = new Color(1f, 1f, 0.7688679f, 1f);
        private static Color MOONLIGHT_COLOR = new Color(0.6242435f, 0.7118583f, 0.7924528f, 1f);
        private const float CYCLE_TIME = 360f /*s*/;
        private Color _lightColor = SUNLIGHT_COLOR;
        private float _time;

        private void Start()
        {
            GameManager.Instance.OnTotalGameTimeChanged += OnTotalTimeChanged;
        }

        private void Update()
        {
            // The local clock advances with frame time but can run at most one second ahead of the
            // game's total time; OnTotalTimeChanged pulls it forward when it falls behind.
            _time = Mathf.Min(_time + Time.deltaTime, GameManager.Instance.TotalGameTime + 1);

            var position = _time / CYCLE_TIME % 1f;

            // Set time-dependent properties
            _lightColor = position > 0.5f ? MOONLIGHT_COLOR : SUNLIGHT_COLOR;

            // Update environment light
            _light.color = Color.Lerp(_light.color, _lightColor, Time.deltaTime * 0.5f);

            // Gives one full turn per cycle: _time 90 gives position 0.25 and yaw 0 in sunlight,
            // and _time 270 gives position 0.75 and yaw -180 in moonlight.
            var rotation = Mathf.Lerp(90f, -270f, position);
            _light.transform.rotation = Quaternion.Euler(65f, rotation, 0f);
        }

        private void OnTotalTimeChanged(int time)
        {
            _time = _time < GameManager.Instance.TotalGameTime ? GameManager.Instance.TotalGameTime : _time;
        }
    }
}
