/*
 * Groups UILine segments in a list; the list is null until assigned.
 */
using System.Collections.Generic;

namespace Alvario.MyPlanetEarth.Interface.GUI
{
    public struct UILines
    {
        public List<UILine> lines;
    }
}
