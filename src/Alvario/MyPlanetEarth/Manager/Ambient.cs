/*
 * Controls four ambience audio sources from the sound manager, fading them in together and out
 * together with DOTween. Play and FadeOut act only on the sources Setup collected, so Setup must
 * run first. Calling Setup again replaces the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Alvario.MyPlanetEarth.SoundEnums;
using DG.Tweening;

namespace Alvario.MyPlanetEarth.Manager
{
    //plays the ambiance of a level (city, street, forest, water) while the game runs
    public class Ambient
    {
        private const float VOLUME = 0.25f;
        private const float FADE_IN_DURATION = 1.2f;

        private readonly SoundNames[] _ambientSounds =
        {
            SoundNames.AmbientCityBuilding,
            SoundNames.AmbientCityStreet,
            SoundNames.AmbientForest,
            SoundNames.AmbientWater
        };

        private readonly List<AudioSource> _sources = new List<AudioSource>();

        public void Setup(SoundManager soundManager)
        {
            _sources.Clear();
            foreach (SoundNames sound in _ambientSounds)
            {
                _sources.Add(soundManager.GetSourcesForAmbiance(sound));
            }
        }

        public void Play()
        {
            foreach (AudioSource source in _sources)
            {
                // Killing running tweens first stops an earlier fade-out from completing and
                // calling Stop after the source restarts. Each source then starts from silence and
                // rises to 0.25 over 1.2 seconds.
                source.DOKill();
                source.volume = 0;
                source.Play();
                source.DOFade(VOLUME, FADE_IN_DURATION);
            }
        }

        public void FadeOut(float duration)
        {
            foreach (AudioSource source in _sources)
            {
                source.DOKill();
                // Stop runs only when the fade completes, so a Play before then kills the tween
                // and the stop never happens.
                source.DOFade(0, duration).OnComplete(source.Stop);
            }
        }
    }
}
