/*
 * Holds social building configs. The store list is narrower than for other buildings: it also
 * hides buildings already placed and buildings meant only for the in-game level editor. The placed
 * check asks BuildingManager and the editor check asks IngameLevelEditorManager, so both depend on
 * current game state.
 */
using System.Collections.Generic;
using System.Linq;

using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.IngameLevelEditor;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [System.Serializable]
    public class SocialBuildingsTemplate : BuildingsTemplate
    {
        /// <summary>
        /// Building ids 25 and 28 are offered only while the level editor is active.
        /// </summary>
        private static readonly List<int> _levelEditorOnlyIds = new List<int>
        {
            25, 28
        };

        public static List<SocialBuildingsTemplate> GetConfigs()
        {
            return Config.Instance.GetConfigs<SocialBuildingsTemplate>((int)ConfigFilenames.socialbuildings);
        }

        public static SocialBuildingsTemplate GetConfig(string name)
        {
            // Matches by Name and returns the first match, or null when there is none.
            return GetConfigs().Where(x => x.Name == name).FirstOrDefault();
        }

        public static List<SocialBuildingsTemplate> GetBuyableBuildings()
        {
            // Besides the usual store, lock and feature checks, a building must not be placed yet
            // and must pass the editor rule.
            return GetConfigs().Where(x => x.ShowInStore && 
                                           !GameManager.Instance.CurrentScenario.LockedBuildings.Contains(x.Id) && 
                                           EnabledFeatures.IsBuildingEnabled(x) && 
                                           !IsPlaced(x) &&
                                           IsLevelEditorEnabled(x.Id)).ToList();
        }

        private static bool IsLevelEditorEnabled(int id)
        {
            // True for any id outside the editor-only list. For 25 or 28 it is true only while
            // InEditor is set.
            return !_levelEditorOnlyIds.Contains(id) || IngameLevelEditorManager.Instance.InEditor;
        }

        private static bool IsPlaced(SocialBuildingsTemplate template)
        {
            // Once a building of this template is placed, it drops out of the store list.
            return BuildingManager.Instance.HasSocialBuilding(template);
        }
    }
}
