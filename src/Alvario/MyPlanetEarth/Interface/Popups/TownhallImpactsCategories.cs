/*
 * Holds the impact category tabs, sets each one up, and reports whether a given category is
 * active.
 */
using Alvario.MyPlanetEarth.Manager;
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class TownhallImpactsCategories : MonoBehaviour
    {
        [SerializeField] private List<TownhallImpactsCategoryTab> _tabs; 
        
        public void Setup()
        {
            _tabs.ForEach(x => x.Setup());
        }

        /// <summary>
        /// The first tab whose type matches decides the answer, and a type with no tab counts as
        /// inactive.
        /// </summary>
        public bool IsCategoryActive(TownhallImpactsCategoryType type)
        {
            foreach (TownhallImpactsCategoryTab tab in _tabs)
            {
                if (tab.CategoryType == type)
                {
                    return tab.Active;
                }
            }

            return false;
        }
    }
}
