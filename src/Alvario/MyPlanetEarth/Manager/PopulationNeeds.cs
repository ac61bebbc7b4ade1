/*
 * Chooses the items houses may ask for and tracks how those requests end. CreateItemPool collects
 * the items unlocked by buyable resource and production buildings plus unlocked imports, keeping
 * those that have a consumable PopulationNeedsTemplate. GetRandomPopulationNeed then rolls against
 * each template's probability, which education upgrades, item quality, elapsed game time and
 * required buildings shape. Finished needs go to the solved or declined list, each raising
 * OnPopulationNeedsFinished, and only those two lists are saved and loaded. The static helpers
 * read the needs that houses currently hold.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alvario.MyPlanetEarth.Configuration.Templates;
using static Alvario.MyPlanetEarth.Interactables.House;
using Alvario.MyPlanetEarth.Savegame;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class PopulationNeeds
    {
        private readonly List<PopulationNeedsTemplate> _populationNeeds = new List<PopulationNeedsTemplate>();
        private readonly List<StorableTemplate> _itemPool = new List<StorableTemplate>();
        private List<PopulationNeed> _solvedPopulationNeeds = new List<PopulationNeed>();
        private List<PopulationNeed> _declinedPopulationNeeds = new List<PopulationNeed>();

        public event Action<PopulationNeed> OnPopulationNeedsFinished;
        public ReadOnlyCollection<StorableTemplate> ItemPool => _itemPool.AsReadOnly();
        public ReadOnlyCollection<PopulationNeed> SolvedPopulationNeeds => _solvedPopulationNeeds.AsReadOnly();
        public ReadOnlyCollection<PopulationNeed> DeclinedPopulationNeeds => _declinedPopulationNeeds.AsReadOnly();
        public int TotalPopulationNeeds => _solvedPopulationNeeds.Count + _declinedPopulationNeeds.Count;

        public void AddSolvedPopulationNeed(PopulationNeed populationNeed)
        {
            _solvedPopulationNeeds.Add(populationNeed);
            OnPopulationNeedsFinished?.Invoke(populationNeed);
        }

        public void AddDeclinedPopulationNeed(PopulationNeed populationNeed)
        {
            _declinedPopulationNeeds.Add(populationNeed);
            OnPopulationNeedsFinished?.Invoke(populationNeed);
        }

        /// <summary>
        /// Rebuilds both pools from scratch and must run before GetRandomPopulationNeed, which
        /// draws only from _populationNeeds. Items without a consumable template stay in ItemPool
        /// but can never be requested.
        /// </summary>
        public void CreateItemPool()
        {
            _populationNeeds.Clear();
            _itemPool.Clear();

            foreach (var building in RessourceBuildingTemplate.GetBuyableBuildings())
            {
                foreach (var unlockedResourceId in building.GetUnlockedResourceIds())
                {
                    _itemPool.Add(ResourceTemplate.GetConfig(unlockedResourceId));
                }
            }

            foreach (var building in ProductionBuildingsTemplate.GetBuyableBuildings())
            {
                foreach (var unlockedProductId in building.GetUnlockedProducedProductIds())
                {
                    _itemPool.Add(ProductsTemplate.GetConfig(unlockedProductId));
                }
            }

            _itemPool.AddRange(ResourceTemplate.GetUnlockedImportResources());

            foreach (var item in _itemPool)
            {
                var template = PopulationNeedsTemplate.GetConsumable(item.Id);
                if (template != null)
                {
                    _populationNeeds.Add(template);
                }
            }
        }
        
        /// <summary>
        /// Draws one template from the probability-filtered pool and returns null when no template
        /// comes back. Random.Range with ints excludes its upper bound, so the +1 makes ItemMax
        /// reachable: ItemMin 2 and ItemMax 4 give 2, 3 or 4 items.
        /// </summary>
        public PopulationNeed GetRandomPopulationNeed()
        {
            var template = GetItemPoolByProbability().GetRandomElement();

            if (template == null)
            {
                return null;
            }

            PopulationNeed populationNeed = new PopulationNeed
            {
                Template = template,
                ItemCount = UnityEngine.Random.Range(template.ItemMin, template.ItemMax + 1),
                itemTemplate = StorableTemplate.GetTemplateById(template.Id)
            };
            return populationNeed;
        }

        /// <summary>
        /// Clears the finished needs and the template pool but leaves ItemPool intact.
        /// CreateItemPool must therefore run again before new needs can be drawn.
        /// </summary>
        public void Reset()
        {
            _solvedPopulationNeeds.Clear();
            _declinedPopulationNeeds.Clear();
            _populationNeeds.Clear();
        }

        /// <summary>
        /// Collects the open need of every house that has one, optionally only needs for the given
        /// item's id. GetCurrentPopulationNeedsCount applies the same filter without building a
        /// list.
        /// </summary>
        public static List<PopulationNeed> GetCurrentPopulationNeeds(StorableTemplate item = null)
        {
            var currentPopulationNeeds = new List<PopulationNeed>();

            foreach (var house in BuildingManager.Instance.GetHouses())
            {
                if (house.CurrentNeed != null)
                {
                    if (item == null || house.CurrentNeed.itemTemplate.Id == item.Id)
                    {
                        currentPopulationNeeds.Add(house.CurrentNeed);
                    }
                }
            }
            return currentPopulationNeeds;
        }

        public static int GetCurrentPopulationNeedsCount(StorableTemplate item = null)
        {
            int count = 0;
            foreach (var house in BuildingManager.Instance.GetHouses())
            {
                if (house.CurrentNeed != null)
                {
                    if (item == null || house.CurrentNeed.itemTemplate.Id == item.Id)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// The base chance is 100 for quality below 4, and also for quality 4 or more once
        /// TotalGameTime exceeds 300; otherwise it is 75. The education reduction is then
        /// subtracted and the result clamped to 0–100. For example, quality 5 early in the game
        /// with a reduction of 30 gives 45.
        /// </summary>
        public int GetItemProbability(PopulationNeedsTemplate template)
        {
            var chactReduction = GameManager.Instance.EducationProgramUpgrades.GetPopulationNeedChanceUpgrade(template.ItemName);
            if (template.Quality < 4)
            {
                return GetUpgradedProbability(100, chactReduction);
            }

            if (CheckQualityTimer())
            {
                return GetUpgradedProbability(100, chactReduction);
            }

            return GetUpgradedProbability(75, chactReduction);
        }

        public ItemDemand GetItemDemand(StorableTemplate item)
        {
            return GetItemDemand(PopulationNeedsTemplate.GetConfig(item.Id));
        }

        /// <summary>
        /// The bands are: above 75 is VERY_HIGH, 51–75 is HIGH, 26–50 is MEDIUM, and 25 or less is
        /// LOW. The 45 above therefore reads as MEDIUM.
        /// </summary>
        public ItemDemand GetItemDemand(PopulationNeedsTemplate template)
        {
            int demand = GetItemProbability(template);

            if (demand > 75)
            {
                return ItemDemand.VERY_HIGH;
            }
            if (demand <= 75 && demand > 50)
            {
                return ItemDemand.HIGH;
            }
            if (demand <= 50 && demand > 25)
            {
                return ItemDemand.MEDIUM;
            }

            return ItemDemand.LOW;
        }

        /// <summary>
        /// Saves the player's PopulationNeeds progress.
        /// </summary>
        public void Save(GameStatsSavedata save)
        {
            // The save data receives these list references, not copies, so later additions appear
            // in it until Load replaces the lists.
            save.solvedPopulationNeedsList = _solvedPopulationNeeds;
            save.declinedPopulationNeedsList = _declinedPopulationNeeds;
        }

        public void Load(GameStatsSavedata save)
        {
            // Load copies the saved lists into new lists, so later changes here leave the save
            // data untouched.
            _solvedPopulationNeeds = new List<PopulationNeed>(save.solvedPopulationNeedsList);
            _declinedPopulationNeeds = new List<PopulationNeed>(save.declinedPopulationNeedsList);
        }

        /// <summary>
        /// One roll from 0 to 99 is shared by all templates. A template is kept when its influence
        /// check passes and its probability is at least that roll. With a roll of 60, templates at
        /// 45 drop out while those at 75 or 100 stay, and a probability of 0 survives only a roll
        /// of 0. The influence check is rolled for every template, whether it is kept or not.
        /// </summary>
        private List<PopulationNeedsTemplate> GetItemPoolByProbability()
        {
            var itemPool = new List<PopulationNeedsTemplate>();
            var probabilityIndex = CreateProbabilityIndex();

            int chanceIndex = UnityEngine.Random.Range(0, 100);
            foreach (var probability in probabilityIndex)
            {
                bool probabilityInfluenced = ApplyProbabilityInfluences(probability.Key);

                if (probabilityInfluenced && probability.Value >= chanceIndex)
                {
                    itemPool.Add(probability.Key);
                    continue;
                }
            }

            return itemPool;
        }

        /// <summary>
        /// No influence ids means no restriction. Otherwise the chance is the share of listed
        /// building ids present, truncated to an int. For example, 2 of 3 present gives 100/3 × 2 ≈
        /// 66.7, so 66, which passes when a new 0–99 roll is below 66. With none present the chance
        /// is 0 and the check never passes.
        /// </summary>
        private bool ApplyProbabilityInfluences(PopulationNeedsTemplate template)
        {
            if (DataUtility.IsNullOrEmpty(template.ProbabilityInfluences))
            {
                return true;
            }

            int maxInfluences = 0;
            foreach (int influence in template.ProbabilityInfluences)
            {
                if (BuildingManager.Instance.HasBuilding(influence))
                {
                    maxInfluences++;
                }
            }

            int influencesCount = template.ProbabilityInfluences.Length;
            int successChance = (int)(100f / influencesCount * maxInfluences);

            return UnityEngine.Random.Range(0, 100) < successChance;
        }

        private Dictionary<PopulationNeedsTemplate, int> CreateProbabilityIndex()
        {
            var itemProbability = new Dictionary<PopulationNeedsTemplate, int>();

            foreach (var populationNeedsTemplate in _populationNeeds)
            {
                itemProbability.Add(populationNeedsTemplate, GetItemProbability(populationNeedsTemplate));
            }

            return itemProbability;
        }

        private int GetUpgradedProbability(int baseChance, int chanceReduction)
        {
            return Mathf.Clamp(baseChance - chanceReduction, 0, 100);
        }

        private bool CheckQualityTimer()
        {
            // 300 is measured in TotalGameTime units, which ImpactLoopProcess advances by one per
            // accepted tick.
            return GameManager.Instance.TotalGameTime > 5 * 60;
        }
    }
}
