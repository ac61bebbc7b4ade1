// Stand-in for UnityEngine.Light, ParticleSystem and Terrain: their settings as state, no lighting, particles or terrain data.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public float intensity { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        private MinMaxCurve startSize = 1f;
        private MinMaxCurve rateOverTime = 10f;
        private bool emissionEnabled = true;

        /// <summary>
        /// Here isPlaying stays false until Play is called, so nothing starts on its own. Unity's
        /// ParticleSystem plays on awake by default and also has Stop and Pause, which this stub
        /// lacks.
        /// </summary>
        public bool isPlaying { get; private set; }

        public MainModule main => new MainModule(this);

        public EmissionModule emission => new EmissionModule(this);

        public void Play() => isPlaying = true;

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve startSize
            {
                get => system.startSize;
                set => system.startSize = value;
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get => system.emissionEnabled;
                set => system.emissionEnabled = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => system.rateOverTime;
                set => system.rateOverTime = value;
            }
        }

        public struct MinMaxCurve
        {
            public float constantMax { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constantMax = constant };
        }
    }

    public class ParticleSystemRenderer : Renderer
    {
    }

    public class Terrain : Behaviour
    {
        // A blank terrain is flat at its own height.
        public float SampleHeight(Vector3 worldPosition) => 0f;
    }
}
