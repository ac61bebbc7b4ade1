/*
 * Extends the production building popup for an animal farm. After the base setup it forwards start
 * and stop production events to the farm, and it shows which farming mode is unlocked by setting
 * the toggles, icons and label colours. It subscribes to upgrade unlocks so the display refreshes
 * when an upgrade is unlocked, and it unsubscribes when destroyed.
 */
using Alvario.MyPlanetEarth.Interactables.Buildings.ProductionBuildings;
using Alvario.MyPlanetEarth.Interface.Popups.ResourceAndProduction;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
  public class AnimalFarmPopupDeprecated : ProductionBuildingPopupDeprecated
  {
    #region Serialized data

    [Header("AnimalFarmPopup Attributes")]
    [SerializeField] private Color inactiveColor;

    [Header("AnimalFarmPopup References")]
    [SerializeField] private Toggle intensivToggle;
    [SerializeField] private Toggle extensivToggle;
    [SerializeField] private Image intensivIcon;
    [SerializeField] private Image extensivIcon;
    [SerializeField] private TextMeshProUGUI intensivText;
    [SerializeField] private TextMeshProUGUI extensivText;

    #endregion Serialized data

    #region Public methods

    protected override void Setup(params object[] arguments)
    {
      base.Setup(arguments);

      // The cast throws an InvalidCastException if the building is not an AnimalFarm.
      OnStartProduceItem += ((AnimalFarm)building).SetItem;
      OnStopProduceItem += ((AnimalFarm)building).PausedByUser;

      Building.UpgradeState.OnUnlockUpgrade += SetIntensivExtensiv;
      // This first call covers upgrades that were unlocked before the popup opened.
      SetIntensivExtensiv();
    }

    #endregion Public methods

    private void OnDestroy()
    {
      // Unsubscribing stops the upgrade state from calling into a destroyed popup.
      Building.UpgradeState.OnUnlockUpgrade -= SetIntensivExtensiv;
    }
    /// <summary>
    /// The default null lets this run directly as well as as the unlock handler.
    /// </summary>
    private void SetIntensivExtensiv(Configuration.Templates.UpgradesTemplate template = null)
    {
      // Extensive is checked first, so it wins if both modes are unlocked.
      if (Building.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.EXTENSIVE))
      {
        extensivToggle.isOn = true;
        // Only the opposite mode's widgets are null-checked, so the unlocked mode's widgets must
        // be assigned.
        if (intensivToggle != null)
        {
          intensivToggle.isOn = false;
          // Disabling the Toggle component keeps the user from switching it back on.
          intensivToggle.enabled = false;
        }

        extensivIcon.color = Color.white;
        if (intensivIcon != null)
        {
          intensivIcon.color = inactiveColor;
        }
        extensivText.faceColor = Color.white;
        if (intensivText != null)
        {
          intensivText.faceColor = inactiveColor;
        }
      }
      else if (Building.UpgradeState.IsFeatureUnlocked(UpgradeConfigToken.UpgradeTargetToken.INTENSIVE))
      {
        // If neither mode is unlocked, every widget keeps its current state.
        intensivToggle.isOn = true;
        if (extensivToggle != null)
        {
          extensivToggle.isOn = false;
          extensivToggle.enabled = false;
        }
        if (extensivIcon != null)
        {
          extensivIcon.color = inactiveColor;
        }

        intensivIcon.color = Color.white;
        if (extensivText != null)
        {
          extensivText.faceColor = inactiveColor;
        }
        intensivText.faceColor = Color.white;
      }
    }
  }
}
