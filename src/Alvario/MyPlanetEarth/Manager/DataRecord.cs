/*
 * Pairs a game-time timestamp with the economy, ecology and social Impact measured at that moment.
 */
namespace Alvario.MyPlanetEarth.Manager
{
    public class DataRecord
    {
        public int TimeStamp { get; private set; }
        public Impact Impact { get; private set; }

        public DataRecord(int timeStamp, Impact impact)
        {
            this.TimeStamp = timeStamp;
            this.Impact = impact;
        }

        /// <summary>
        /// Picks the Impact component that matches the BNE type; any other enum value gives 0.
        /// </summary>
        public float GetValue(BNEType type) => type switch
        {
            BNEType.ECONOMY => Impact.economy,
            BNEType.ECOLOGY => Impact.ecology,
            BNEType.SOCIAL => Impact.social,
            _ => 0
        };
    }
}
