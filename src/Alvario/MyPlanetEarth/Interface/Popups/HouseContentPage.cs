/*
 * Shows a house's icon and the town's social satisfaction as a rounded percentage, hiding the
 * label when the maximum social value is near zero.
 */
using TMPro;
using Alvario.MyPlanetEarth.Interactables;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class HouseContentPage : PopupContentPage
	{
		[SerializeField]
		private Image _houseIcon;

		[SerializeField]
		private TMP_Text _satisfactionText;

		public override void Setup(params object[] arguments)
		{
			House argument = BasePopup.GetArgument<House>(arguments, 0);
			IconLoader.LoadBuildingIcon(argument.Template, _houseIcon);
			// The threshold keeps GetSatisfactionText from dividing by zero or by a tiny maximum.
			if (GameManager.Instance.MaxSocial > 0.0001f)
			{
				_satisfactionText.text = GetSatisfactionText();
			}
			else
			{
				_satisfactionText.gameObject.SetActive(false);
			}
		}

		private string GetSatisfactionText()
		{
			// A Social value of 30 against a MaxSocial of 40 is shown as "75%".
			return (GameManager.Instance.Social / GameManager.Instance.MaxSocial * 100f).ToString("0") + "%";
		}
	}
}
