/*
 * Farm building whose output depends on separately placed Field objects. BuyField checks the cap
 * and price, loads the field prefab and hands the new field to navigation mode. RegisterField
 * records a field and refreshes plants, pause flags and fences. The chosen crop decides which
 * plant prefab every field shows, with an intensive or extensive variant by upgrade state;
 * stopping production clears them. Saving stores each field's origin cell, and loading re-creates
 * fields on those cells once the prefab has loaded.
 */
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Helper;
using Alvario.MyPlanetEarth.Interface.Popups;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Upgrades;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interactables.Buildings.ResourceBuildings
{
    public class Plantfarm : ResourceBuilding
    {
        public const int MAXIMUM_FIELD_COUNT = 12;
        public const int FIELD_CELL_SIZE = 4;
        private List<Field> fields = new();

        public List<Field> Fields => fields;
        /// <summary>
        /// Typed view over base.Savedata; the cast throws if the stored record is not a
        /// FarmSavedata.
        /// </summary>
        public new FarmSavedata Savedata { get => (FarmSavedata)base.Savedata; set => base.Savedata = value; }

        private RessourceBuildingTemplate fieldTemplate;
        public RessourceBuildingTemplate FieldTemplate => fieldTemplate;

        public override void Setup()
        {
            base.Setup();
            // Only the config name is lowercased before comparing; Find returns null when no entry
            // matches, and BuyField reads BuildPrice from this template.
            fieldTemplate = Config.Instance.GetConfigs<RessourceBuildingTemplate>((int)Config.ConfigType.BUILDING).Find(x => x.Name.ToLower() == "plantplace");
        }

        public override void SetPausedConditions()
        {
            // With no fields nothing can grow, so NoField stays set until RegisterField adds a
            // field and re-runs this method.
            if (fields.Count == 0)
            {
                PauseCondition |= PauseConditions.NoField;
            }
            else
            {
                PauseCondition &= ~PauseConditions.NoField;
            }
            base.SetPausedConditions();
        }

        public override void SetItem(StorableTemplate storableTemplate)
        {
            // The base call runs first so ResourceTemplate already holds the new crop when the
            // fields are refreshed.
            base.SetItem(storableTemplate);
            RefreshFieldPlants(ResourceTemplate);
        }

        public override void StopProductionProcess()
        {
            base.StopProductionProcess();
            // Passing null clears the plant from every field.
            RefreshFieldPlants(null);
        }

        public bool CheckFieldsPlaceable()
        {
            return Fields.Count < MAXIMUM_FIELD_COUNT;
        }

        /// <summary>
        /// Does nothing when there are no fields. For a crop named Wheat with INTENSIVE unlocked,
        /// the path becomes Buildings/Helper/Wheat_intensive.prefab, and the plants only appear
        /// once the asynchronous load completes.
        /// </summary>
        private void RefreshFieldPlants(ResourceTemplate resourceTemplate)
        {
            if (!Fields.Any())
            {
                return;
            }

            if (resourceTemplate == null)
            {
                DisplayGenerationProcess(null);
                return;
            }

            string fieldType = UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.INTENSIVE) ? "_intensive" : "_extensive";

            var planePrefab = ResourceManager.Instance.LoadRessource<GameObject>($"Buildings/Helper/{resourceTemplate.Name}{fieldType}.prefab");
            planePrefab.OnDone += x =>
            {
                DisplayGenerationProcess(x.Asset);
            };
        }

        private void DisplayGenerationProcess(GameObject plantPrefab)
        {
            foreach (var field in fields)
            {
                field.ShowFieldPlant(plantPrefab);
            }
        }

        public override void YieldHarvest()
        {
            if (Fields.Any())
            {
                // Output is the field count run through the OUTPUT upgrade; with 3 fields it is
                // ApplyUpgrade(OUTPUT, 3). With no fields nothing is stored.
                Storage.AddToStorage(ResourceTemplate, UpgradeState.ApplyUpgrade(UpgradeConfigToken.UpgradeTargetToken.OUTPUT, fields.Count));
            }
        }

        public void BuyField()
        {
            // Returns silently at 12 fields or when money is below the field price; this check
            // spends no money.
            if (fields.Count >= MAXIMUM_FIELD_COUNT || GameManager.Instance.Money < fieldTemplate.BuildPrice)
            {
                return;
            }

            var fieldPrefab = ResourceManager.Instance.LoadRessource<GameObject>("Buildings/Helper/Field.prefab");
            fieldPrefab.OnDone += x =>
            {
                // The field is not registered yet; it only gets its back reference and enters
                // navigation mode so the player can place it.
                var field = Instantiate(x.Asset).GetComponent<Field>();
                field.Plantfarm = this;
                InputModeManager.Instance.StartNavigationMode(field);
            };
        }

        public void RegisterField(Field field)
        {
            fields.Add(field);
            // Raises the building-registered mission event with values 29 and 1; the
            // null-conditional skips it when nobody listens.
            var mission = new MissionValues(29, 1);
            BuildingManager.Instance.OnBuildingRegisteredMission?.Invoke(mission);

            // Order matters: plants for the current crop, then pause flags (clearing NoField),
            // then fences for every field.
            RefreshFieldPlants(ResourceTemplate);
            SetPausedConditions();
            SetupFieldFences();
        }

        public override void Delete()
        {
            // Fields are deleted before the base delete, while the list still refers to them.
            foreach (var field in fields)
            {
                field.Delete();
            }

            base.Delete();
        }

        public void SetupFieldFences()
        {
            fields.ForEach(field => field.SetupFences());
        }

        public override void Save(Savegame.Savegame savegame)
        {
            // A fresh record is made on every save, and AssetName is set before the base save
            // fills the shared fields.
            Savedata = new FarmSavedata();
            Savedata.AssetName = Template.Name;

            base.Save(savegame);

            // -1 marks no running process or no chosen crop.
            Savedata.ProcessId = process != null ? process.Id : -1;
            Savedata.ItemTemplateId = resourceTemplate != null ? resourceTemplate.Id : -1;

            foreach (var field in fields)
            {
                Savedata.FieldOriginCells.Add(new Vector2Int(field.OriginCell.GridPosition.x, field.OriginCell.GridPosition.y));
            }

            savegame.FarmSavedata.Add(Savedata);
            // Cleared after adding, so the next save starts from a new record.
            Savedata = null;
        }

        public override void Load(Savedata savedata)
        {
            // The base load runs first; fields are created later in the prefab callback, each
            // settled on the grid cell found from its saved x and y.
            base.Load(savedata);

            var farmSavedata = (FarmSavedata)savedata;
            var fieldPrefab = ResourceManager.Instance.LoadRessource<GameObject>("Buildings/Helper/Field.prefab");
            fieldPrefab.OnDone += x =>
            {
                foreach (var cell in farmSavedata.FieldOriginCells)
                {
                    var field = Instantiate(x.Asset).GetComponent<Field>();
                    var originCell = BaseGrid.Instance.Cells[new Unity.Mathematics.int2(cell.x, cell.y)];
                    field.Plantfarm = this;
                    field.Settle(originCell);
                }
            };
        }
    }
}
