/*
 * Lays out an upgrade tree from technology, global-upgrade, education-program or building-upgrade
 * templates. Each Setup overload wraps its templates in UpgradeViewData and then fills the
 * columns, where column i is given the data for upgrade step i + 1. It then rebuilds the layout
 * and starts an UpgradeViewConnections, which draws lines between the elements and redraws them on
 * unlock events. The building overload ties those redraws to that building's unlock event, and the
 * other overloads tie them to the GameManager unlock events. GetDisplayedUpgradeElements and
 * HighlightUpgrade search the elements that the columns currently hold.
 */
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Interface.GUI;
using UnityEngine;
using UnityEngine.UI;
using Alvario.MyPlanetEarth.Utility;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeView : MonoBehaviour
    {
        [SerializeField]
        private List<UpgradeColumn> _columns;

        [SerializeField]
        private UILineRenderer _connectionLineRenderer;

        private readonly List<UpgradeViewData> _data = new List<UpgradeViewData>();
        private UpgradeViewConnections _upgradeViewConnections;

        /// <summary>
        /// The method is static so the prefab can be loaded before any instance exists.
        /// </summary>
        public static AssetLoadOperation<GameObject> LoadResource()
        {
            return ResourceManager.Instance.LoadRessource<GameObject>("Interface/Popups/Helper/UpgradeView/UpgradeView.prefab");
        }

        public void Setup(List<TechnologiesTemplate> templates)
        {
            // The connections object is created before the empty check, so OnDestroy still has an
            // instance to call after an early return.
            _upgradeViewConnections = new UpgradeViewConnections(_connectionLineRenderer, this);

            if (templates == null || !templates.Any())
            {
                return;
            }

            // On null or empty input the method returns before this point, so earlier data and
            // columns stay as they were.
            _data.Clear();

            foreach (var template in templates)
            {
                _data.Add(new UpgradeViewData(template));
            }

            Setup();
            _upgradeViewConnections.Setup();
        }

        public void Setup(List<GlobalUpgradesTemplate> templates)
        {
            _upgradeViewConnections = new UpgradeViewConnections(_connectionLineRenderer, this);

            if (templates == null || !templates.Any())
            {
                return;
            }

            _data.Clear();

            foreach (var template in templates)
            {
                _data.Add(new UpgradeViewData(template));
            }

            Setup();
            _upgradeViewConnections.Setup();
        }

        public void Setup(List<EducationProgramTemplate> templates)
        {
            _upgradeViewConnections = new UpgradeViewConnections(_connectionLineRenderer, this);

            if (templates == null || !templates.Any())
            {
                return;
            }

            _data.Clear();

            foreach (var template in templates)
            {
                _data.Add(new UpgradeViewData(template));
            }

            Setup();
            _upgradeViewConnections.Setup();
        }

        public void Setup(Building building)
        {
            // A null building yields null templates and leads to the early return below.
            var templates = building == null ? null : UpgradesTemplate.GetBuildingUpgrades(building.Template);
            _upgradeViewConnections = new UpgradeViewConnections(_connectionLineRenderer, this);

            if (templates == null || !templates.Any() || building == null)
            {
                return;
            }

            _data.Clear();

            foreach (var template in templates)
            {
                _data.Add(new UpgradeViewData(building, template));
            }

            Setup();
            // The building overload subscribes only to that building's unlock event; the other
            // overloads use the global events.
            _upgradeViewConnections.Setup(building);
        }

        private void Setup()
        {
            SetupColumns();
            // The layout is rebuilt so element positions are current before the connection lines
            // read them.
            UIUtility.RebuildLayout(gameObject);
        }

        public void OnDestroy()
        {
            _upgradeViewConnections.OnDestroy();
        }

        /// <summary>
        /// A new list is returned on every call, ordered by column and then by position within each
        /// column.
        /// </summary>
        public List<UpgradeElement> GetDisplayedUpgradeElements()
        {
            List<UpgradeElement> upgradeElements = new List<UpgradeElement>();

            foreach (UpgradeColumn column in _columns)
            {
                upgradeElements.AddRange(column.UpgradeElements);
            }

            return upgradeElements;
        }
        
        public void HighlightUpgrade(AbstractTemplate template)
        {
            UpgradeElement upgradeElement = FindUpgradeElement(template);
            if (upgradeElement != null)
            {
                upgradeElement.Highlight();
            }
        }

        private UpgradeElement FindUpgradeElement(AbstractTemplate template)
        {
            foreach (UpgradeColumn column in _columns)
            {
                foreach (UpgradeElement upgradeElement in column.UpgradeElements)
                {
                    // The first match in column order wins; null is returned when no element has
                    // the Id.
                    if (upgradeElement.Data.Id == template.Id)
                    {
                        return upgradeElement;
                    }
                }
            }

            return null;
        }

        private void SetupColumns()
        {
            // Steps are requested from 1 upward. With three columns, steps 1, 2 and 3 are
            // requested and no other step is shown.
            for (int i = 0; i < _columns.Count; i++)
            {
                List<UpgradeViewData> columnData = UpgradeViewData.GetDataByUpgradeStep(_data, i + 1);
                _columns[i].Setup(columnData);
            }
        }
    }
}
