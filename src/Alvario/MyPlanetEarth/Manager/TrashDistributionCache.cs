/*
 * Holds working copies of DisposedTrash and FuelTrash for TrashCycle. Setup reads both from
 * GameValues and Apply writes both back. Changes made between the two reach GameValues only
 * through Apply.
 */
namespace Alvario.MyPlanetEarth.Manager
{
    public class TrashDistributionCache
    {
        public float disposedTrash;
        public float fuelTrash;

        public void Setup()
        {
            disposedTrash = GameManager.Instance.GameValues.DisposedTrash.Value;
            fuelTrash = GameManager.Instance.GameValues.FuelTrash.Value;
        }

        public void Apply()
        {
            GameManager.Instance.GameValues.DisposedTrash.Value = disposedTrash;
            GameManager.Instance.GameValues.FuelTrash.Value = fuelTrash;
        }
    }
}
