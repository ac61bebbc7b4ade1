// Stand-in for UnityEngine.Animation, Animator and RuntimeAnimatorController: which clip or state was asked to play, no animating.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        private string clip;

        public bool Play(string animation)
        {
            clip = animation;
            return true;
        }

        public void PlayQueued(string animation) => clip ??= animation;
    }

    public class Animator : Behaviour
    {
        private string state;

        public void Play(string stateName) => state = stateName;

        // No clips exist, so a state lasts no time.
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        public AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public float length => 0f;
    }

    public class RuntimeAnimatorController : Object
    {
    }
}
