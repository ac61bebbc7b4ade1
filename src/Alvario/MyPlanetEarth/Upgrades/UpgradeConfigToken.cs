/*
 * Groups the string tokens that upgrade actions are compared against: target names for each kind
 * of upgrade and the five operation names used by UpgradeActions. Comparison is by string value,
 * so tokens with equal text in different groups match the same actions.
 */
namespace Alvario.MyPlanetEarth.Upgrades {
    public class UpgradeConfigToken {
        public static class UpgradeTargetToken {
            public static string AUTO_COLLECT = "AutoCollect";
            public static string INTENSIVE = "IntensivePlanting";
            public static string EXTENSIVE = "ExtensivePlanting";
            public static string WORKPLACES = "WorkPlaces";
            public static string OUTPUT = "Output";
            public static string REQUIRED_ENERGY = "EnergyNeed";
            public static string PRODUCED_ENERGY = "ProducedEnergy";
            public static string MAX_CAPACITY = "MaxCapacity";
            public static string IMPACT_SOCIAL = "ImpactSocial";
            public static string IMPACT_ECOLOGY = "ImpactEcology";
            public static string IMPACT_ECONOMY = "ImpactEconomy";
            public static string TRASH = "Trash";
            public static string RESOURCE_TIME = "RessourceTime";
            public static string RECYCLED_ENERGY = "RecycledEnergy";
        }
        
        public static class EducationProgramTargetToken {
            public static string POPULATION_NEED_MODIFIER = "PopulationNeedModifier";
            public static string REFORESTATION = "Reforestation";
        }
        
        public static class GlobalUpgradeTargetToken {
            /// <summary>
            /// Same text as the UpgradeTargetToken entries for trash and the three impacts, so
            /// actions written for either group are interchangeable.
            /// </summary>
            public static string TRASH = "Trash";
            public static string TRAFFIC = "Traffic";
            public static string IMPACT_SOCIAL = "ImpactSocial";
            public static string IMPACT_ECOLOGY = "ImpactEcology";
            public static string IMPACT_ECONOMY = "ImpactEconomy";
        }

        /// <summary>
        /// Increase, Reduce and Multiplier are folded into values by UpgradeActions.ApplyUpgrade;
        /// Unlock and Lock are only checked in the first and second action slots.
        /// </summary>
        public static class UpgradeActionToken {
            public static string INCREASE = "Increase";
            public static string REDUCE = "Reduce";
            public static string MULTIPLIER = "Multiplier";
            public static string UNLOCK = "Unlock";
            public static string LOCK = "Lock";
        }
    }
}
