/*
 * Serializable statistics data: an interval carries ecology, social and economy totals, per-key
 * action entries, and lists of building, upgrade and energy entries. Every entry type shares the
 * three scores and a count from the common base.
 */
using System;
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Configuration
{
    [Serializable]
    public class StatisticsInterval
    {
        public float Ecology = 0.0f;
        public float Social = 0.0f;
        public float Economy = 0.0f;
        public Dictionary<string, ActionStatistic> Actions = new Dictionary<string, ActionStatistic>();
        public List<BuildingStatistic> Buildings = new List<BuildingStatistic>();
        public List<UpgradeStatistic> Upgrades = new List<UpgradeStatistic>();
        public List<EnergyStatistic> Energies = new List<EnergyStatistic>();
    }

    [Serializable]
    public class Statistic
    {
        public float Ecology = 0.0f;
        public float Social = 0.0f;
        public float Economy = 0.0f;
        /// <summary>
        /// Amount starts at 1, so a new entry counts as one occurrence.
        /// </summary>
        public int Amount = 1;
    }

    [Serializable]
    public class ActionStatistic : Statistic
    {
    }

    [Serializable]
    public class BuildingStatistic : Statistic
    {
        public string Name = null;
        public bool Built = false;
    }

    [Serializable]
    public class UpgradeStatistic : Statistic
    {
        public string Name = null;
    }

    [Serializable]
    public class EnergyStatistic : Statistic
    {
        public int Time = 0;
        public bool Energyless = false;
    }
}
