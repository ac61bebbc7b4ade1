/*
 * Base for templates that carry a price to build and a price to destroy.
 */
using System;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public class BuyableTemplate : AbstractTemplate
    {
        public int BuildPrice;
        public int DestroyPrice;
    }
}
