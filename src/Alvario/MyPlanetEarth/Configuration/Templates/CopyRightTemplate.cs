/*
 * Config row that carries a Version string beside the common template fields.
 */
using System;

namespace Alvario.MyPlanetEarth.Configuration.Templates
{
    public class CopyRightTemplate : AbstractTemplate
    {
        public string Version;
    }
}
