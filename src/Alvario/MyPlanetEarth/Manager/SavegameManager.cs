using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Savegame;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    // Holds the current savegame, lets every manager fill it on save and writes it to the save folder.
    // Keeps the infos of all savegames in the save folder so the menus can list them.
    // Runs last, so that on quit it saves after every other OnApplicationQuit (the game over turns saving off there).
    [DefaultExecutionOrder(1000)]
    public class SavegameManager : MonoBehaviour
    {
        private static SavegameManager instance;
        public static SavegameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<SavegameManager>();

                    if (instance == null)
                    {
                        instance = new GameObject("SavegameManager").AddComponent<SavegameManager>();
                    }
                }
                return instance;
            }
        }

        public static string SavePath
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "Savegames");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        [SerializeField] private float autoSaveInterval = 120f;

        private string savegameName;
        private Coroutine autoSaveRoutine;

        public event Action<Savegame.Savegame> OnSave;

        public Savegame.Savegame CurrentSavegame { get; set; }
        public List<SavegameInfo> SavegameInfos { get; private set; } = new List<SavegameInfo>();
        public bool AllowSave { get; set; }

        private void Awake()
        {
            if (instance == null || instance == this)
            {
                instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                throw new DuplicateSingletonException();
            }
        }

        // Quitting while a game runs keeps it as it is.
        private void OnApplicationQuit()
        {
            Save(true);
        }

        // Reads the infos of every savegame in the save folder. A savegame without its info file gets one from its own data.
        public void Setup()
        {
            savegameName = null;
            SavegameInfos = new List<SavegameInfo>();

            foreach (string file in Directory.GetFiles(SavePath, "*.save"))
            {
                string infoFile = Path.ChangeExtension(file, ".info");
                SavegameInfo info = JsonConvert.DeserializeObject<SavegameInfo>(File.ReadAllText(File.Exists(infoFile) ? infoFile : file));
                info.SavegameName = Path.GetFileNameWithoutExtension(file);
                SavegameInfos.Add(info);
            }
        }

        // Lets every manager fill the current savegame and writes it to the save folder.
        public void Save(bool instant)
        {
            if (!AllowSave)
            {
                return;
            }

            if (CurrentSavegame == null)
            {
                CurrentSavegame = new Savegame.Savegame();
            }

            CurrentSavegame.ClearData();
            FillSavegame(CurrentSavegame);

            CurrentSavegame.OnFinishedSaving -= FinishedSaving;
            CurrentSavegame.OnFinishedSaving += FinishedSaving;

            if (instant)
            {
                CurrentSavegame.InstantSaveData();
            }
            else
            {
                _ = CurrentSavegame.SaveData();
            }
        }

        // Saves at an interval while the game runs and saving is allowed.
        public void StartAutoSave()
        {
            AllowSave = true;

            if (autoSaveRoutine != null)
            {
                StopCoroutine(autoSaveRoutine);
            }
            autoSaveRoutine = StartCoroutine(AutoSave());
        }

        private IEnumerator AutoSave()
        {
            while (AllowSave)
            {
                yield return new WaitForSecondsRealtime(autoSaveInterval);

                Save(true);
            }
        }

        // Returns a savegame of the current map for the level editor, without writing it.
        public Savegame.Savegame EditorSave()
        {
            Savegame.Savegame savegame = new Savegame.Savegame();
            FillSavegame(savegame);
            return savegame;
        }

        private void FillSavegame(Savegame.Savegame savegame)
        {
            OnSave?.Invoke(savegame);

            BuildingManager.Instance.GetBuildings<Building>().ForEach(x => x.Save(savegame));
            foreach (MapResource mapResource in FindObjectsOfType<MapResource>())
            {
                if (mapResource.OriginCell != null)
                {
                    mapResource.Save(savegame);
                }
            }
            BaseGrid.Instance.WorldTrash.ContainerList.ForEach(x => x.Save(savegame.TrashSavedata));
        }

        private void FinishedSaving(string name, Savegame.Savegame savegame)
        {
            SavegameInfo info = SavegameInfos.Find(x => x.SavegameName == name);
            if (info == null)
            {
                info = new SavegameInfo { Name = savegameName, SavegameName = name };
                SavegameInfos.Add(info);
            }
            info.ScenarioId = savegame.ScenarioId;
            info.DateTime = savegame.dateTime;

            File.WriteAllText(GetFilePath(name, ".info"), JsonConvert.SerializeObject(info));
        }

        public void UnloadSaveGame()
        {
            CurrentSavegame = null;
        }

        public void LoadSavegameOfInfo(SavegameInfo info)
        {
            CurrentSavegame = JsonConvert.DeserializeObject<Savegame.Savegame>(File.ReadAllText(GetFilePath(info.SavegameName, ".save")));
            savegameName = info.Name;
        }

        public void RemoveSavegame(SavegameInfo info)
        {
            File.Delete(GetFilePath(info.SavegameName, ".save"));
            File.Delete(GetFilePath(info.SavegameName, ".info"));
        }

        public void RemoveSavegames(List<SavegameInfo> infos)
        {
            infos.ForEach(RemoveSavegame);
        }

        public void RemoveAllSavegames()
        {
            foreach (string file in Directory.GetFiles(SavePath))
            {
                if (file.EndsWith(".save") || file.EndsWith(".info"))
                {
                    File.Delete(file);
                }
            }
            SavegameInfos.Clear();
        }

        // Sets the name of the next new savegame. Refuses a blank name and a name that a savegame already has.
        public bool SetCurrentSavegameName(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || SavegameInfos.Exists(x => x.Name == name))
            {
                return false;
            }

            savegameName = name;
            return true;
        }

        private static string GetFilePath(string name, string extension)
        {
            return SavePath + Path.DirectorySeparatorChar + name + extension;
        }
    }
}
