using System;
using System.IO;
using System.Linq;
using Alvario.Modules.ConfigModule;
using Alvario.Modules.ConfigModule.Example;
using Alvario.Modules.Core;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Manager;
using MyPlanetEarth.Player;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace MyPlanetEarth.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Path prefix of the settings displayer that holds the sliders, toggles and option groups.
        /// </summary>
        private const string Settings = "Canvas/PlanetSettingsMenu/settingsDisplayer/";

        [Fact]
        public void NewerCopyRightSheetThanTheGameShowsTheInvalidVersionPopup() => Isolated.Run(() =>
        {
            // Uses a configs folder inside this run's MPE_DATA folder, so it is deleted together
            // with the run's data.
            string configs = Path.Combine(Environment.GetEnvironmentVariable("MPE_DATA"), "configs");
            Directory.CreateDirectory(configs);
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Configs")))
            {
                File.Copy(file, Path.Combine(configs, Path.GetFileName(file)));
            }
            File.WriteAllText(Path.Combine(configs, "CopyRightVersion.json"), "[{\"Id\": 1, \"Name\": \"CopyRight\", \"Version\": \"1.23.0\"}]");
            using var player = new GamePlayer(TextWriter.Null) { ConfigsDir = configs };
            player.Start();

            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<InvalidVersionPopup>() != null, 20f));
            // The config still counts as loaded while the version popup is shown.
            Assert.True(Config.Instance.IsLoaded);
        });

        // Settings changed in the planet menu (and in the options popup: anti-aliasing, vsync) apply at once and come back in the next run.
        [Fact]
        public void SettingsApplyAtOnceAndAreKeptForTheNextRun()
        {
            // Both runs share this folder. Isolated.Run does not delete a kept data folder, so the
            // test removes it in the finally block.
            string data = Path.Combine(Path.GetTempPath(), "mpe-settings-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The two runs use freshly loaded assemblies, so only what was written into the
                // data folder carries over from the first run to the second.
                Isolated.Run(ChangeSettings, data);
                Isolated.Run(SettingsAreBack, data);
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        private static void ChangeSettings()
        {
            using GamePlayer player = OpenSettings();
            // The options popup (PausePopup opens it; nothing opens that in the game) holds anti-aliasing and vsync.
            PopupManager.Instance.ShowPopup<OptionsPopup>(true);
            Assert.True(player.WaitUntil(() => Object.FindObjectOfType<OptionsPopup>() != null, 5f));
            player.Wait(1f);
            // Selects entry 2 of the anti-aliasing dropdown. The assertions below expect this to
            // set QualitySettings.antiAliasing to 4 and, in the next run, antiAliasingStep to 2.
            Assert.True(player.Click("antiAliasingDropdown 2"));
            // Vsync starts on, so one click turns it off and vSyncCount becomes 0.
            Assert.True(player.Click("vsyncToggle"));
            Assert.True(player.Click("applyButton"));
            Assert.Equal(4, QualitySettings.antiAliasing);
            Assert.Equal(0, QualitySettings.vSyncCount);
            Assert.True(player.Click("closeButton"));
            player.Wait(1f);
            // Waits a second after closing so the popup's object is gone before its absence is
            // checked.
            Assert.Null(Object.FindObjectOfType<OptionsPopup>());

            // The number after the path is the value the slider is set to.
            Assert.True(player.Click(Settings + "musicVolumeSlider 0.4"));
            Assert.True(player.Click(Settings + "mouseDragSpeedSlider 5"));
            Assert.True(player.Click(Settings + "allowDataTransferToggle"));
            // The first graphics quality toggle maps to quality level 0, and the last resolution
            // toggle to a width of 1280.
            Click(player, Toggles("graphicsQualityOptions")[0]);
            Click(player, Toggles("resolutionOptions").Last());
            Assert.Equal(0.4f, SettingsManager.Instance.AudioSetting.MusicVolume);
            Assert.Equal(0, QualitySettings.GetQualityLevel());
            Assert.Equal(1280, Screen.currentResolution.width);
        }

        private static void SettingsAreBack()
        {
            using GamePlayer player = OpenSettings();
            // Screen() lists each control as "kind path: value", which is how the restored values
            // are read back.
            Assert.Contains("slider " + Settings + "musicVolumeSlider: 0.4", player.Screen());
            Assert.Contains("slider " + Settings + "mouseDragSpeedSlider: 5", player.Screen());
            Assert.Contains("toggle " + Settings + "allowDataTransferToggle: on", player.Screen());
            // Option toggles have no unique path, so their isOn state is read from the components
            // directly.
            Assert.True(Toggles("graphicsQualityOptions")[0].isOn);
            Assert.True(Toggles("resolutionOptions").Last().isOn);
            Assert.Equal(2, SettingsManager.Instance.GraphicSetting.antiAliasingStep);
            Assert.False(SettingsManager.Instance.GraphicSetting.vsync);

            // Reset brings the sliders back to their defaults: music volume 1 and mouse drag speed
            // 3.
            Assert.True(player.Click(Settings + "resetButton"));
            Assert.Contains("slider " + Settings + "musicVolumeSlider: 1", player.Screen());
            Assert.Contains("slider " + Settings + "mouseDragSpeedSlider: 3", player.Screen());
        }

        private static GamePlayer OpenSettings()
        {
            GamePlayer player = TestGame.Start();
            Assert.True(player.Click("Canvas/PlanetMenu/settingsButton"));
            player.Wait(0.5f);
            return player;
        }

        private static Toggle[] Toggles(string options)
        {
            // Returns every Toggle under the named option group in the settings displayer, in
            // hierarchy order.
            return GamePlayer.Find(Settings + options).GetComponentsInChildren<Toggle>();
        }

        private static void Click(GamePlayer player, Component control)
        {
            // Clicks the control's GameObject through the EventSystem, then lets 0.1 seconds of
            // game time pass.
            Assert.True(EventSystem.Click(control.gameObject));
            player.Wait(0.1f);
        }

        [Fact]
        public void SettingsMenuLinksCreditsAndExit() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.Start();
            Assert.True(player.Click("Canvas/PlanetMenu/settingsButton"));

            Assert.True(player.Click("Canvas/PlanetSettingsMenu/imprintButton"));
            Assert.True(player.Click("Canvas/PlanetSettingsMenu/privacyButton"));
            // Application.OpenedUrls records the opened links in order, so the imprint link must
            // come before the privacy link.
            Assert.Equal(new[] { "https://de.gamepublisher.example/imprint", "https://de.gamepublisher.example/privacy" }, Application.OpenedUrls);
            Assert.True(player.Click("Canvas/PlanetSettingsMenu/creditsToggle"));
            Assert.True(GamePlayer.Find("Canvas/PlanetSettingsMenu/creditsDisplayer") != null);
            // With credits shown, the settings displayer's reset button is no longer found.
            Assert.Null(GamePlayer.Find(Settings + "resetButton"));

            Assert.True(player.Click("Canvas/PlanetSettingsMenu/rightButton"));
            player.Wait(1f);
            Assert.True(player.Click("Canvas/PlanetMenu/exitDisplayer/exitButton"));
            // The exit button ends the game run.
            Assert.True(player.Ended);
        });

        // Menu music and space ambience play from the start; in the level the game music and the level's ambience take
        // over; the volume settings go to the mixer's buses.
        [Fact]
        public void MusicAndAmbienceFollowTheSceneAndTheVolumeSettings() => Isolated.Run(() =>
        {
            using GamePlayer player = TestGame.ShowScenario();
            // Only sources that are currently playing count. Menu music and space ambience are
            // both expected right from the start.
            AudioSource[] sources = Object.FindObjectOfType<SoundManager>().GetComponentsInChildren<AudioSource>();
            Assert.Contains(sources, s => s.isPlaying && s.clip.name == "MenuBackground");
            Assert.Contains(sources, s => s.isPlaying && s.clip.name == "AmbientSpace");

            Assert.True(player.Click("Canvas/PlanetMenu/taskDisplayer/button"));
            // Starting the task scenario loads a level. The two extra seconds give the level's
            // music and ambience time to start.
            TestGame.WaitForLevel(player);
            player.Wait(2f);
            sources = Object.FindObjectOfType<SoundManager>().GetComponentsInChildren<AudioSource>();
            Assert.Contains(sources, s => s.isPlaying && s.clip.name == "GameBackground");
            Assert.All(new[] { "AmbientCityBuilding", "AmbientCityStreet", "AmbientForest", "AmbientWater" },
                name => Assert.Contains(sources, s => s.isPlaying && s.clip.name == name));
            // Space ambience must stop once the level's ambience has taken over.
            Assert.DoesNotContain(sources, s => s.isPlaying && s.clip.name == "AmbientSpace");

            // Volumes are mapped to decibels as 20·log10(volume): 0.1 gives −20 dB, 1 gives 0 dB,
            // and 0 is clamped at −80 dB or below.
            SettingsManager.Instance.ApplyAudioSettings(new SettingsManager.AudioSettings { MusicVolume = 0.1f, EffectVolume = 0f, BackgroundVolume = 1f });
            // The mixer is held in a private field, so it is read through reflection.
            AudioMixer mixer = (AudioMixer)typeof(SoundManager).GetField("masterMixer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(SoundManager.Instance);
            Assert.True(mixer.GetFloat("MusicVolume", out float music) && Math.Abs(music + 20f) < 0.01f);
            // Carriage returns are stripped so the expected line matches on any line ending.
            Assert.Contains("audio SoundManager/Music/MusicSource0: \"GameBackground\" volume 0.1\n", player.Screen().Replace("\r", ""));
            Assert.True(mixer.GetFloat("SFXVolume", out float effects) && effects <= -80f);
            Assert.True(mixer.GetFloat("AmbianceVolume", out float ambience) && Math.Abs(ambience) < 0.01f);
        });

        // The config module's example scene, opened on its own: the server refuses its placeholder token, so it loads its
        // sheets from Resources and reads them back through the module it registered, coworker 42 by its id.
        [Fact]
        public void ConfigModuleExampleLoadsItsSheets() => Isolated.Run(() =>
        {
            using var player = new GamePlayer(TextWriter.Null);
            player.Start(Scenes.ConfigExample);

            ConfigModule module = null;
            // The lambda assigns module as it polls. The wait ends only once the module is
            // registered and its car sheet 1 has loaded, within 10 seconds.
            Assert.True(player.WaitUntil(() => (module = ModuleManager.GetModule<ConfigModule>()) != null && module.GetSheet<CarTemplate>(1) != null, 10f));
            Assert.Equal(120f, module.GetSheet<CarTemplate>(1).ConfigItems.Single().Speed);
            // Reads config 42 from sheet 0, and expects age 36 and Female.
            Assert.Equal(36, module.GetConfig<CoworkerTemplate>(0, 42).Age);
            Assert.Equal(CoworkerTemplate.Genders.Female, module.GetConfig<CoworkerTemplate>(0, 42).Gender);
        });
    }
}
