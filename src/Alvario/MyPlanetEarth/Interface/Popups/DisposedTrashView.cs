/*
 * Writes two labels for trash popups: a building count and a per-second rate. Setup pairs the
 * TrashDepony count with the general trash rate, while SetupNuclearTrash pairs the AtomPowerPlant
 * count with the nuclear trash rate.
 */
using TMPro;
using Alvario.MyPlanetEarth.Interactables.Buildings.EnergyBuildings;
using Alvario.MyPlanetEarth.Interactables.Buildings.RecyclingBuildings;
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Interface.Popups
{
	public class DisposedTrashView : MonoBehaviour
	{
		[SerializeField]
		private TMP_Text _countText;

		[SerializeField]
		private TMP_Text _disposedTrashText;

		public void Setup()
		{
			_countText.text = BuildingManager.Instance.GetBuildings<TrashDepony>().Count.ToString();
			// A rate of 1.5 is shown as "1.50 L/s".
			_disposedTrashText.text = GameManager.Instance.GameValues.TrashIncreaseRate.GetValue().ToString("0.00") + " L/s";
		}

		public void SetupNuclearTrash()
		{
			_countText.text = BuildingManager.Instance.GetBuildings<AtomPowerPlant>().Count.ToString();
			_disposedTrashText.text = GameManager.Instance.GameValues.NuclearTrashIncreaseRate.GetValue().ToString("0.00") + " L/s";
		}
	}
}
