/*
 * Central audio playback as a singleton MonoBehaviour that persists across scene loads. Initialize
 * starts an Addressables load of every AudioClip under the "Audio" key and maps each clip to a
 * SoundNames value by its name; it then starts space ambiance, the Ambient helper and the menu
 * music. Initialize also pushes the volume settings into the mixer and follows later changes. A
 * play call looks up the clip, takes a free AudioSource from the pool for its bus, or adds a
 * temporary one that is destroyed once it stops, then applies optional random pitch and volume and
 * plays it. Fades are DOTween sequences, stop requests find the source by clip name, and some
 * sounds are throttled by a per-sound cooldown timestamp or by a single remembered last clip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Alvario.MyPlanetEarth.SoundEnums;
using DG.Tweening;
using System.Linq;

namespace Alvario.MyPlanetEarth.Manager
{
    public class SoundManager : MonoBehaviour
    {
        #region Singleton
        private static SoundManager _instance;
        /// <summary>
        /// Set in Awake, so it is null until this component has awoken.
        /// </summary>
        public static SoundManager Instance => _instance;
        #endregion

        [Header("Audiomixer and AudioMixerGroups")]
        [SerializeField]
        private AudioMixer masterMixer;

        [Header("AudioSources")]
        [SerializeField]
        private List<AudioSource> _musicSources;
        [SerializeField]
        private List<AudioSource> _ambienceSources;
        [SerializeField]
        private List<AudioSource> _sfxSources;
        [SerializeField]
        private List<AudioSource> _uiSources;

        /// <summary>
        /// Holds every loaded clip, whatever bus it plays on, keyed by the enum value parsed from
        /// the clip's asset name. It stays empty until PreloadAudio succeeds, and until then
        /// ExecutePlaySound only logs a warning.
        /// </summary>
        private readonly Dictionary<SoundNames, AudioClip> _sfxClipDictionary = new Dictionary<SoundNames, AudioClip>();
        /// <summary>
        /// Earliest DateTime.Now at which each throttled sound may play again. Only
        /// HandleCooldownSounds reads or writes it.
        /// </summary>
        private readonly Dictionary<SoundNames, DateTime> _soundEffectCooldowns = new Dictionary<SoundNames, DateTime>();
        private readonly Ambient _ambient = new Ambient();

        //Mixer: public name for PlayerPrefs; hardcoded name for Mixer
        private string _masterVolumeSt = "MasterVolume";

        /// <summary>
        /// These three strings are passed to AudioMixer.SetFloat, so they must equal the names of
        /// exposed parameters in masterMixer.
        /// </summary>
        private string _sfxVolumeSt = "SFXVolume";
        private string _ambianceVolumeSt = "AmbianceVolume";
        private string _musicVolumeSt = "MusicVolume";

        //AudioVariation
        private float[] _pitchVariationCents = { 1, 1.0416666f, 0.9583333f };
        /// <summary>
        /// Each set of variations is sampled with Random.Range(int, int), whose upper bound is
        /// exclusive, so every entry has the same chance of being picked.
        /// </summary>
        private float[] _pitchVariationHalfSteps = { 1, 1.093f, 1.17f };
        private float[] _lightVolVariation = { 0.05f, 0.03f, 0.07f, -0.05f, -0.03f, -0.07f };
        private float[] _heavyVolVariation = { 0.1f, 0.115f, 0.09f, -0.1f, -0.115f, -0.09f };

        //Debug
        private AudioClip lastPlayedClip;

        public SettingsManager.AudioSettings AudioSettings => _settings;

        private SettingsManager.AudioSettings _settings;

        #region Singleton Stuff
        /// <summary>
        /// The first instance becomes the singleton and survives scene loads. Any later instance
        /// throws in its own Awake, so only one manager should exist per run.
        /// </summary>
        private void Awake()
        {
            
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(_instance);
            }
            else
            {
                throw new DuplicateSingletonException();
            }
        }

        /// <summary>
        /// StartCoroutine runs PreloadAudio until its first yield and then returns. The settings
        /// are applied and the change handler subscribed while the clips are still loading, and the
        /// callback fires only after loading ends.
        /// </summary>
        public void Initialize(Action callback = null)
        {
            StartCoroutine(PreloadAudio(callback));
            ChangeAudioSettings(SettingsManager.Instance.AudioSetting);
            SettingsManager.Instance.OnAudioSettingsChanged += ChangeAudioSettings; 
        }

        //initialize sound manager from loading in its call
        private void OnPreloadFinished()
        {
            // Runs only after a successful preload, because the ambiance and music calls index
            // _sfxClipDictionary directly.
            PlayAmbianceSpace();
            _ambient.Setup(this);//initialize ambiance managing class
            PlayMusic(SoundNames.MenuBackground);
        }

        private void OnDestroy()
        {
            // Removes the handler that Initialize added, so SettingsManager does not keep calling
            // into a destroyed manager.
            SettingsManager.Instance.OnAudioSettingsChanged -= ChangeAudioSettings; 
        }
        #endregion

        #region audio settings
        /// <summary>
        /// Maps a linear 0–1 slider to decibels. For example, 1 gives 0 dB, 0.5 gives log10(0.5)·20
        /// ≈ −6.02 dB, and 0 is clamped to 0.0001, giving −80 dB instead of negative infinity.
        /// </summary>
        private float GetLogAudioSliderValue(float linearSl)
        {
            linearSl = Mathf.Clamp(linearSl, 0.0001f, 1f);
            linearSl = Mathf.Log10(linearSl) * 20f;
            return linearSl;
        }

        /// <summary>
        /// Stores the settings for the AudioSettings property, then writes three converted levels
        /// to the mixer. It runs once from Initialize and again on every OnAudioSettingsChanged.
        /// </summary>
        private void ChangeAudioSettings(SettingsManager.AudioSettings audioSettings)
        {
            _settings = audioSettings;
            
            masterMixer.SetFloat(_sfxVolumeSt, GetLogAudioSliderValue(AudioSettings.EffectVolume));
            masterMixer.SetFloat(_musicVolumeSt, GetLogAudioSliderValue(AudioSettings.MusicVolume));
            masterMixer.SetFloat(_ambianceVolumeSt, GetLogAudioSliderValue(AudioSettings.BackgroundVolume));
        }
        #endregion

        #region PlaySoundFunctions

        /// <summary>
        /// Shared path for most playback. It checks the clip first so that an unloaded or unparsed
        /// sound name only logs a warning. The source's pitch, volume and loop are all overwritten,
        /// so settings left over from earlier uses of a pooled source do not carry over. When
        /// playOnce is set, the start is handed to PlaySoundEffectOnce, which may skip it.
        /// </summary>
        private void ExecutePlaySound(SoundNames clip, SoundBus bus, PitchStates pitch = PitchStates.None, VolumeVariation vari = VolumeVariation.None, float volume = 1.0f, bool loop = false, bool playOnce = false)
        {
            if(!_sfxClipDictionary.ContainsKey(clip))
            {
                Debug.LogWarning($"Audio: missing clip for {clip} which should play at the {bus} mixer");
                return;
            }

            AudioSource source = GetAvailableAudioSource(bus);
            source.clip = _sfxClipDictionary[clip];
            source.pitch = SetPitchVariation(pitch);
            source.volume = SetVolumeVariation(vari, volume);
            source.loop = loop;
            if (playOnce == false)
            {
                source.Play();
            }
            else
            {
                StartCoroutine(PlaySoundEffectOnce(source));
            }
            
            Debug.Log($"Audio Testing: played {clip} at {source} on {bus}");
        }

        //general play sound call for current songs / jingles; Automatic Funcionality: set pitch variation and volume variation (VolumeVariation will set up min/max of Volume too) either on startup or as part of api calls
        public void PlaySound(SoundNames sound, SoundBus bus, PitchStates pitch = PitchStates.None, VolumeVariation vari = VolumeVariation.None, float volume = 1.0f, bool loop = false, bool playOnce = false)
        {
            // Public entry point that forwards every argument unchanged.
            ExecutePlaySound(sound, bus, pitch, vari, volume, loop, playOnce);            
        }

        private void PlayMusic(SoundNames track)
        {
            // Pitch variation off, volume 1 and loop on. Because the Music bus always returns the
            // first music source, this replaces whatever that source was playing.
            ExecutePlaySound(track, SoundBus.Music, PitchStates.None, VolumeVariation.None, 1.0f, true); //fixed Music volume + loop to equal out different music track rec / exports and fit to player
            Debug.Log($"Play Music {track}");
        }

        // For Sound changes not handled via PlayMusic
        public void ChangeMusic(SoundNames track )
        {
            ExecuteChangeMusic(track, SoundBus.Music);
        }

        /// <summary>
        /// Fades the music source to 0 over 0.75 s, and only when the fade completes does
        /// ChangeTrack swap the clip, so the old track is never cut off abruptly. The log shows the
        /// clip that is being faded out.
        /// </summary>
        private void ExecuteChangeMusic(SoundNames track, SoundBus bus)
        {
            AudioSource source = GetAvailableAudioSource(bus); 

            Debug.Log($"Sound: Fading {source} to change track to {source.clip}");
            Sequence fadeOutSequence = DOTween.Sequence().SetId(gameObject);
            fadeOutSequence.Append(source.DOFade(0, 0.75f));

            fadeOutSequence.OnComplete(() => {
                ChangeTrack(track, bus);
            });            
        }

        //helper for ExecuteChangeMusic
        private void ChangeTrack(SoundNames track, SoundBus bus)
        {
            // Returns the same first music source that ExecuteChangeMusic faded. Unlike
            // ExecutePlaySound, the dictionary is indexed directly, so a track that was never
            // loaded throws KeyNotFoundException inside the DOTween callback.
            AudioSource source = GetAvailableAudioSource(bus);
            source.clip = _sfxClipDictionary[track];
            //variable pitch / volume variation can be set up here if necessary for songs.

            Sequence fadeInSequence = DOTween.Sequence().SetId(gameObject);
            // Playback starts right after the fade-in tween is appended, so the new track rises
            // from its current volume to 1 over 0.75 s.
            fadeInSequence.Append(source.DOFade(1, 0.75f));
            source.Play();
            Debug.Log($"Sound: Track changed to: {source.clip}, playing on {source}");
        }


        /// <summary>
        /// Starts the looping space ambiance silently and fades it to 0.25 over 1.2 s. Pooled
        /// sources come back from GetAvailableAudioSource at volume 1, so the volume is zeroed
        /// first to let the fade start from silence.
        /// </summary>
        private void PlayAmbianceSpace()
        {
            AudioSource source = GetAvailableAudioSource(SoundBus.Ambiance);

            //set up volume if track fading
            if (source.volume != 0)
            {
                source.volume = 0;
            }

            //source set up
            source.clip = _sfxClipDictionary[SoundNames.AmbientSpace];
            source.loop = true;
            source.Play();

            //fade up
            Sequence fadeInSequence = DOTween.Sequence().SetId(gameObject);
            fadeInSequence.Append(source.DOFade(0.25f, 1.2f));
        }
        
        /// <summary>
        /// Fades out and stops whichever ambiance source is playing the AmbientSpace clip, using
        /// the 1.2 s fade in StopSound.
        /// </summary>
        private void StopAmbianceSpace()
        {
            StopSound(SoundNames.AmbientSpace, SoundBus.Ambiance);
        }

        //Start helper functions
        private float SetPitchVariation(PitchStates pitchVariation)
        {
            float pitch = 1.0f;
            switch (pitchVariation)
            {
                case PitchStates.Cents:
                    pitch = _pitchVariationCents[UnityEngine.Random.Range(0, _pitchVariationCents.Length)];
                    break;

                case PitchStates.HalfStep:
                    pitch = _pitchVariationHalfSteps[UnityEngine.Random.Range(0, _pitchVariationHalfSteps.Length)];
                    break;

                case PitchStates.None:
                default:
                    pitch = 1;
                    break;
            }

            return pitch;
        }

        /// <summary>
        /// Adds one random offset to the requested volume. For example, Light with 0.6 picks one of
        /// ±0.03, ±0.05 or ±0.07, giving a value between 0.53 and 0.67. The sum is not clamped
        /// here.
        /// </summary>
        private float SetVolumeVariation(VolumeVariation volumeVariation, float setVol)
        {
            switch (volumeVariation)
            {
                case VolumeVariation.Light:
                    setVol += _lightVolVariation[UnityEngine.Random.Range(0, _lightVolVariation.Length)];
                    break;

                case VolumeVariation.Heavy:
                    setVol += _heavyVolVariation[UnityEngine.Random.Range(0, _heavyVolVariation.Length)];
                    break;

                case VolumeVariation.None:
                default:
                    break;
            }

            return setVol;
        }
        //End helper functions

        
        //function to find available AudioSources for the SoundBuses - Music, UI, SFX, Ambiance
        private AudioSource GetAvailableAudioSource(SoundBus type)
        {
            AudioSource source = null;
            switch(type)
            {
                case SoundBus.Music:
                    source = _musicSources.FirstOrDefault();
                    break;

                case SoundBus.Ambiance:
                    source = _ambienceSources.FirstOrDefault(each => !each.isPlaying);
                    break;

                case SoundBus.SFX:
                    source = _sfxSources.FirstOrDefault(each => !each.isPlaying); ;
                    break;

                case SoundBus.UI:
                    source = _uiSources.FirstOrDefault(each => !each.isPlaying);
                    break;
            }

            if(source == null)
            {
                source = AddAdditionalAudioSource(type);
            } 
            else
            {
                // Only pooled sources are reset. A newly added source already starts with Unity's
                // default volume and pitch.
                source.volume = 1; //set default volume as this comes fron source pool, default should be overwritten but as failsafe..
                source.pitch = 1; //set default pitch in case coming from pool..
            }

            return source;
        }
        
        /// <summary>
        /// The new component sits on the same GameObject as the bus's first pooled source. It
        /// routes to the first mixer group whose path matches the bus's enum name, so the mixer
        /// needs such a group or First throws. It is scheduled for removal once it stops.
        /// </summary>
        private AudioSource AddAdditionalAudioSource(SoundBus type)
        {
            GameObject SourcePool = GetSourcePoolParent(type);
            AudioSource source = SourcePool.AddComponent<AudioSource>();
            source.outputAudioMixerGroup = masterMixer.FindMatchingGroups(type.ToString()).First(); 
            StartCoroutine(DestroyAdditionalSource(source));
            Debug.Log($"Audio: created source for {type} at {source}");
            return source;
        }


        //Get SourcePoolParent for AddAdditionalAudioSource; Prefered Method seems to be Object.FindObjectOfType but taking more resources and not feasible because of that
        private GameObject GetSourcePoolParent(SoundBus type)
        {
            GameObject SourcePool = null;
            switch (type)
            {
                case SoundBus.UI:
                    SourcePool = _uiSources[0].transform.parent.gameObject;
                    break;

                case SoundBus.Ambiance:
                    SourcePool = _ambienceSources[0].transform.parent.gameObject;
                    break;

                case SoundBus.Music:
                    SourcePool = _musicSources[0].transform.parent.gameObject;
                    break;

                case SoundBus.SFX:
                    SourcePool = _sfxSources[0].transform.parent.gameObject;
                    break;
            }

            return SourcePool;
        }

        //create at least one frame of existence of the source
        private IEnumerator DestroyAdditionalSource(AudioSource source)
        {
            // The 0.1 s wait gives the caller time to start playback. Without it, a source that
            // was not yet playing would be destroyed on the first check because isPlaying is still
            // false.
            yield return new WaitForSeconds(.1f);
            yield return new WaitUntil(() => !source.isPlaying);
            Destroy(source);
        }

        //Stop Functions
        private void StopSound(SoundNames key, SoundBus bus)
        {
            AudioSource source = FindSourcePlayingAudioClip(key, bus);//locate source playing audio clip
            if (source)
            {
                Sequence fadeOutSequence = DOTween.Sequence().SetId(gameObject);
                fadeOutSequence.Append(source.DOFade(0, 1.2f));
                fadeOutSequence.OnComplete(() => {
                    source.Stop();
                    source.volume = 1;
                });
                Debug.Log($"Sound: stopped sound {key}");
            }
            else
            {
                Debug.LogWarning($"Sound: source to stop is null, {key}.");
            }
        }

        /// <summary>
        /// Matches by comparing clip.name with the enum name, the same rule PreloadAudio uses to
        /// build the dictionary. For each bus it first takes the first playing pooled source with
        /// that clip. It then checks the first AudioSource on the pool's parent object (where
        /// temporary sources are added); if that clip matches, it replaces the earlier result,
        /// whether or not it is playing. Any exception in a branch, such as an empty list or a null
        /// clip on the parent's source, is swallowed, and whatever was found before it is returned.
        /// </summary>
        private AudioSource FindSourcePlayingAudioClip(SoundNames key, SoundBus type)
        {
            string soundName = key.ToString();
            AudioSource source = null;

            //Define AudioSource SoundBus to look into
            switch (type)
            {
                case SoundBus.Music:
                    try
                    {
                        foreach (var each in _musicSources)//search through Music Sources for Clip, should work only for Music Sources other than Music as the normal AudioSource will not be parented to the list
                        {
                            if (each.clip != null && each.clip.name.Equals(soundName) && each.isPlaying)
                            {
                                source = each;
                                break;
                            }
                        }

                        var Source = GetSourcePoolParent(SoundBus.Music).GetComponent(typeof(AudioSource)) as AudioSource;
                        if (Source != null && Source.clip.name.Equals(soundName))
                        {
                            source = Source; //search for dedicated Music Source
                        }
                    }
                    catch (Exception)
                    {
                        //ignored
                    }
                    break;

                case SoundBus.Ambiance:
                    try
                    {
                        foreach (var each in _ambienceSources)
                        {
                            if (each.clip != null && each.clip.name.Equals(soundName) && each.isPlaying)
                            {
                                source = each;
                                break;
                            }
                        }

                        var Source = GetSourcePoolParent(SoundBus.Ambiance).GetComponent(typeof(AudioSource)) as AudioSource;
                        if (Source != null && Source.clip.name.Equals(soundName))
                        {
                            source = Source;
                        }
                    }
                    catch (Exception)
                    {
                        //ignored
                    }
                    break;

                case SoundBus.SFX:
                    try
                    {
                        foreach (var each in _sfxSources)
                        {
                            if (each.clip != null && each.clip.name.Equals(soundName) && each.isPlaying)
                            {
                                source = each;
                                break;
                            }
                        }
                        var Source = GetSourcePoolParent(SoundBus.SFX).GetComponent(typeof(AudioSource)) as AudioSource;
                        if (Source != null && Source.clip.name.Equals(soundName))
                        {
                            source = Source;
                        }
                    }
                    catch (Exception)
                    {
                        //ignored
                    }
                    break;

                case SoundBus.UI:
                    try
                    {
                        foreach (var each in _uiSources)
                        {
                            if (each.clip != null && each.clip.name.Equals(soundName) && each.isPlaying)
                            {
                                source = each;
                                break;
                            }
                        }

                        var Source = GetSourcePoolParent(SoundBus.UI).GetComponent(typeof(AudioSource)) as AudioSource;
                        if (Source != null && Source.clip.name.Equals(soundName))
                        {
                            source = Source;
                        }
                    }
                    catch (Exception)
                    {
                        //ignored
                    }
                    break;
            }
            
            return source;
        }
        //End of stop functions        
        #endregion

        #region CooldownHandling TestFunctions
        private void HandleCooldownSounds(SoundNames clip, SoundBus bus, float cooldown = 0.01f, bool scenarioExclusive = false, float volume = 1)
        { //handling of sounds with cooldown
            // When scenarioExclusive is true, the sound plays only after LevelManager reports that
            // loading has finished.
            if (!SceneExclusive(scenarioExclusive))
                return;
            // On first use the entry is created and play goes ahead. Afterwards a call before the
            // stored time returns silently. For example, with a 1 s cooldown, calls at t=0, 0.5
            // and 1.2 play at 0 and 1.2 only.
            if (!_soundEffectCooldowns.ContainsKey(clip))
            {
                _soundEffectCooldowns.Add(clip, GetCoolDownTime(cooldown));
            }
            else
            {
                DateTime coolDown = _soundEffectCooldowns[clip];

                if (DateTime.Now < coolDown)
                    return;
            }
            
            // The next allowed time is reset only when the sound actually plays, so calls that are
            // skipped do not extend the cooldown.
            _soundEffectCooldowns[clip] = GetCoolDownTime(cooldown);
            ExecutePlaySound(clip, bus, volume: volume);
        }

        private bool SceneExclusive(bool scenarioExclusive)
        {
            return !scenarioExclusive || LevelManager.Instance.LoadingFinished;
        }

        private DateTime GetCoolDownTime(float cooldown)
        {
            return DateTime.Now.AddSeconds(cooldown);
        }
        #endregion

        #region Ambiance
        /// <summary>
        /// Hands a looping ambiance source with its clip set but not started, so the caller
        /// controls when and how it plays.
        /// </summary>
        public AudioSource GetSourcesForAmbiance(SoundNames name)
        {
            return SetUpAmbianceSources(name);
        }

        /// <summary>
        /// Exposes the pool lookup. A temporary source returned here is destroyed if it is not
        /// playing within about 0.1 s.
        /// </summary>
        public AudioSource GetAudioSource(SoundBus bus)
        {
            return GetAvailableAudioSource(bus);
        }

        private AudioSource SetUpAmbianceSources(SoundNames name)
        {
            // Takes only a source that is both idle and has no clip, so sources already given to
            // the ambiance keep their clips. If none qualifies, source is null and the next line
            // throws NullReferenceException.
            AudioSource source = _ambienceSources.FirstOrDefault(each => !each.isPlaying && !each.clip);
            source.loop = true;
            source.clip = _sfxClipDictionary[name];
            
            return source;
        }
        #endregion

        #region Enumerators
        /// <summary>
        /// Blocks a repeat of the same clip while it is remembered. For example, a 2 s clip stays
        /// remembered for 2.5 s. lastPlayedClip is one field shared by every playOnce call, so
        /// starting a different clip replaces it, and any coroutine's reset clears it.
        /// </summary>
        private IEnumerator PlaySoundEffectOnce(AudioSource source)
        {
            if (lastPlayedClip == null || lastPlayedClip != source.clip)
            {
                source.Play();
                lastPlayedClip = source.clip;
                Debug.Log($"Audio Testing: saved {source.clip} as last played");
            }
            else
            {
                Debug.Log($"Audio Testing didn't play {source.clip} as planned");
            }

            yield return new WaitForSeconds(source.clip.length * 1.25f); //as failsafe; if one of the two sounds misses getting removed from lastPlayed the other one will come through
            lastPlayedClip = null;
        }


        //any additional load call can be set up in here, and the callback will be executed after the initial audio files are loaded
        private IEnumerator PreloadAudio(Action callback = null)
        {
            // The per-asset callback only logs. The clips are read from Result after the whole
            // operation completes.
            AsyncOperationHandle<IList<AudioClip>> audioOperationHandle = Addressables.LoadAssetsAsync<AudioClip>("Audio", (clip) =>
            {
                Debug.Log("Sound: Audioclip loaded: " + clip.name);
            });


            yield return audioOperationHandle;

            if (audioOperationHandle.Status == AsyncOperationStatus.Succeeded)
            {
                foreach (var each in audioOperationHandle.Result)
                {
                    // Clips are keyed by parsing their asset name as a SoundNames value. Names
                    // that do not parse are logged and left out, and a later clip with the same
                    // name overwrites an earlier one.
                    if (Enum.TryParse(each.name, out SoundNames enumName))
                    {
                        _sfxClipDictionary[enumName] = each;
                    }
                    else
                    {
                        Debug.LogError("Unable to parse SoundName: " + each.name);
                    }
                }

                // Startup ambiance and menu music begin only when loading succeeded, but the
                // caller's callback below runs in both cases.
                OnPreloadFinished();
            }

            callback?.Invoke();
        }
        #endregion

        #region ExampleFunctions for UI / GamePlay
        public void PlayEarthGrab()
        {
            ExecutePlaySound(SoundNames.TurnEarthGrab, SoundBus.UI, PitchStates.Cents);
        }

        public void PlayEarthRelease()
        {
            ExecutePlaySound(SoundNames.TurnEarthRelease, SoundBus.UI, PitchStates.Cents);
        }

        public void PlayAmbientGame()
        {
            // Stops the space ambiance first, with its 1.2 s fade, so it does not overlap the
            // Ambient helper's sounds.
            StopAmbianceSpace();
            _ambient.Play();
        }

        public void FadeOutAmbient()
        {
            _ambient.FadeOut(1.0f);
            // Reverses PlayAmbientGame: the game ambient fades over 1 s while space ambiance fades
            // back in.
            PlayAmbianceSpace();
        }

        public void PlaySceneTransition() //bad sound maybe, works only for some
        {
            ExecutePlaySound(SoundNames.SceneTransition, SoundBus.SFX, volume: 0.25f);
        }

        public void PlayButtonClick()
        {
            ExecutePlaySound(SoundNames.ButtonEnterOptions, SoundBus.UI, PitchStates.Cents);
        }

        public void PlayMainButtonEnter()
        {
            ExecutePlaySound(SoundNames.MainButtonEnterInGame, SoundBus.UI, PitchStates.Cents);
        }

        public void PlayUICategorySound(bool toggle)
        {
            // The toggle is passed as scenarioExclusive, so when it is true the tab sound waits
            // until level loading has finished. It has a 0.01 s cooldown.
            HandleCooldownSounds(SoundNames.SwitchTabOptions, SoundBus.UI, 0.01f, toggle);
        }

        public void PlayUISwitchTabInGame()
        {
            // A 0.1 s cooldown at volume 0.45, with no loading requirement.
            HandleCooldownSounds(SoundNames.SwitchTabInGame, SoundBus.UI, 0.1f, false, 0.45f);
        }

        public void PlayUICloseButton()
        {
            ExecutePlaySound(SoundNames.ButtonClose, SoundBus.UI, PitchStates.Cents, VolumeVariation.Light, 0.6f);
        }

        public void PlayUIButtonReturn()
        {
            ExecutePlaySound(SoundNames.ButtonReturn, SoundBus.UI, PitchStates.Cents);
        }

        public void PlayUIBuildingPlacement()
        {
            ExecutePlaySound(SoundNames.UIPlaceBuilding, SoundBus.SFX);
        }

        public void PlayUIUnlockTechnology()
        {
            ExecutePlaySound(SoundNames.UpgradeBuilding, SoundBus.SFX);
        }

        public void PlayUIDialogOpen()
        {
            ExecutePlaySound(SoundNames.DialogPopUp, SoundBus.UI);
        }

        public void PlayErrorSound()
        {
        }

        public void PlayNeedsAcceptedSound()
        {
            // Reuses the options button clip, but routes it through the SFX bus.
            ExecutePlaySound(SoundNames.ButtonEnterOptions, SoundBus.SFX);
        }

        public void PlayNeedsDeclinedSound()
        {
            // The only caller here that uses playOnce, so a repeat of this clip is dropped while
            // the previous one is remembered.
            ExecutePlaySound(SoundNames.NeedsDeclined, SoundBus.SFX, PitchStates.Cents, VolumeVariation.Light, 0.85f, false, true);
        }

        public void PlayProductionStartSound()
        {
            ExecutePlaySound(SoundNames.EventProductionStart, SoundBus.SFX);
        }

        public void PlayProductionStopSound()
        {
            ExecutePlaySound(SoundNames.EventProductionStop, SoundBus.SFX);
        }

        public void PlayPowerShortageSound() //testing
        {
            // One-second cooldown, played only once level loading has finished. The two handlers
            // below follow the same pattern.
            HandleCooldownSounds(SoundNames.EventPowerShortage, SoundBus.SFX, 1f, true);
        }

        public void PlayPowerRestoredSound() //testing
        {
            HandleCooldownSounds(SoundNames.EventPowerRestored, SoundBus.SFX, 1f, true);
        }

        public void PlayPopulationShortageSound() //testing
        {
            HandleCooldownSounds(SoundNames.EventPopulationShortage, SoundBus.SFX, 1f, true);
        }

        public void PlayGetRessourceButtonPress()//testing
        {
            ExecutePlaySound(SoundNames.GetRessourcesButtonPress, SoundBus.UI);
        }
        #endregion
    }
}
