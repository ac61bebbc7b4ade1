/*
 * A page tab for one trade type. It hides itself when the trade manager's check reports no trades
 * of that type. Otherwise its page is shown with the trade type as the only argument.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
    using Configuration.Templates;
    using Manager;

    public class TradeTab : PageTab
    {
        [SerializeField] private TradeType _type;

        public override void Setup(PageTabGroup group, params object[] arguments)
        {
            if (TradingManager.Instance.Trades.Any(_type))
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
            // The group's arguments are replaced, so the page receives just the trade type.
            base.ShowPage(content, _type);
        }
    }
}
