/*
 * Base for social buildings. Setup loads the social-building config before the base setup.
 * Settling starts a SocialBuildingProcess registered with ProcessManager, and deleting stops it
 * and drops the reference. Saving writes a plain BuildingSavedata into the savegame's
 * base-building list. SocialBuildingProcess keeps its building, passes 60.0 to the Process base
 * and reports itself as looping.
 */
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.SocialBuildings
{
    public class SocialBuilding : Building
    {
        /// <summary>
        /// Typed view over base.Template; the cast throws if a non-social template is stored.
        /// </summary>
        public new SocialBuildingsTemplate Template { get => (SocialBuildingsTemplate)base.Template; set => base.Template = value; }

        private SocialBuildingProcess socialBuildingProcess;

        public override void Settle(BaseCell originCell)
        {
            base.Settle(originCell);
            // The process starts only after the base settle has placed the building.
            StartSocialBuildingProcess();
        }

        public override void Delete()
        {
            // The process is stopped before the base delete so ProcessManager keeps no process for
            // a removed building.
            StopSocialBuildingProcess();
            base.Delete();
        }

        public override void Setup()
        {
            LoadConfig<SocialBuildingsTemplate>((int)Config.ConfigType.SOCIAL_BUILDING);
            base.Setup();
        }

        private void StartSocialBuildingProcess()
        {
            socialBuildingProcess = new SocialBuildingProcess(this);
            ProcessManager.Instance.StartProcess(socialBuildingProcess);
        }

        private void StopSocialBuildingProcess()
        {
            ProcessManager.Instance.StopProcess(socialBuildingProcess);
            socialBuildingProcess = null;
        }

        public override void Save(Savegame.Savegame savegame)
        {
            // Unlike the farm and oil platform, the record is not cleared after being added, so
            // Savedata still refers to it after saving.
            Savedata = new BuildingSavedata();

            base.Save(savegame);

            savegame.BaseBuildingsSaveData.Add(Savedata);
        }

        public override void Load(Savedata savedata)
        {
            base.Load(savedata);
        }
    }

    public class SocialBuildingProcess : Process
    {
        private readonly SocialBuilding _building;

        public SocialBuildingProcess(SocialBuilding building) : base(60.0f)
        {
            _building = building;
            Setup();
        }

        private void Setup()
        {

        }

        public override bool IsLooping() => true;
    }
}
