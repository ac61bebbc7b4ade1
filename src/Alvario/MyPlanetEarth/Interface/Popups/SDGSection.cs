/*
 * Shows up to three SDG icons for a building, taken from the SDG ids in its template.
 */
using Alvario.MyPlanetEarth.Configuration.Templates;
using Alvario.MyPlanetEarth.Interactables;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    public class SDGSection : MonoBehaviour
    {
        [SerializeField] private Image SDG1;
        [SerializeField] private Image SDG2;
        [SerializeField] private Image SDG3;
        public void Setup(Building building)
        {
            var template = building.Template;
            SetupSDG(template.SDG1, SDG1);
            SetupSDG(template.SDG2, SDG2);
            SetupSDG(template.SDG3, SDG3);
        }

        private void SetupSDG(int id, Image icon)
        {
            SDGTemplate template = SDGTemplate.GetConfig(id);
            // An id with no matching SDG config leaves its icon untouched.
            if(template == null) return;
            // The icon loads asynchronously; the image is activated and given its sprite only when
            // loading finishes.
            IconLoader.LoadSDG(template.Name).OnDone += (x) => {
                icon.gameObject.SetActive(true);
                icon.sprite = x.Asset;
            };
        }
    }
}
