/*
 * Asks the player whether data transmission is allowed and stores the answer in PlayerPrefs under
 * an integer key, together with a flag for whether this popup should appear again.
 */
using TMPro;
using Alvario.MyPlanetEarth.Manager;

using UnityEngine;
using UnityEngine.UI;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class DataTransmissionPopup : BasePopup
	{
        [SerializeField] private TextMeshProUGUI headerText;
        [SerializeField] private TextMeshProUGUI infoText;
		[SerializeField] private Button		agreeButton;
		[SerializeField] private Button		declineButton;
		[SerializeField] private Toggle		allowPopup;

		private void Start()
		{
			// Listeners run in the order they were added, so the choice is stored before the popup
			// hides.
			agreeButton  .onClick.AddListener(() => SetDataTransmission(true));
			agreeButton  .onClick.AddListener(() => Hide());
			declineButton.onClick.AddListener(() => SetDataTransmission(false));
			declineButton.onClick.AddListener(() => Hide());
			allowPopup   .onValueChanged.AddListener(AllowPopup);
		}

        private void OnDisable()
        {
			agreeButton.onClick      .RemoveAllListeners();
			declineButton.onClick    .RemoveAllListeners();
			allowPopup.onValueChanged.RemoveAllListeners();
		}

		public override void Show(params object[] arguments)
		{
			base.Show(arguments);
        }

		public override void Hide() => base.Hide();

		private void SetDataTransmission(bool dataTransmission)
		{
			// Stored as 1 for agree and 0 for decline.
			PlayerPrefs.SetInt("AllowDataTransmission", dataTransmission ? 1 : 0);
		}
		/// <summary>
		/// A checked toggle stores 0 and an unchecked one stores 1, so the toggle's meaning is the
		/// inverse of the stored value.
		/// </summary>
		private void AllowPopup(bool prohibitPopup) => PlayerPrefs.SetInt("AllowDataTransmissionPopup", prohibitPopup ? 0 : 1);
	}
}
