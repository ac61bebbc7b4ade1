// Stand-in for the game's Unity scenes (not here): for each scene that the game loads, its root objects and the game's components on them, in wake order.
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MyPlanetEarth.Player
{
    public static class Scenes
    {
        // The first scene of the build: Entry, the splash screen and the persistent managers.
        public const string First = "SplashScreen";
        public const string PlanetMenu = "PlanetMenu";
        // The config module's own example scene (src/Alvario/Modules/ConfigModule/Example), opened on its own: the player's argument names it.
        public const string ConfigExample = "ConfigExample";

        // The player hands this to SceneManager.SceneBuilder; a level's scene is named after its level id.
        public static void Build(string name)
        {
            if (name == First)
            {
                SplashScreen();
            }
            else if (name == PlanetMenu)
            {
                Planet();
            }
            else if (name == ConfigExample)
            {
                SceneKit kit = new SceneKit(ConfigExample);
                kit.Add(kit.Root("Example"), "Example");
                kit.WakeAll();
            }
            else if (int.TryParse(name, out _))
            {
                Level(name);
            }
            else
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
            }
        }

        private static void SplashScreen()
        {
            SceneKit kit = new SceneKit(First);
            GameObject camera = MainCamera(kit, new Vector3(0f, 1f, -10f), Quaternion.identity);
            GameObject events = kit.Root("EventSystem");
            events.AddComponent<EventSystem>();

            // Entry wakes these three, asleep in the scene, unless a GameManager is already there.
            GameObject manager = kit.Root("Manager");
            foreach (string type in new[] { "SavegameManager", "GameManager", "LevelManager", "IngameLevelEditorManager", "ProcessManager",
                         "CopyRightManager", "PopupManager", "ToolTipManager" })
            {
                Component added = kit.Add(manager, type);
                if (type == "IngameLevelEditorManager")
                {
                    SceneKit.Set(added, "forestPrefab", SceneKit.Prefab("Buildings/Forest.prefab"));
                    SceneKit.Set(added, "stonePrefab", SceneKit.Prefab("Buildings/Stone.prefab"));
                }
            }
            GameObject screenEffects = kit.Root("ScreenEffectsCanvas", true);
            screenEffects.AddComponent<Canvas>();
            kit.Add(screenEffects, "ScreenEffectsCanvas");
            GameObject sound = kit.Root("SoundManager");
            Component soundManager = kit.Add(sound, "SoundManager");
            SoundSources(sound, soundManager);

            GameObject entry = kit.Root("Entry");
            Component entryScript = kit.Add(entry, "Entry");
            SceneKit.Set(entryScript, "_manager", manager);
            SceneKit.Set(entryScript, "_screenEffectCanvas", screenEffects);
            SceneKit.Set(entryScript, "_soundManager", sound);

            GameObject splash = kit.Root("SplashScreen", true);
            splash.AddComponent<Canvas>();
            kit.Add(splash, "SplashScreenScene");

            kit.KeepEmpty("GameManager.mainCamera", "PopupManager.popupCanvas", "PopupManager.popupCanvasGroup", "ToolTipManager.canvas");
            kit.Fill();
            // The scene's objects are woken one by one in the fixed order of these calls. When
            // Unity loads a scene from its file, the order of Awake between different objects is
            // not defined unless a script execution order is set.
            kit.Wake(camera);
            kit.Wake(events);
            kit.Wake(entry);
            kit.Wake(splash);
        }

        // The mixer's buses play through pools of sources, each pool an object of its own, each source routed to its bus's
        // group; the volume settings are the mixer's exposed parameters of the music, ambience and effects groups.
        private static void SoundSources(GameObject sound, Component soundManager)
        {
            AudioMixer mixer = new AudioMixer { name = "MasterMixer" };
            SceneKit.Set(soundManager, "masterMixer", mixer);
            foreach ((string pool, string bus, string field, int count, string volume) in new[] { ("Music", "Music", "_musicSources", 1, "MusicVolume"),
                         ("Ambience", "Ambiance", "_ambienceSources", 5, "AmbianceVolume"), ("SFX", "SFX", "_sfxSources", 4, "SFXVolume"), ("UI", "UI", "_uiSources", 2, null) })
            {
                AudioMixerGroup group = mixer.FindMatchingGroups(bus)[0];
                if (volume != null)
                {
                    mixer.Expose(volume, group);
                }
                GameObject parent = SceneKit.Child(sound, pool);
                SceneKit.Set(soundManager, field, Enumerable.Range(0, count).Select(i =>
                {
                    AudioSource source = SceneKit.Child(parent, pool + "Source" + i).AddComponent<AudioSource>();
                    source.outputAudioMixerGroup = group;
                    return source;
                }).ToList());
            }
        }

        private static void Planet()
        {
            SceneKit kit = new SceneKit(PlanetMenu);
            MainCamera(kit, new Vector3(0f, 2.25f, -19f), Quaternion.identity);
            kit.Root("EventSystem").AddComponent<EventSystem>();

            GameObject earthMoon = kit.Root("EarthMoon");
            Component earthMoonScript = kit.Add(earthMoon, "EarthMoonScript");
            SceneKit.Set(earthMoonScript, "moonDirection", Vector3.up);
            SceneKit.Set(earthMoonScript, "moonRadius", 14f);
            SceneKit.Set(earthMoonScript, "moonRadiusSpeed", 1f);
            SceneKit.Set(earthMoonScript, "rotationSpeed", 4f);
            SceneKit.Set(earthMoonScript, "moon", SceneKit.Child(earthMoon, "Moon", new Vector3(14f, 3f, 6f)).transform);
            GameObject earth = SceneKit.Child(earthMoon, "Earth");
            earth.AddComponent<SphereCollider>().radius = 5f;
            Component earthScript = kit.Add(earth, "Earth");
            SceneKit.Set(earthScript, "normalRotation", new Vector3(0f, -3f, 0f));
            Island(kit, earth, 1, new Vector3(-0.3f, 0.2f, -1f));
            Island(kit, earth, 6, new Vector3(0.4f, -0.15f, -1f));

            GameObject atmosphere = kit.Root("Atmosphere");
            kit.Add(atmosphere, "Atmosphere");

            GameObject canvas = kit.Root("Canvas", true);
            canvas.AddComponent<Canvas>();
            kit.Add(canvas, "MenuManager");
            Component planetMenu = kit.Add(SceneKit.Child(canvas, "PlanetMenu", true), "PlanetMenu");
            SceneKit.Set(planetMenu, "focusAreaRadius", 3.5f);
            Component settings = kit.Add(SceneKit.Child(canvas, "PlanetSettingsMenu", true), "PlanetSettingsMenu");
            SceneKit.Set(settings, "atmosphere", atmosphere);
            // The older scenario list (its back button returns to the planet menu), with the named new game.
            kit.Add(SceneKit.Child(canvas, "ScenarioMenu", true), "ScenarioMenu");

            kit.Fill();
            SettingsTabs(settings);
            // The editor button's persistent listener (set in the scene): the level editor manager's LoadSceneSelection.
            ((UnityEngine.UI.Button)SceneKit.Get(planetMenu, "ingameEditorButton"))?.onClick.AddListener(() =>
                SceneKit.GameType("IngameLevelEditorManager").GetMethod("LoadSceneSelection")
                    .Invoke(Object.FindObjectOfType(SceneKit.GameType("IngameLevelEditorManager")), null));
            // The displayers start invisible (their isVisible is false) until the menu shows them.
            foreach (Component displayer in SceneKit.Of(canvas, "UIAnimationObject"))
            {
                if (SceneKit.Get(displayer, "canvasGroup") is CanvasGroup group)
                {
                    group.alpha = 0f;
                    group.interactable = false;
                }
            }
            kit.WakeAll();
        }

        // A settings menu's category tabs are one toggle group, the settings tab on and the other pages hidden; the
        // data-transmission answers (allow / don't allow) are another, "don't allow" on until the player agrees.
        private static void SettingsTabs(Component menu)
        {
            if (menu == null)
            {
                return;
            }
            ToggleGroup tabs = menu.gameObject.AddComponent<ToggleGroup>();
            foreach (string tab in new[] { "settingsToggle", "questionsToggle", "learningVideosToggle", "creditsToggle" })
            {
                ((Toggle)SceneKit.Get(menu, tab)).group = tabs;
            }
            ((Toggle)SceneKit.Get(menu, "settingsToggle")).isOn = true;
            foreach (string page in new[] { "questionsDisplayer", "learningVideosDisplayer", "creditsDisplayer" })
            {
                ((GameObject)SceneKit.Get(menu, page)).SetActive(false);
            }
            Component displayer = (Component)SceneKit.Get(menu, "settingsDisplayer");
            ToggleGroup answers = displayer.gameObject.AddComponent<ToggleGroup>();
            ((Toggle)SceneKit.Get(displayer, "allowDataTransferToggle")).group = answers;
            Toggle dontAllow = (Toggle)SceneKit.Get(displayer, "dontAllowDataTransferToggle");
            dontAllow.group = answers;
            dontAllow.isOn = true;
        }

        // An island on the earth's surface, facing out: its mesh (the collider that the earth's raycast finds two levels
        // below the island), the asset parts beside it, the connection points of the scenario button's line.
        private static void Island(SceneKit kit, GameObject earth, int scenarioId, Vector3 direction)
        {
            GameObject island = SceneKit.Child(earth, "Island" + scenarioId, direction.normalized * 5f);
            island.transform.rotation = Quaternion.LookRotation(Vector3.Cross(Vector3.right, direction).normalized, direction.normalized);
            Component script = kit.Add(island, "Island");
            SceneKit.Set(script, "scenarioId", scenarioId);
            GameObject assets = SceneKit.Child(island, "ScenarioAssets");
            GameObject mesh = SceneKit.Child(assets, "Mesh", new Vector3(0f, -0.35f, 0f));
            mesh.AddComponent<BoxCollider>().size = new Vector3(1.6f, 0.5f, 1.6f);
            SceneKit.Child(assets, "Houses", new Vector3(0.3f, 0f, 0.2f));
            SceneKit.Child(assets, "Trees", new Vector3(-0.4f, 0f, -0.1f));
            GameObject points = SceneKit.Child(island, "ConnectionPoints");
            SceneKit.Child(points, "Point0", new Vector3(-0.6f, 0.2f, 0f));
            SceneKit.Child(points, "Point1", new Vector3(0.6f, 0.2f, 0f));
            SceneKit.Set(script, "swimHeight", SceneKit.Child(island, "SwimHeight").transform);
            SceneKit.Set(script, "mesh", mesh);
            SceneKit.Set(script, "connectionPointsParent", points);
            SceneKit.Set(script, "scenarioAssets", assets);
        }

        private static void Level(string levelId)
        {
            SceneKit kit = new SceneKit(levelId);
            MainCamera(kit, new Vector3(0f, 140f, -98f), Quaternion.Euler(55f, 0f, 0f));
            GameObject light = kit.Root("Directional Light");
            light.AddComponent<Light>();
            kit.Add(light, "DayNightCycle");
            kit.Root("EventSystem").AddComponent<EventSystem>();
            Plane(kit, "Ground", 0f);
            Plane(kit, "Water", -0.2f);

            GameObject pinCanvas = kit.Root("PinCanvas", true);
            pinCanvas.AddComponent<Canvas>();
            GameObject circleMenuCanvas = kit.Root("CircleMenuCanvas", true);
            circleMenuCanvas.AddComponent<Canvas>();
            circleMenuCanvas.tag = "CircleMenuCanvas";

            GameObject grid = kit.Root("BaseGrid");
            foreach (string type in new[] { "GridResources", "GridDeepwater", "GridBarren", "BaseGrid" })
            {
                kit.Add(grid, type);
            }
            kit.Add(kit.Root("InputModule"), "InputModule");
            kit.Add(kit.Root("InputModeManager"), "InputModeManager");
            foreach (string type in new[] { "PinManager", "WaypointManager", "BuildingManager", "VehicleManager", "AnimalManager", "GlobalStorage",
                         "MissionManager", "TradingManager", "InfluencerManager", "GameOverManager", "StatisticsManager", "QuestionManager",
                         "HighlightingManager", "CircleMenuManager", "TutorialManager", "WeatherManager", "UIEffectManager" })
            {
                Component manager = kit.Add(kit.Root(type), type);
                if (type == "PinManager")
                {
                    SceneKit.Set(manager, "PinCanvas", pinCanvas.transform);
                }
                else if (type == "InfluencerManager")
                {
                    SceneKit.Set(manager, "influencerObject", SceneKit.Prefab("Interface/InfluencerUI.prefab"));
                    SceneKit.Set(manager, "influencerObjectSmall", SceneKit.Prefab("Interface/InfluencerUI.prefab"));
                }
                else if (type == "WeatherManager")
                {
                    SceneKit.Set(manager, "minTimeBetweenEffects", 60f);
                    SceneKit.Set(manager, "maxTimeBetweenEffects", 180f);
                    SceneKit.Set(manager, "weatherEffects", SceneKit.Entries(manager, "WeatherEffect", new (string, object)[]
                    {
                        ("name", "Rain"), ("minDuration", 20f), ("maxDuration", 40f), ("effect", SceneKit.Prefab("Prefabs/Rain.prefab")), ("attacheToPlayer", true)
                    }));
                }
                else if (type == "VehicleManager")
                {
                    SceneKit.Set(manager, "carMaterials", new[] { new Material((Shader)null) { name = "Car" } }.ToList());
                    SceneKit.Set(manager, "truckMaterials", new[] { new Material((Shader)null) { name = "Truck" } }.ToList());
                }
                else if (type == "AnimalManager")
                {
                    SceneKit.Set(manager, "environmentAnimals", SceneKit.Entries(manager, "EnvironmentAnimalKeyValue", new (string, object)[]
                    {
                        ("animal", SceneKit.Prefab("Prefabs/Bird.prefab").GetComponent(SceneKit.GameType("Bird"))), ("count", 6)
                    }));
                }
            }

            GameObject hud = kit.Root("HUD", true);
            hud.AddComponent<Canvas>();
            Component hudScript = kit.Add(hud, "HUD");
            SceneKit.Child(hud, "CheatButtons", true);
            // The BNE ticker with its three trend arrows.
            Component ticker = kit.Add(SceneKit.Child(hud, "bneTicker", true), "BNETicker");
            SceneKit.Set(hudScript, "bneTicker", ticker);
            foreach (string trend in new[] { "_ecologyTrendDisplay", "_economyTrendDisplay", "_socialTrendDisplay" })
            {
                SceneKit.Set(ticker, trend, kit.Add(SceneKit.Child(ticker.gameObject, trend, true), "BNETrendDisplay"));
            }
            kit.Add(kit.Root("DeveloperManager"), "DeveloperManager");

            GameObject menus = kit.Root("Menus", true);
            menus.AddComponent<Canvas>();
            kit.Add(menus, "MenuManager");
            Component scenarioSettings = kit.Add(SceneKit.Child(menus, "ScenarioSettingsMenu", true), "ScenarioSettingsMenu");

            kit.KeepEmpty("InputModeManager.module", "WeatherManager.player", "WeatherManager.currentEffect", "BNETicker._detailedTicker", "CircleMenuManager.currentDisplayedMenu");
            kit.Fill();
            // The game-over button waits hidden until the game is over (HUD.ShowGameOverPopup shows it).
            ((Component)SceneKit.Get(hudScript, "gameOverButton"))?.gameObject.SetActive(false);
            SettingsTabs(scenarioSettings);
            // The HUD's deeper parts: the task bar's slider and trend arrow, the dialogue's participants (each text in its speech bubble).
            foreach (Component part in SceneKit.Of(hud, "WinConditionSlider").Concat(SceneKit.Of(hud, "TaskBarTrendDisplay")).Concat(SceneKit.Of(hud, "DialogueParticipantUI")))
            {
                UnityEngine.AddressableAssets.PrefabStandIn.FillSerializedFields(part);
                if (SceneKit.Get(part, "_text") is Component text)
                {
                    text.transform.SetParent(((GameObject)SceneKit.Get(part, "_speechBubble")).transform, false);
                }
            }
            // The dialogue waits hidden; its canvas group stays usable while the HUD is masked.
            foreach (Component dialogue in SceneKit.Of(hud, "DialogueUI"))
            {
                ((CanvasGroup)SceneKit.Get(dialogue, "_canvasGroup")).ignoreParentGroups = true;
                dialogue.gameObject.SetActive(false);
            }
            kit.WakeAll();
        }

        // The level's ground and sea, ±400 units on the layers that the game's cell raycast asks for.
        private static void Plane(SceneKit kit, string layer, float height)
        {
            GameObject plane = kit.Root(layer);
            plane.layer = LayerMask.NameToLayer(layer);
            plane.transform.position = new Vector3(0f, height, 0f);
            BoxCollider box = plane.AddComponent<BoxCollider>();
            box.center = new Vector3(0f, -0.5f, 0f);
            box.size = new Vector3(800f, 1f, 800f);
        }

        private static GameObject MainCamera(SceneKit kit, Vector3 position, Quaternion rotation)
        {
            GameObject camera = kit.Root("Main Camera");
            camera.tag = "MainCamera";
            camera.transform.SetPositionAndRotation(position, rotation);
            camera.AddComponent<Camera>();
            return camera;
        }
    }
}
