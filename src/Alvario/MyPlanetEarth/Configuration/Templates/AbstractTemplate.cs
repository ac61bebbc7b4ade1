/*
 * Serializable config base whose Clone returns a shallow copy of the template.
 */
using System;
using Alvario.Modules.ConfigModule;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    [Serializable]
    public abstract class AbstractTemplate : ConfigItem, ICloneable
    {
        public object Clone()
        {
            // Member-wise copy, so reference-typed fields stay shared between the original and the
            // clone.
            return this.MemberwiseClone();
        }
    }
}
