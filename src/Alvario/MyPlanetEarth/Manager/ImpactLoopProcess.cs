/*
 * Runs the game's per-tick simulation as a looping Process. Each tick, once the level has loaded
 * and the in-game editor is closed, it advances the event manager and TotalGameTime, ticks
 * Reforestation and distributes nuclear and world trash. It then recomputes every impact group
 * into GameManager.BNEImpacts and adds the summed impacts to Ecology, Economy and Social. On each
 * OnFinish it raises one change event per stat, carrying the value at the previous finish and the
 * current value, then moves that baseline forward. GameManager.Instance must already exist at
 * construction, and the other singletons must exist when ticks arrive.
 */
using System;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Console;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Manager
{
    public class ImpactLoopProcess : Process
    {
        /// <summary>
        /// Each event receives (previous value, current value) for its stat. ImpactLoopEnded raises
        /// them in the order social, economy, ecology.
        /// </summary>
        public event Action<float, float> OnSocialTickChange;
        public event Action<float, float> OnEconomyTickChange;
        public event Action<float, float> OnEcologyTickChange;

        private GameManager _gameManager;

        /// <summary>
        /// These hold the stat values at the last OnFinish, or at Setup before the first finish.
        /// ImpactLoopEnded reports against them and then overwrites them.
        /// </summary>
        private float _oldSocial;
        private float _oldEconomy;
        private float _oldEcology;

        /// <summary>
        /// Owned by this process and ticked only from ImpactLoopTick, so trees are placed only
        /// while the tick guards pass.
        /// </summary>
        private readonly Reforestation _reforestation = new Reforestation();

        /// <summary>
        /// The argument is passed straight to Process. Setup runs here so the baselines and the
        /// tick and finish subscriptions exist from construction on.
        /// </summary>
        public ImpactLoopProcess() : base(1)
        {
            Setup();
        }

        /// <summary>
        /// Captures the current stats as the first baseline and subscribes the tick and finish
        /// handlers. Each call adds another subscription to OnTick and OnFinish.
        /// </summary>
        public void Setup()
        {
            _gameManager = GameManager.Instance;

            _oldSocial = _gameManager.Social;
            _oldEconomy = _gameManager.Economy;
            _oldEcology = _gameManager.Ecology;

            OnTick += ImpactLoopTick;
            OnFinish += ImpactLoopEnded;

            _reforestation.Setup();
        }

        public override bool IsLooping()
        {
            return true;
        }

        /// <summary>
        /// The value argument is unused, so every accepted tick counts as exactly one unit of
        /// TotalGameTime. Both guards return before anything changes, so while loading or editing
        /// no time passes, no trash moves and no stats change.
        /// </summary>
        private void ImpactLoopTick(float value)
        {
            if (!LevelManager.Instance.LoadingFinished)
            {
                return;
            }

            if (IngameLevelEditorManager.Instance.InEditor)
            {
                return;
            }

            // Level progress
            _gameManager.EventManager.OnTick();
            // TotalGameTime counts accepted ticks. PopulationNeeds compares it against 300 to
            // decide when high-quality needs get their full base chance.
            _gameManager.TotalGameTime += 1;

            // Tree placement and both trash distributions run before ApplyImpacts, so any
            // GameValues they change are already changed when the impact groups read them in this
            // same tick.
            _reforestation.OnTick();
            ApplyNuclearTrashCycle();
            ApplyTrashCycle();
            ApplyImpacts();
        }

        /// <summary>
        /// Adds the configured nuclear increase rate each tick. NuclearTrashCycle.Distribute clamps
        /// the stored amount to the range 0 to NuclearTrashCapacity.
        /// </summary>
        private void ApplyNuclearTrashCycle() => NuclearTrashCycle.Distribute(GameManager.Instance.GameValues.NuclearTrashIncreaseRate.GetValue());
        private void ApplyTrashCycle() => Grids.BaseGrid.Instance.WorldTrash.Distribute(GameManager.Instance.GameValues.EffectiveTrashRate);

        /// <summary>
        /// The four Calculate steps run first so every field they assign on BNEImpacts is current
        /// before GetImpacts is enumerated. Each enumerated impact is passed through
        /// DecimalUtility.Truncate per stat and added to the running totals. The environment
        /// records are snapshotted only after all three stats have changed.
        /// </summary>
        private void ApplyImpacts()
        {
            CalculateBuildingImpacts();
            CalculateSpaceImpacts();
            CalculateBNEImpacts();
            CalculateGlobalUpgradeImpacts();

            foreach (var impact in _gameManager.BNEImpacts.GetImpacts())
            {
                _gameManager.Ecology += DecimalUtility.Truncate(impact.ecology);
                _gameManager.Economy += DecimalUtility.Truncate(impact.economy);
                _gameManager.Social += DecimalUtility.Truncate(impact.social);
            }

            GameManager.Instance.DataRecorder.SnapshotEnvironmentRecords();
        }

        private void CalculateGlobalUpgradeImpacts()
        {
            _gameManager.BNEImpacts.UpgradesImpact = _gameManager.GlobalUpgrades.GetGlobalUpgradesImpact();
        }

        /// <summary>
        /// Each group uses the same formula per stat: template value × template Scalar × measured
        /// quantity. Unemployment and MissingPopulation are each floored at zero, so at most one is
        /// non-zero. For example, population 120 and workplaces 100 give Unemployment 20 and
        /// MissingPopulation 0. With Ecology -0.5 and Scalar 2, the unemployment ecology impact is
        /// -0.5 × 2 × 20 = -20.
        /// </summary>
        private void CalculateBNEImpacts()
        {
            int population = GameManager.Instance.GameValues.Population.GetValue();
            int workplaces = GameManager.Instance.GameValues.Workplaces.GetValue();

            // Arbeitslosigkeit
            BNEImpactsTemplate unemailmentTemplate = BNEImpactsTemplate.GetConfig(1);
            _gameManager.BNEImpacts.Unemployment = Mathf.Max(population - workplaces, 0);
            _gameManager.BNEImpacts.UnemploymentImpact = new Impact()
            {
                ecology = unemailmentTemplate.Ecology * unemailmentTemplate.Scalar * _gameManager.BNEImpacts.Unemployment,
                economy = unemailmentTemplate.Economy * unemailmentTemplate.Scalar * _gameManager.BNEImpacts.Unemployment,
                social = unemailmentTemplate.Social * unemailmentTemplate.Scalar * _gameManager.BNEImpacts.Unemployment
            };

            // Nicht genug Einwohner für Gebäude
            BNEImpactsTemplate populationShortageTemplate = BNEImpactsTemplate.GetConfig(2);
            _gameManager.BNEImpacts.MissingPopulation = Mathf.Max(workplaces - population, 0);
            _gameManager.BNEImpacts.PopulationShortageImpact = new Impact()
            {
                ecology = populationShortageTemplate.Ecology * populationShortageTemplate.Scalar * _gameManager.BNEImpacts.MissingPopulation,
                economy = populationShortageTemplate.Economy * populationShortageTemplate.Scalar * _gameManager.BNEImpacts.MissingPopulation,
                social = populationShortageTemplate.Social * populationShortageTemplate.Scalar * _gameManager.BNEImpacts.MissingPopulation
            };

            // Energiemangel
            BNEImpactsTemplate energyShortageTemplate = BNEImpactsTemplate.GetConfig(3);
            _gameManager.BNEImpacts.UndersuppliedBuildings = BuildingManager.Instance.GetUndersuppliedBuildingCount();
            _gameManager.BNEImpacts.EnergyShortageImpact = new Impact()
            {
                ecology = energyShortageTemplate.Ecology * energyShortageTemplate.Scalar * _gameManager.BNEImpacts.UndersuppliedBuildings,
                economy = energyShortageTemplate.Economy * energyShortageTemplate.Scalar * _gameManager.BNEImpacts.UndersuppliedBuildings,
                social = energyShortageTemplate.Social * energyShortageTemplate.Scalar * _gameManager.BNEImpacts.UndersuppliedBuildings
            };

            // Unrecycelter Müll
            BNEImpactsTemplate waistmanagementTemplate = BNEImpactsTemplate.GetConfig(4);
            _gameManager.BNEImpacts.UnmanagedTrash = GameManager.Instance.GameValues.WorldTrash.GetValue();
            _gameManager.BNEImpacts.TrashImpact = new Impact()
            {
                ecology = waistmanagementTemplate.Ecology * waistmanagementTemplate.Scalar * _gameManager.BNEImpacts.UnmanagedTrash,
                economy = waistmanagementTemplate.Economy * waistmanagementTemplate.Scalar * _gameManager.BNEImpacts.UnmanagedTrash,
                social = waistmanagementTemplate.Social * waistmanagementTemplate.Scalar * _gameManager.BNEImpacts.UnmanagedTrash
            };

            // Verkehr
            BNEImpactsTemplate trafficTemplate = BNEImpactsTemplate.GetConfig(5);
            _gameManager.BNEImpacts.Traffic = GameManager.Instance.GameValues.Traffic.GetValue();
            _gameManager.BNEImpacts.TrafficImpact = new Impact()
            {
                ecology = trafficTemplate.Ecology * trafficTemplate.Scalar * _gameManager.BNEImpacts.Traffic,
                economy = trafficTemplate.Economy * trafficTemplate.Scalar * _gameManager.BNEImpacts.Traffic,
                social = trafficTemplate.Social * trafficTemplate.Scalar * _gameManager.BNEImpacts.Traffic
            };
        }

        /// <summary>
        /// Sums the upgraded per-building impacts over all buildings into one Impact. With no
        /// buildings, every stat is 0.
        /// </summary>
        private void CalculateBuildingImpacts()
        {
            float totalEcologyImpact = 0;
            float totalEconomyImpact = 0;
            float totalSocialImpact = 0;
            BuildingManager.Instance.GetBuildings().ForEach(x =>
            {
                totalEcologyImpact += BuildingsTemplate.GetUpgradedImpactEcology(x);
                totalEconomyImpact += BuildingsTemplate.GetUpgradedImpactEconomy(x);
                totalSocialImpact += BuildingsTemplate.GetUpgradedImpactSocial(x);
            });

            _gameManager.BNEImpacts.TotalBuildingImpact = new Impact()
            {
                ecology = totalEcologyImpact,
                economy = totalEconomyImpact,
                social = totalSocialImpact
            };
        }

        /// <summary>
        /// Unlike the BNE groups, these multiply the quantity by the template's Impact value
        /// directly, with no Scalar. For example, a FreeSpace of 40 and an ImpactEcology of 0.1
        /// give an unused-space ecology impact of 4.
        /// </summary>
        private void CalculateSpaceImpacts()
        {
            // Ungenutzter Platz
            EnvironmentImpactsTemplate unusedSpaceTemplate = EnvironmentImpactsTemplate.GetConfig(1);
            _gameManager.BNEImpacts.UnusedSpace = _gameManager.GameValues.FreeSpace.GetValue();
            _gameManager.BNEImpacts.UnusedSpaceImpact = new Impact()
            {
                ecology = _gameManager.BNEImpacts.UnusedSpace * unusedSpaceTemplate.ImpactEcology,
                economy = _gameManager.BNEImpacts.UnusedSpace * unusedSpaceTemplate.ImpactEconomy,
                social = _gameManager.BNEImpacts.UnusedSpace * unusedSpaceTemplate.ImpactSocial
            };

            // Wald
            EnvironmentImpactsTemplate forestTemplate = EnvironmentImpactsTemplate.GetConfig(2);
            _gameManager.BNEImpacts.ForestSpace = _gameManager.GameValues.Forest.GetValue();
            _gameManager.BNEImpacts.ForestImpact = new Impact()
            {
                ecology = _gameManager.BNEImpacts.ForestSpace * forestTemplate.ImpactEcology,
                economy = _gameManager.BNEImpacts.ForestSpace * forestTemplate.ImpactEconomy,
                social = _gameManager.BNEImpacts.ForestSpace * forestTemplate.ImpactSocial
            };

            // Bebauung
            EnvironmentImpactsTemplate builtSpaceTemplate = EnvironmentImpactsTemplate.GetConfig(6);
            _gameManager.BNEImpacts.BuiltSpace = Grids.BaseGrid.Instance.OccupiedCellCount;
            _gameManager.BNEImpacts.BuiltSpaceImpact = new Impact()
            {
                ecology = _gameManager.BNEImpacts.BuiltSpace * builtSpaceTemplate.ImpactEcology,
                economy = _gameManager.BNEImpacts.BuiltSpace * builtSpaceTemplate.ImpactEconomy,
                social = _gameManager.BNEImpacts.BuiltSpace * builtSpaceTemplate.ImpactSocial
            };
        }

        /// <summary>
        /// Raises each stat's change with the baseline and the current value, then moves the
        /// baseline, so the next finish reports only what changed since this one. For example,
        /// Social 50 at the last finish and 53 now gives OnSocialTickChange(50, 53), and 53 becomes
        /// the new baseline.
        /// </summary>
        private void ImpactLoopEnded(Process process)
        {
            OnSocialTickChange?.Invoke(_oldSocial, _gameManager.Social);
            OnEconomyTickChange?.Invoke(_oldEconomy, _gameManager.Economy);
            OnEcologyTickChange?.Invoke(_oldEcology, _gameManager.Ecology);

            _oldSocial = _gameManager.Social;
            _oldEconomy = _gameManager.Economy;
            _oldEcology = _gameManager.Ecology;
        }
    }
}
