/*
 * Config row linking a resource, by Id and name, to a multiplier.
 */
using System;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class MultiplierWithResourceTemplate : AbstractTemplate
    {
        public int ResourceId;
        public string ResourceName;
        public float Multiplier;
    }
}
