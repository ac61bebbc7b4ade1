using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Environment.World;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Interactables;
using static Alvario.MyPlanetEarth.Interactables.House;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Savegame
{
    /// <summary>
    /// Collects the datas from every manager and construction site. 
    /// </summary>
    public class Savegame
    {
        [field: NonSerialized]
        public event Action<string, Savegame> OnFinishedSaving;
        [field: NonSerialized]
        public event Action<string, int> OnNewLoadingCategory;
        [field: NonSerialized]
        public event Action<int> OnLoadingProgress;
        [field: NonSerialized]
        public event Action OnLoadingFinished;

        public int ScenarioId = -1;
        public int Id;
        public DateTime dateTime;
        public List<Processdata> Processdatas = new List<Processdata>();
        public StorageSavedata GlobalStorageSaveData;

        public GameStatsSavedata GameStatsSaveData;
        public TradingSavedata TradingSavedata;

        public List<MapResourceSavedata> MapResourceSaveData = new List<MapResourceSavedata>();
        public List<BuildingSavedata> BaseBuildingsSaveData = new List<BuildingSavedata>();
        public List<ProcessBuildingSavedata> ProcessBuildingsSaveData = new List<ProcessBuildingSavedata>();
        public List<HouseSavedata> HouseSaveData = new List<HouseSavedata>();
        public List<FarmSavedata> FarmSavedata = new List<FarmSavedata>();
        public List<TrashBuildingSavedata> TrashBuildingSavedata = new List<TrashBuildingSavedata>();
        public List<TrashSavedata> TrashSavedata = new List<TrashSavedata>();

        public MissionSavedata MissionSavedata;
        public InfluencerWatcherSavedata InfluencerWatcherSavedata;

        public List<GameSessionLogData> GameSessionLogDatas = new List<GameSessionLogData>();
        public List<StatisticsInterval> StatisticsIntervals = new List<StatisticsInterval>();

        public Dictionary<string, Dictionary<string, int>> QuestionAnswers = new Dictionary<string, Dictionary<string, int>>();

        public List<Vector2Int> GrassPatchSavedata = new List<Vector2Int>();

        private int mapResourcesLoaded;
        private int buildingsLoaded;

        /// <summary>
        /// Deletes every Savedata from the managers
        /// </summary>
        public void ClearData()
        {
            GameStatsSaveData = null;
            TradingSavedata = null;
            GlobalStorageSaveData = null;

            MapResourceSaveData = new List<MapResourceSavedata>();
            BaseBuildingsSaveData = new List<BuildingSavedata>();
            ProcessBuildingsSaveData = new List<ProcessBuildingSavedata>();
            HouseSaveData = new List<HouseSavedata>();
            FarmSavedata = new List<FarmSavedata>();
            TrashBuildingSavedata = new List<TrashBuildingSavedata>();
            TrashSavedata = new List<TrashSavedata>();

            MissionSavedata = null;
            InfluencerWatcherSavedata = null;

            GameSessionLogDatas = new List<GameSessionLogData>();
            StatisticsIntervals = new List<StatisticsInterval>();

            QuestionAnswers = new Dictionary<string, Dictionary<string, int>>();
            Processdatas = new List<Processdata>();
            GrassPatchSavedata = new List<Vector2Int>();
        }

        /// <summary>
        /// Saves the data and stes the current datetime to safe when it was saved
        /// </summary>
        public void InstantSaveData()
        {
            if (Id == 0)
            {
                Id = GetHashCode();
            }
            dateTime = DateTime.Now;
            ScenarioId = GameManager.Instance.CurrentScenario.Id;

            string json = JsonConvert.SerializeObject(this);
            string name = Id.GetHashCode().ToString();

            using (StreamWriter writer = File.CreateText(SavegameManager.SavePath + Path.DirectorySeparatorChar + name + ".save"))
            {
                writer.Write(json);
                OnFinishedSaving?.Invoke(name, this);
            }
        }

        /// <summary>
        /// Saves the data and stes the current datetime to safe when it was saved
        /// </summary>
        public async Task SaveData()
        {
            if (Id == 0)
            {
                Id = GetHashCode();
            }
            dateTime = DateTime.Now;
            ScenarioId = GameManager.Instance.CurrentScenario.Id;

            string json = JsonConvert.SerializeObject(this);
            string name = Id.GetHashCode().ToString();

            using (StreamWriter writer = File.CreateText(SavegameManager.SavePath + Path.DirectorySeparatorChar + name + ".save"))
            {
                await writer.WriteAsync(json);
                OnFinishedSaving?.Invoke(name, this);
            }
        }

        /// <summary>
        /// Tells every manager to load its datas
        /// </summary>
        public void LoadData()
        {
            GameManager.Instance.Load(GameStatsSaveData);
            ProcessManager.Instance.Load(Processdatas);
            TradingManager.Instance.Load(TradingSavedata);
            GlobalStorage.Instance.Load(GlobalStorageSaveData);
            MissionManager.Instance.Load(MissionSavedata);
            StatisticsManager.Instance.StatisticsIntervals = StatisticsIntervals;
            StatisticsManager.Instance.GameSessionLogs = GameSessionLogDatas;
            StatisticsManager.Instance.QuestionAnswers = QuestionAnswers;
            GameManager.Instance.StartCoroutine(Load());
        }

        /// <summary>
        /// Categorized loading process
        /// After each step this objetc will send an event to track progress
        /// </summary>
        private IEnumerator Load()
        {
            //Wait a single frame until the sceen is initalized
            yield return new WaitForEndOfFrame();

            //First we have to load the map resources
            OnNewLoadingCategory?.Invoke("MapResources", MapResourceSaveData.Count);
            yield return LoadMapResources();

            //After the resources are on the map we can load the buildings
            OnNewLoadingCategory?.Invoke("BaseBuildings", BaseBuildingsSaveData.Count);
            buildingsLoaded = 0;
            yield return LoadBuildings(BaseBuildingsSaveData);

            OnNewLoadingCategory?.Invoke("ProcessBuildings", ProcessBuildingsSaveData.Count);
            buildingsLoaded = 0;
            yield return LoadBuildings(ProcessBuildingsSaveData);

            OnNewLoadingCategory?.Invoke("Farms", FarmSavedata.Count);
            buildingsLoaded = 0;
            yield return LoadBuildings(FarmSavedata);

            OnNewLoadingCategory?.Invoke("TrashBuildings", TrashBuildingSavedata.Count);
            buildingsLoaded = 0;
            yield return LoadBuildings(TrashBuildingSavedata);

            OnNewLoadingCategory?.Invoke("Houses", HouseSaveData.Count);
            buildingsLoaded = 0;
            yield return LoadBuildings(HouseSaveData);

            //At last everything that's not really part of the statistic gets loaded. 

            OnNewLoadingCategory?.Invoke("Trash", TrashSavedata.Count);
            yield return LoadTrash();

            OnNewLoadingCategory?.Invoke("Grass", GrassPatchSavedata.Count);
            yield return LoadGrass();

            //After the last load category is through, the object tells it again
            OnLoadingFinished?.Invoke();
        }

        /// <summary>
        /// Loads every map resource from the json.
        /// Only loads 200 Map resources per frame and then waits until the next frame
        /// so the game stay responsive but as fast as possible.
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadMapResources()
        {
            int counter = 0;
            foreach (var resourceData in MapResourceSaveData)
            {
                //Calls the coroutine which loads the single map resource.
                GameManager.Instance.StartCoroutine(SetupMapResource(resourceData));

                //Limit the number of resources
                if (++counter % 200 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            //Wait a single timeout, until we know for sure, that every resource is loaded
            yield return new WaitUntil(() => mapResourcesLoaded == MapResourceSaveData.Count);
        }

        /// <summary>
        /// Coroutine for loading a single map resource from the save data
        /// </summary>
        /// <param name="savedata"> One single map object data as savedata</param>
        private IEnumerator SetupMapResource(MapResourceSavedata savedata)
        {
            Placeable toSpawn = null;
            if (savedata.Name != null)
            {
                ResourceManager.Instance.LoadRessource<GameObject>("Buildings/" + savedata.Name + ".prefab")
                    .OnDone += (x) =>
                    {
                        toSpawn = BuildingManager.InstantiatePlaceable(x.Asset);
                    };
                yield return new WaitUntil(() => toSpawn != null);
                MapResource mapResource = toSpawn.GetComponent<MapResource>();
                mapResource.Load(savedata);
            }
            mapResourcesLoaded++;
            OnLoadingProgress?.Invoke(mapResourcesLoaded);
        }

        /// <summary>
        /// Loads every building of one category.
        /// Only loads 50 buildings per frame. 
        /// </summary>
        /// <typeparam name="T"> The save data type of the given category (for the ordertype)</typeparam>
        /// <param name="buildingsData"> The list of buildings of the current category</param>
        private IEnumerator LoadBuildings<T>(List<T> buildingsData) where T : BuildingSavedata
        {
            int counter = 0;
            foreach (var buildingData in buildingsData)
            {
                GameManager.Instance.StartCoroutine(SetupBuilding(buildingData));

                //Limit the number of buildings spawned per frame. 50 should be decent enough.
                if (++counter % 50 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            //Wait until every building of this category is loaded
            yield return new WaitUntil(() => buildingsLoaded == buildingsData.Count);
        }

        /// <summary>
        /// Loads a single building from the save data
        /// </summary>
        /// <param name="savedata"> Building save data</param>
        private IEnumerator SetupBuilding(BuildingSavedata savedata)
        {
            Placeable toSpawn = null;

            if (savedata == null)
            {
                yield break;
            }

            if (savedata.AssetName == "DefaultRoad") // LEGACY
            {
                savedata.AssetName = "Road";
            }

            ResourceManager.Instance.LoadRessource<GameObject>("Buildings/" + savedata.AssetName + ".prefab")
                .OnDone += (x) =>
                {
                    toSpawn = BuildingManager.InstantiatePlaceable(x.Asset);
                };
            yield return new WaitUntil(() => toSpawn != null && toSpawn.GetComponent<Building>().Template != null);
            Building building = toSpawn.GetComponent<Building>();

            building.Load(savedata);
            buildingsLoaded++;
            OnLoadingProgress?.Invoke(buildingsLoaded);
        }

        /// <summary>
        /// Loads every grass spot that has been build over a 50mth of a seconds (slowish, is fine)
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadGrass()
        {
            int counter = 0;
            foreach (Vector2Int grass in GrassPatchSavedata)
            {
                BaseGrid.Instance.GridDecoration.PlaceGrass(grass);
                OnLoadingProgress?.Invoke(counter);
                if (++counter % 50 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        /// <summary>
        /// Loads the trash containers over a 50mth of a seconds (slowish, is fine)
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadTrash()
        {
            int counter = 0;
            foreach (TrashSavedata trashSavedata in TrashSavedata)
            {
                BaseGrid.Instance.WorldTrash.PlaceContainer(trashSavedata);
                OnLoadingProgress?.Invoke(counter);
                if (++counter % 50 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
