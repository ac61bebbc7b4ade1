/*
 * Config row holding a single Time value.
 */
using Alvario.MyPlanetEarth.DataExport;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class PopulationNeedTimestampsTemplate : AbstractTemplate
    {
        public int Time;
    }
}
