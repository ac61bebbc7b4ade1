/*
 * Keeps the list of unlocked education programs and answers queries about it. Unlocking,
 * deactivating and loading all go through the same list, and unlocking skips duplicates by id, so
 * each id appears at most once. Prerequisites are checked against this list: a program is
 * unlockable only when the programs it requires are unlocked, and deactivatable only when no
 * unlocked program requires it. The upgrade getters scan the same list for programs with a
 * matching target and combine their values. Save writes the ids, and Load clears the list and
 * unlocks each saved id again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Upgrades;

namespace Alvario.MyPlanetEarth.Manager
{
    public class EducationProgramUpgrades
    {
        private readonly List<EducationProgramTemplate> _unlockedEducationPrograms = new ();

        public event Action<EducationProgramTemplate> OnEducationProgramUnlocked;

        /// <summary>
        /// A null template, for example from an unknown id during Load, is ignored. An id that is
        /// already unlocked is also ignored, so the event fires only for new entries.
        /// </summary>
        public void UnlockEducationProgram(EducationProgramTemplate educationProgramTemplate)
        {
            if (educationProgramTemplate == null)
            {
                return;
            }

            if (IsEducationProgramUnlocked(educationProgramTemplate.Id))
            {
                return;
            }

            _unlockedEducationPrograms.Add(educationProgramTemplate);

            OnEducationProgramUnlocked?.Invoke(educationProgramTemplate);
        }
        
        public void DeactivateEducationProgram(EducationProgramTemplate template)
        {
            if (!IsEducationProgramUnlocked(template.Id))
            {
                return;
            }

            // RemoveAll by id drops every entry with that id, not just the one reference passed
            // in.
            _unlockedEducationPrograms.RemoveAll(x => x.Id == template.Id);

            OnEducationProgramUnlocked?.Invoke(template);
        }

        public bool IsEducationProgramUnlocked(int id)
        {
            var result = _unlockedEducationPrograms.Find(x => x.Id == id);

            return result != null;
        }

        public int GetUnlockedEducationProgramCount()
        {
            return _unlockedEducationPrograms.Count;
        }

        /// <summary>
        /// RequiredTechnology holds ids of other education programs. A null list means no
        /// prerequisites.
        /// </summary>
        public bool IsEducationProgramUnlockable(EducationProgramTemplate educationProgramTemplate)
        {
            if (educationProgramTemplate.RequiredTechnology == null)
            {
                return true;
            }

            foreach (var requiredTechnology in educationProgramTemplate.RequiredTechnology)
            {
                if (!IsEducationProgramUnlocked(requiredTechnology))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false while any unlocked program lists this template's id as a requirement. This
        /// keeps prerequisites unlocked as long as something depends on them.
        /// </summary>
        public bool IsEducationProgramDeactivatable(EducationProgramTemplate educationProgramTemplate)
        {
            foreach (var educationProgram in _unlockedEducationPrograms)
            {
                if (educationProgram.RequiredTechnology != null && educationProgram.RequiredTechnology.Contains(educationProgramTemplate.Id))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Matching programs do not add up; the highest one wins. For example, values 0.25 and 0.4
        /// give max(25, 40) = 40 percent. The result is 0 when nothing matches.
        /// </summary>
        public int GetPopulationNeedChanceUpgrade(string itemName)
        {
            var percent = 0;

            foreach (var unlockedEducationProgram in _unlockedEducationPrograms)
            {
                if (unlockedEducationProgram.Target == UpgradeConfigToken.EducationProgramTargetToken.POPULATION_NEED_MODIFIER && unlockedEducationProgram.Field != null && unlockedEducationProgram.Field.Any() && unlockedEducationProgram.Field.Contains(itemName))
                {
                    percent = Mathf.Max(percent, Mathf.RoundToInt(unlockedEducationProgram.Value * 100));
                }
            }

            return percent;
        }

        /// <summary>
        /// Returns -1 when no reforestation program is unlocked. Otherwise it returns the smallest
        /// value, truncated to an int: 30.7 and 20 give 20.
        /// </summary>
        public int GetReforestationTime()
        {
            var time = -1;

            foreach (var unlockedEducationProgram in _unlockedEducationPrograms)
            {
                if (unlockedEducationProgram.Target == UpgradeConfigToken.EducationProgramTargetToken.REFORESTATION)
                {
                    time = time < 0 ? (int) unlockedEducationProgram.Value : Mathf.Min(time, (int) unlockedEducationProgram.Value);
                }
            }

            return time;
        }

        public void Clear()
        {
            _unlockedEducationPrograms.Clear();
        }
        
        public void Save(GameStatsSavedata save)
        {
            // Appends ids to the list the caller provides without clearing it first.
            _unlockedEducationPrograms.ForEach(x => save.UnlockedEducationPrograms.Add(x.Id));
        }

        public void Load(GameStatsSavedata save)
        {
            // Clearing first and re-adding through UnlockEducationProgram skips null configs and
            // duplicate ids. It also raises the unlock event once for each restored program.
            Clear();

            if (save.UnlockedEducationPrograms != null && save.UnlockedEducationPrograms.Count > 0)
            {
                foreach (var id in save.UnlockedEducationPrograms)
                {
                    UnlockEducationProgram(EducationProgramTemplate.GetConfig(id));
                }
            }
        }
    }
}
