/*
 * Drives an in-game scenario editor popup with eight category pages: start settings, start items,
 * and locked products, buildings, upgrades, technologies, global upgrades and education programs.
 * Show takes the manager's scenario data and wires each toggle to CategoryChanged. Each switch
 * hides every page, writes back the page being left through ApplyChanges, then rebuilds the chosen
 * page after its prefab loads. Every Show method has an Apply partner that rebuilds the scenario's
 * list from the checked rows. The apply button commits the open page and hands the edited data
 * back to the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldaVex;
using Alvario.MyPlanetEarth.Configuration;
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interface.Popups.Helper;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.IngameLevelEditorPopup;
using Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades;
using Alvario.MyPlanetEarth.Interface.ToolTips;
using Alvario.MyPlanetEarth.IngameLevelEditor;
using Alvario.MyPlanetEarth.Utility;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
  public class IngameLevelEditorPopup : BasePopup
  {
    public override void Show(params object[] arguments)
    {
      base.Show(arguments);
      // Holds whatever reference the manager returns, so the Apply methods edit that object's
      // lists directly from the first category switch, before the apply button is pressed.
      _modifiedScenarioData = IngameLevelEditorManager.Instance.ScenarioData;
      for (int i = 0; i < toggleGroup.transform.childCount; i++)
      {
        // The for-loop variable is shared across iterations, so each listener captures its own
        // copy; capturing i directly would pass childCount to every handler.
        int index = i;
        Toggle component = toggleGroup.transform.GetChild(i).GetComponent<Toggle>();
        // Show can run more than once, so old listeners are removed first; otherwise each toggle
        // would call CategoryChanged once per earlier Show.
        component.onValueChanged.RemoveAllListeners();
        component.onValueChanged.AddListener(delegate (bool value)
        {
          CategoryChanged(value, index);
        });
        // All toggles are cleared before toggle 0 is turned on, so the first page opens through
        // CategoryChanged like any later switch.
        component.isOn = false;
      }
      UIUtility.SetToggleOn(toggleGroup, 0, true);
      applyButton.onClick.RemoveAllListeners();
      applyButton.onClick.AddListener(ApplyToScenario);
    }

    /// <summary>
    /// Public lookup of the rows built for one upgrade kind; returns null when that kind has never
    /// been registered, and an empty list once it has been cleared.
    /// </summary>
    public List<UpgradeCheckbox> GetUpgradeCheckboxes(UpgradeType type)
    {
      if (!_upgradeCheckboxes.ContainsKey(type))
      {
        return null;
      }
      return _upgradeCheckboxes[type];
    }

    /// <summary>
    /// Creates the list for a kind on first use and appends after that; a row added twice appears
    /// twice.
    /// </summary>
    private void RegisterUpgradeCheckbox(UpgradeType type, UpgradeCheckbox upgradeCheckbox)
    {
      if (!_upgradeCheckboxes.ContainsKey(type))
      {
        _upgradeCheckboxes[type] = new List<UpgradeCheckbox>();
      }
      _upgradeCheckboxes[type].Add(upgradeCheckbox);
    }

    /// <summary>
    /// Runs only after every row of the kind is registered, so each row's dependency check can see
    /// its siblings. The popup passes itself to each checkbox's Setup, and GetUpgradeCheckboxes is
    /// public.
    /// </summary>
    private void CheckUpgradeDependencies(UpgradeType type)
    {
      foreach (UpgradeCheckbox upgradeCheckbox in GetUpgradeCheckboxes(type))
      {
        upgradeCheckbox.CheckDependencies(upgradeCheckbox.Value);
      }
    }

    /// <summary>
    /// Empties the existing list instead of removing the key, so the list object for each kind is
    /// reused across visits.
    /// </summary>
    private void ClearUpgradeCheckboxes(UpgradeType type)
    {
      if (!_upgradeCheckboxes.ContainsKey(type))
      {
        return;
      }
      if (_upgradeCheckboxes[type] != null)
      {
        _upgradeCheckboxes[type].Clear();
      }
    }

    /// <summary>
    /// Writes back the page named by _currentCategory. The indexes must match the cases in
    /// CategoryChanged and the child order of the toggle group. The starting value of -1 falls to
    /// default, so the first switch writes nothing.
    /// </summary>
    private void ApplyChanges()
    {
      switch (_currentCategory)
      {
        case 0:
          ApplySettings();
          return;
        case 1:
          ApplyItems();
          return;
        case 2:
          ApplyLockedProducts();
          return;
        case 3:
          ApplyLockedBuildings();
          return;
        case 4:
          ApplyLockedUpgrades();
          return;
        case 5:
          ApplyLockedTechnologies();
          return;
        case 6:
          ApplyLockedGlobalUpgrades();
          return;
        case 7:
          ApplyLockedEducationPrograms();
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Applies the open page first, because earlier pages were already applied when the user left
    /// them.
    /// </summary>
    private void ApplyToScenario()
    {
      ApplyChanges();
      IngameLevelEditorManager.Instance.ScenarioData = _modifiedScenarioData;
    }

    private void CategoryChanged(bool value, int index)
    {
      // A toggle group also raises false on the toggle being turned off; only the newly selected
      // one rebuilds pages.
      if (!value)
      {
        return;
      }
      startConfigValuesPage.SetActive(false);
      startItemsPage.SetActive(false);
      lockedBuildingsPage.SetActive(false);
      lockedUpgradesPage.SetActive(false);
      lockedTechnologiesPage.SetActive(false);
      lockedGlobalUpgradesPage.SetActive(false);
      lockedEducationProgramsPage.SetActive(false);
      lockedProductsPage.SetActive(false);
      // Must run before _currentCategory is updated, so the rows of the page being left are saved.
      // Example: going from page 3 to page 4 saves the locked buildings, then builds the upgrade
      // rows.
      ApplyChanges();
      switch (index)
      {
        case 0:
          ShowStartValuesMenu();
          break;
        case 1:
          ShowStartItemsMenu();
          break;
        case 2:
          ShowLockedProducts();
          break;
        case 3:
          ShowLockedBuildingsMenu();
          break;
        case 4:
          ShowLockedUpgrades();
          break;
        case 5:
          ShowLockedTechnologies();
          break;
        case 6:
          ShowLockedGlobalUpgrades();
          break;
        case 7:
          ShowLockedEducationPrograms();
          break;
        default:
          break;
      }
      // Set right after the Show call returns, even though most pages are filled later by a load
      // callback.
      _currentCategory = index;
    }

    /// <summary>
    /// Reloads the reused _scenarioConfigData from the scenario on every visit, so values left
    /// unapplied on an earlier visit are dropped.
    /// </summary>
    private void ShowStartValuesMenu()
    {
      startConfigValuesPage.SetActive(true);
      _scenarioConfigData.FromTemplate(_modifiedScenarioData);
      foreach (ConfigValueDisplayEntry configValueDisplayEntry in configValueDisplayEntries)
      {
        configValueDisplayEntry.displayer.Setup(configValueDisplayEntry.type, _scenarioConfigData);
      }
    }

    /// <summary>
    /// Errors from ToTemplate are only logged by message. The popup stays open, and the scenario
    /// keeps whatever ToTemplate had written before the error.
    /// </summary>
    private void ApplySettings()
    {
      try
      {
        _scenarioConfigData.ToTemplate(_modifiedScenarioData);
      }
      catch (Exception ex)
      {
        Debug.LogError(ex.Message);
      }
    }

    /// <summary>
    /// Page content is built in the load callback, so the page stays hidden until the prefab
    /// arrives. Starting counts come from the live global storage, not from the scenario data.
    /// </summary>
    private void ShowStartItemsMenu()
    {
      StartItemCountDisplayer.LoadResource().OnDone += delegate (AssetLoadOperation<GameObject> x)
      {
        startItemsPage.SetActive(true);
        // The tracked list and the child objects are both cleared, so rows from an earlier visit
        // are not applied again.
        startItemCountDisplayers.Clear();
        UIUtility.ClearContent(itemsDisplayerParent);
        foreach (StorableTemplate storableTemplate in StorableTemplate.GetTemplates())
        {
          StartItemCountDisplayer component = Object.Instantiate(x.Asset, itemsDisplayerParent).GetComponent<StartItemCountDisplayer>();
          component.Setup(storableTemplate, GlobalStorage.Instance.GetItemCountInStorage(storableTemplate));
          component.GetComponentInChildren<HoverToolTipTrigger>().TranslationKey = storableTemplate.Name;
          startItemCountDisplayers.Add(component);
        }
      };
    }

    /// <summary>
    /// Writes to the global storage rather than to the scenario data, and does so whenever the user
    /// leaves this page. Storage is emptied first, then only counts above zero are added back.
    /// Example: rows of 5, 0 and 2 leave two stacks in storage.
    /// </summary>
    private void ApplyItems()
    {
      GlobalStorage.Instance.RemoveAllItems();
      try
      {
        foreach (StartItemCountDisplayer startItemCountDisplayer in startItemCountDisplayers)
        {
          if (startItemCountDisplayer.Value > 0)
          {
            GlobalStorage.Instance.AddToStorage(startItemCountDisplayer.StorableTemplate, startItemCountDisplayer.Value);
          }
        }
      }
      catch (Exception ex)
      {
        Debug.LogError(ex.Message);
      }
    }

    /// <summary>
    /// Gathers buildings from six template families and keeps only those shown in the store. A row
    /// starts locked when its Id is already in the scenario's locked list.
    /// </summary>
    private void ShowLockedBuildingsMenu()
    {
      LockedBuildingDisplayer.LoadResource().OnDone += delegate (AssetLoadOperation<GameObject> prefab)
      {
        lockedBuildingsPage.SetActive(true);
        lockedBuildingDisplayers.Clear();
        UIUtility.ClearContent(lockedBuildingsDisplayerParent);
        List<BuildingsTemplate> list = new List<BuildingsTemplate>();
        list.AddRange(EnergyBuildingsTemplate.GetConfigs());
        list.AddRange(ProductionBuildingsTemplate.GetConfigs());
        list.AddRange(RessourceBuildingTemplate.GetConfigs());
        list.AddRange(RecyclingBuildingsTemplate.GetConfigs());
        list.AddRange(SocialBuildingsTemplate.GetConfigs());
        list.AddRange(HousesTemplate.GetConfigs());
        // OrderBy on a bool puts false before true, so buildings that are not enabled come first.
        // The sort is stable, so within each group the family order set by the AddRange calls is
        // kept.
        foreach (BuildingsTemplate buildingsTemplate in (from x in list
                                                         where x.ShowInStore
                                                         select x).OrderBy((BuildingsTemplate x) => EnabledFeatures.IsBuildingEnabled(x)).ToList<BuildingsTemplate>())
        {
          LockedBuildingDisplayer component = Object.Instantiate(prefab.Asset, lockedBuildingsDisplayerParent).GetComponent<LockedBuildingDisplayer>();
          component.Setup(buildingsTemplate, _modifiedScenarioData.LockedBuildings.Contains(buildingsTemplate.Id));
          lockedBuildingDisplayers.Add(component);
        }
      };
    }

    /// <summary>
    /// Rebuilds the list from scratch, so unchecking a row removes its Id and each checked row adds
    /// its Id once.
    /// </summary>
    private void ApplyLockedBuildings()
    {
      _modifiedScenarioData.LockedBuildings.Clear();
      foreach (LockedBuildingDisplayer lockedBuildingDisplayer in lockedBuildingDisplayers)
      {
        if (lockedBuildingDisplayer.Value)
        {
          _modifiedScenarioData.LockedBuildings.Add(lockedBuildingDisplayer.BuildingsTemplate.Id);
        }
      }
    }

    /// <summary>
    /// Building upgrades are ordered with disabled ones first, like buildings, and registered under
    /// BUILDING_UPGRADE for the dependency pass.
    /// </summary>
    private void ShowLockedUpgrades()
    {
      UpgradeCheckbox.LoadResource().OnDone += delegate (AssetLoadOperation<GameObject> prefab)
      {
        lockedUpgradesPage.SetActive(true);
        ClearUpgradeCheckboxes(UpgradeType.BUILDING_UPGRADE);
        UIUtility.ClearContent(lockedUpgradesDisplayerParent);
        foreach (UpgradesTemplate data in UpgradesTemplate.GetConfigs().OrderBy((UpgradesTemplate x) => EnabledFeatures.IsUpgradeEnabled(x)).ToList<UpgradesTemplate>())
        {
          UpgradeCheckbox component = Object.Instantiate(prefab.Asset, lockedUpgradesDisplayerParent).GetComponent<UpgradeCheckbox>();
          component.Setup(this, data, _modifiedScenarioData.LockedUpgrades.Contains(data.Id));
          RegisterUpgradeCheckbox(UpgradeType.BUILDING_UPGRADE, component);
        }
        CheckUpgradeDependencies(UpgradeType.BUILDING_UPGRADE);
      };
    }

    /// <summary>
    /// Reads the rows registered under BUILDING_UPGRADE, so only rows built by ShowLockedUpgrades
    /// are saved.
    /// </summary>
    private void ApplyLockedUpgrades()
    {
      _modifiedScenarioData.LockedUpgrades.Clear();
      foreach (UpgradeCheckbox upgradeCheckbox in GetUpgradeCheckboxes(UpgradeType.BUILDING_UPGRADE))
      {
        if (upgradeCheckbox.Value)
        {
          _modifiedScenarioData.LockedUpgrades.Add(upgradeCheckbox.Data.Id);
        }
      }
    }

    /// <summary>
    /// Same pattern as the upgrade page, in template order with no sorting, filed under TECHNOLOGY
    /// so its rows stay apart from the other upgrade kinds.
    /// </summary>
    private void ShowLockedTechnologies()
    {
      UpgradeCheckbox.LoadResource().OnDone += delegate (AssetLoadOperation<GameObject> prefab)
      {
        lockedTechnologiesPage.SetActive(true);
        ClearUpgradeCheckboxes(UpgradeType.TECHNOLOGY);
        UIUtility.ClearContent(lockedTechnologiesDisplayerParent);
        foreach (TechnologiesTemplate technologiesTemplate in TechnologiesTemplate.GetConfigs())
        {
          UpgradeCheckbox component = Object.Instantiate(prefab.Asset, lockedTechnologiesDisplayerParent).GetComponent<UpgradeCheckbox>();
          component.Setup(this, technologiesTemplate, _modifiedScenarioData.LockedTechnologies.Contains(technologiesTemplate.Id));
          RegisterUpgradeCheckbox(UpgradeType.TECHNOLOGY, component);
        }
        CheckUpgradeDependencies(UpgradeType.TECHNOLOGY);
      };
    }

    /// <summary>
    /// Replaces the scenario's locked technologies with the Ids of the checked TECHNOLOGY rows.
    /// </summary>
    private void ApplyLockedTechnologies()
    {
      _modifiedScenarioData.LockedTechnologies.Clear();
      foreach (UpgradeCheckbox upgradeCheckbox in GetUpgradeCheckboxes(UpgradeType.TECHNOLOGY))
      {
        if (upgradeCheckbox.Value)
        {
          _modifiedScenarioData.LockedTechnologies.Add(upgradeCheckbox.Data.Id);
        }
      }
    }

    /// <summary>
    /// Global upgrades are listed in template order and registered under GLOBAL_UPGRADE before
    /// their dependencies are checked.
    /// </summary>
    private void ShowLockedGlobalUpgrades()
    {
      UpgradeCheckbox.LoadResource().OnDone += delegate (AssetLoadOperation<GameObject> prefab)
      {
        lockedGlobalUpgradesPage.SetActive(true);
        ClearUpgradeCheckboxes(UpgradeType.GLOBAL_UPGRADE);
        UIUtility.ClearContent(lockedGlobalUpgradesDisplayerParent);
        foreach (GlobalUpgradesTemplate globalUpgradesTemplate in GlobalUpgradesTemplate.GetConfigs())
        {
          UpgradeCheckbox component = Object.Instantiate(prefab.Asset, lockedGlobalUpgradesDisplayerParent).GetComponent<UpgradeCheckbox>();
          component.Setup(this, globalUpgradesTemplate, _modifiedScenarioData.LockedGlobalUpgrades.Contains(globalUpgradesTemplate.Id));
          RegisterUpgradeCheckbox(UpgradeType.GLOBAL_UPGRADE, component);
        }
        CheckUpgradeDependencies(UpgradeType.GLOBAL_UPGRADE);
      };
    }

    /// <summary>
    /// Replaces the scenario's locked global upgrades with the Ids of the checked GLOBAL_UPGRADE
    /// rows.
    /// </summary>
    private void ApplyLockedGlobalUpgrades()
    {
      _modifiedScenarioData.LockedGlobalUpgrades.Clear();
      foreach (UpgradeCheckbox upgradeCheckbox in GetUpgradeCheckboxes(UpgradeType.GLOBAL_UPGRADE))
      {
        if (upgradeCheckbox.Value)
        {
          _modifiedScenarioData.LockedGlobalUpgrades.Add(upgradeCheckbox.Data.Id);
        }
      }
    }

    /// <summary>
    /// Education programs reuse the upgrade checkbox prefab and the shared dependency check under
    /// EDUCATION_PROGRAM.
    /// </summary>
    private void ShowLockedEducationPrograms()
    {
      UpgradeCheckbox.LoadResource().OnDone += delegate (AssetLoadOperation<GameObject> prefab)
      {
        lockedEducationProgramsPage.SetActive(true);
        ClearUpgradeCheckboxes(UpgradeType.EDUCATION_PROGRAM);
        UIUtility.ClearContent(lockedEducationProgramsDisplayerParent);
        foreach (EducationProgramTemplate educationProgramTemplate in EducationProgramTemplate.GetConfigs())
        {
          UpgradeCheckbox component = Object.Instantiate(prefab.Asset, lockedEducationProgramsDisplayerParent).GetComponent<UpgradeCheckbox>();
          component.Setup(this, educationProgramTemplate, _modifiedScenarioData.LockedEducationPrograms.Contains(educationProgramTemplate.Id));
          RegisterUpgradeCheckbox(UpgradeType.EDUCATION_PROGRAM, component);
        }
        CheckUpgradeDependencies(UpgradeType.EDUCATION_PROGRAM);
      };
    }

    /// <summary>
    /// Replaces the scenario's locked education programs with the Ids of the checked
    /// EDUCATION_PROGRAM rows.
    /// </summary>
    private void ApplyLockedEducationPrograms()
    {
      _modifiedScenarioData.LockedEducationPrograms.Clear();
      foreach (UpgradeCheckbox upgradeCheckbox in GetUpgradeCheckboxes(UpgradeType.EDUCATION_PROGRAM))
      {
        if (upgradeCheckbox.Value)
        {
          _modifiedScenarioData.LockedEducationPrograms.Add(upgradeCheckbox.Data.Id);
        }
      }
    }

    /// <summary>
    /// Builds one checkbox per storable template. It is checked when the template's Id is already
    /// in the scenario's locked items.
    /// </summary>
    private void ShowLockedProducts()
    {
      ProductCheckbox.LoadResource().OnDone += delegate (AssetLoadOperation<GameObject> prefab)
      {
        lockedProductsPage.SetActive(true);
        lockedProducts.Clear();
        UIUtility.ClearContent(lockedProductsLayout);
        foreach (StorableTemplate data in StorableTemplate.GetTemplates())
        {
          ProductCheckbox component = Object.Instantiate(prefab.Asset, lockedProductsLayout).GetComponent<ProductCheckbox>();
          component.Setup(data, _modifiedScenarioData.LockedItems.Contains(data.Id));
          lockedProducts.Add(component);
        }
      };
    }

    /// <summary>
    /// Locked products are stored in the scenario as LockedItems, keyed by each checkbox's template
    /// Id.
    /// </summary>
    private void ApplyLockedProducts()
    {
      _modifiedScenarioData.LockedItems.Clear();
      foreach (ProductCheckbox productCheckbox in lockedProducts)
      {
        if (productCheckbox.Value)
        {
          _modifiedScenarioData.LockedItems.Add(productCheckbox.Template.Id);
        }
      }
    }

    /// <summary>
    /// Each toggle child's position is the category index used by CategoryChanged and ApplyChanges,
    /// so reordering the children in the scene changes which page each toggle opens.
    /// </summary>
    [Header("References")]
    [SerializeField]
    private ToggleGroup toggleGroup;

    [SerializeField]
    private Button applyButton;

    [Header("StartConfigValues References")]
    [SerializeField]
    private GameObject startConfigValuesPage;

    [SerializeField]
    private Transform configValueDisplayerParent;

    [Header("StartItems References")]
    [SerializeField]
    private GameObject startItemsPage;

    [SerializeField]
    private Transform itemsDisplayerParent;

    [Header("LockedProducts References")]
    [SerializeField]
    private GameObject lockedProductsPage;

    [SerializeField]
    private Transform lockedProductsLayout;

    [Header("LockedBuildings References")]
    [SerializeField]
    private GameObject lockedBuildingsPage;

    [SerializeField]
    private Transform lockedBuildingsDisplayerParent;

    [Header("LockedUpgrades References")]
    [SerializeField]
    private GameObject lockedUpgradesPage;

    [SerializeField]
    private Transform lockedUpgradesDisplayerParent;

    [Header("LockedTechnologies References")]
    [SerializeField]
    private GameObject lockedTechnologiesPage;

    [SerializeField]
    private Transform lockedTechnologiesDisplayerParent;

    [Header("LockedGlobalUpgrades References")]
    [SerializeField]
    private GameObject lockedGlobalUpgradesPage;

    [SerializeField]
    private Transform lockedGlobalUpgradesDisplayerParent;

    [Header("LockedEducationPrograms References")]
    [SerializeField]
    private GameObject lockedEducationProgramsPage;

    [SerializeField]
    private Transform lockedEducationProgramsDisplayerParent;

    /// <summary>
    /// Inspector-set pairs of a config value type and the field that edits it. ShowStartValuesMenu
    /// binds each pair to the shared _scenarioConfigData.
    /// </summary>
    [SerializeField]
    private List<ConfigValueDisplayEntry> configValueDisplayEntries;

    /// <summary>
    /// Edited in place by the Apply methods and handed back to the manager by ApplyToScenario.
    /// </summary>
    private ScenariosTemplate _modifiedScenarioData;

    /// <summary>
    /// A single instance reused on every visit to the settings page and refilled from the scenario
    /// each time.
    /// </summary>
    private readonly ScenarioConfigData _scenarioConfigData = new ScenarioConfigData();

    private readonly List<StartItemCountDisplayer> startItemCountDisplayers = new List<StartItemCountDisplayer>();

    private readonly List<LockedBuildingDisplayer> lockedBuildingDisplayers = new List<LockedBuildingDisplayer>();

    private readonly List<ProductCheckbox> lockedProducts = new List<ProductCheckbox>();

    /// <summary>
    /// Rows for the four upgrade-like pages, one list per kind, so each Apply method reads only its
    /// own kind.
    /// </summary>
    private readonly Dictionary<UpgradeType, List<UpgradeCheckbox>> _upgradeCheckboxes = new Dictionary<UpgradeType, List<UpgradeCheckbox>>();

    /// <summary>
    /// The page whose rows ApplyChanges will save; -1 until the first category is selected.
    /// </summary>
    private int _currentCategory = -1;

    /// <summary>
    /// Serializable so the pairs can be set up in the Unity inspector.
    /// </summary>
    [Serializable]
    public struct ConfigValueDisplayEntry
    {
      [SerializeField] public ScenarioConfigDataType type;
      [SerializeField] public ConfigValueDisplayer displayer;
    }
  }
}
