/*
 * Keeps the list of unlocked technology templates, unique by Id, and decides from the required ids
 * each template lists whether a technology can be unlocked or deactivated. Unlocking and
 * deactivating both raise OnTechnologyUnlocked, so listeners read IsTechnologyUnlocked to tell
 * which change happened. Save writes the unlocked ids into the savegame, and Load rebuilds the
 * list by looking each id up again.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Savegame;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvario.MyPlanetEarth.Manager
{
    public class TechnologyUpgrades
    {
        private readonly List<TechnologiesTemplate> _unlockedTechnologies = new List<TechnologiesTemplate>();

        public event Action<TechnologiesTemplate> OnTechnologyUnlocked;

        public void UnlockTechnology(TechnologiesTemplate technologiesTemplate)
        {
            if (technologiesTemplate == null)
            {
                return;
            }

            // Duplicates are skipped before the event fires, so unlocking an id that is already
            // unlocked raises nothing.
            if (IsTechnologyUnlocked(technologiesTemplate.Id))
            {
                return;
            }

            _unlockedTechnologies.Add(technologiesTemplate);
            OnTechnologyUnlocked?.Invoke(technologiesTemplate);
        }

        public void DeactivateTechnology(TechnologiesTemplate template)
        {
            if (!IsTechnologyUnlocked(template.Id))
            {
                return;
            }

            // RemoveAll matches by Id, so the entry goes even when template is a different object
            // with the same Id.
            _unlockedTechnologies.RemoveAll(_ => _.Id == template.Id);
            OnTechnologyUnlocked?.Invoke(template);
        }

        public bool IsTechnologyUnlocked(int id)
        {
            return _unlockedTechnologies.Find(_ => _.Id == id) != null;
        }

        public int GetUnlockedTechnologyCount()
        {
            return _unlockedTechnologies.Count;
        }

        /// <summary>
        /// A null or an empty requirement list makes a technology unlockable. Otherwise every
        /// required id must already be unlocked: for example, requirements {3, 7} with only 3
        /// unlocked gives false.
        /// </summary>
        public bool IsTechnologyUnlockable(TechnologiesTemplate technologiesTemplate)
        {
            if (technologiesTemplate.RequiredTechnology == null)
            {
                return true;
            }

            foreach (int id in technologiesTemplate.RequiredTechnology)
            {
                if (!IsTechnologyUnlocked(id))
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Returns false when any unlocked technology lists this id as a requirement; it does not
        /// check whether this technology is itself unlocked.
        /// </summary>
        public bool IsTechnologyDeactivatable(TechnologiesTemplate template)
        {
            foreach (var tech in _unlockedTechnologies)
            {
                if (tech.RequiredTechnology != null && tech.RequiredTechnology.Contains(template.Id))
                {
                    return false;
                }
            }

            return true;
        }

        public void Clear()
        {
            _unlockedTechnologies.Clear();
        }

        public void Save(GameStatsSavedata save)
        {
            _unlockedTechnologies.ForEach(x => save.UnlockedTechnologies.Add(x.Id));
        }

        /// <summary>
        /// Ids with no config reach UnlockTechnology as null and are skipped, and each restored
        /// technology raises OnTechnologyUnlocked.
        /// </summary>
        public void Load(GameStatsSavedata save)
        {
            Clear();

            if (save.UnlockedTechnologies != null && save.UnlockedTechnologies.Count > 0)
            {
                foreach (int id in save.UnlockedTechnologies)
                {
                    UnlockTechnology(TechnologiesTemplate.GetConfig(id));
                }
            }
        }
    }
}
