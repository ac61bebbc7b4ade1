/*
 * A page tab for one technology category number. It hides itself when no technology configs exist
 * for that category. Otherwise its page is shown with the category as the only argument.
 */
using System.Linq;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Configuration.Templates;
    using Utility;

    public class UniversityPageTab : PageTab
    {
        [SerializeField] private int _category;
        public int Category => _category;

        public override void Setup(PageTabGroup group, params object[] arguments)
        {
            if (TechnologiesTemplate.GetConfigsByCategory(_category).Any())
            {
                base.Setup(group);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public override void ShowPage(Transform content, params object[] arguments)
        {
            // The group's arguments are replaced, so the page receives only the category number
            // and can list that category's technologies.
            base.ShowPage(content, _category);
        }
    }
}
