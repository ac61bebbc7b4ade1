/*
 * Displays one upgrade: its name, an icon in popup mode, and a highlightable name built from the
 * template name. Setup stores the data, registers UpdateUI for the data's unlock notification and
 * refreshes the icon once. OnDestroy calls the data's OnDestroy. Highlight spawns a one-shot tap
 * glow over the icon's button.
 */
using Alvario.MyPlanetEarth.Manager;
using Alvario.MyPlanetEarth.Upgrades;
using UnityEngine;
using TMPro;

namespace Alvario.MyPlanetEarth.Interface.Popups.Helper.Upgrades
{
    public class UpgradeElement : MonoBehaviour
    {
        [SerializeField]
        private UpgradeIcon _icon;

        [SerializeField]
        private TextMeshProUGUI _nameText;

        [SerializeField]
        private UIHighlightable _highlightable;

        private UpgradeViewData _data;
        public UpgradeViewData Data => _data;

        public void Setup(UpgradeViewData data)
        {
            _data = data;
            _nameText.text = _data.DisplayName;
            // The icon is set up before the unlock callback is registered and before the first
            // UpdateUI call, because UpdateUI only refreshes the icon.
            _highlightable.Name = GetHighlightableName();
            _icon.Setup(_data, UpgradeIcon.InteractionType.SHOW_POPUP);
            _data.OnUpgradeUnlocked(UpdateUI);
            UpdateUI();
        }

        public void OnDestroy()
        {
            _data.OnDestroy();
        }

        public void UpdateUI()
        {
            _icon.UpdateUI();
        }

        public void Highlight()
        {
            HighlightingManager.Instance.SpawnHighlighterOneshot(HighlightingManager.Instance.GlowHighlightingPrefab, transform, HighlightAnimationTypes.Tap, _icon.Button);
        }

        private string GetHighlightableName()
        {
            // For example, a template named "Solar" produces "upgrade_Solar".
            return $"upgrade_{_data.Template.Name}";
        }
    }
}
