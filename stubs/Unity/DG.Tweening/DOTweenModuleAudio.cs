// Stand-in for DG.Tweening.DOTweenModuleAudio: AudioSource.DOFade, a tween of the source's volume.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleAudio
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Make<float, float, FloatOptions>(target, duration, DOTween.Lerp(() => target.volume, v => target.volume = v, endValue));
        }
    }
}
