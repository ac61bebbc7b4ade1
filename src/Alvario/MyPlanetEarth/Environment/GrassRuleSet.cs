/*
 * Describes neighbour patterns for grass shapes as offsets from a cell, each mapped to FREE or
 * OCCUPIED, and tests them against the live grid. RulePattern stores the flags and checks each
 * offset's cell through BaseGrid.Instance. GrassRuleSet builds a fresh pattern on every call for
 * each corner, rounded end and isolated shape that GrassPatch.UpdateShape tries.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Grids;
using Unity.Mathematics;

namespace Alvario.MyPlanetEarth.Environment
{
    public class RulePattern
    {
        /// <summary>
        /// Keyed by the (x, y) offset relative to the tested cell, so each offset holds one flag.
        /// </summary>
        private readonly Dictionary<int2, RulePatternFlag> _flags = new Dictionary<int2, RulePatternFlag>();

        /// <summary>
        /// Setting the same offset twice keeps only the later flag.
        /// </summary>
        public void SetFlag(int x, int y, RulePatternFlag flag)
        {
            var key = new int2(x, y);

            if (_flags.ContainsKey(key))
            {
                _flags[key] = flag;
            }
            else
            {
                _flags.Add(key, flag);
            }
        }

        /// <summary>
        /// Succeeds only when every flagged neighbour exists and meets its flag; an empty pattern
        /// matches any cell. A flag value other than FREE or OCCUPIED adds no condition beyond the
        /// neighbour existing. Occupied here means only that the neighbour cell has a GrassPatch.
        /// </summary>
        public bool Match(Grids.Cells.BaseCell cell)
        {
            foreach (var keyValuePair in _flags)
            {
                var offset = keyValuePair.Key;
                // For example, offset (1, 0) from grid position (4, 7) looks up cell (5, 7).
                var otherCell = BaseGrid.Instance.GetCell(cell.GridPosition + offset);

                if (otherCell == null)
                {
                    // other cell is not available => this pattern cannot match
                    return false;
                }

                // check pattern for correctness
                switch (keyValuePair.Value)
                {
                    case RulePatternFlag.FREE:
                        if (otherCell.GrassPatch != null)
                        {
                            return false;
                        }

                        break;
                    case RulePatternFlag.OCCUPIED:
                        if (otherCell.GrassPatch == null)
                        {
                            return false;
                        }

                        break;
                }
            }

            return true;
        }
    }
    
    /// <summary>
    /// Each factory returns a new RulePattern, so changing one does not affect later calls; every
    /// pattern sets all four direct neighbours and leaves diagonals unchecked.
    /// </summary>
    public class GrassRuleSet
    {
        /// <summary>
        /// Matches grass at +x and -y only, with none at -x or +y.
        /// </summary>
        public static RulePattern NorthWestCornerPattern()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(-1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(0, 1, RulePatternFlag.FREE);
            pattern.SetFlag(1, 0, RulePatternFlag.OCCUPIED);
            pattern.SetFlag(0, -1, RulePatternFlag.OCCUPIED);

            return pattern;
        }

        /// <summary>
        /// Matches grass at -x and -y only.
        /// </summary>
        public static RulePattern NorthEastCornerPattern()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(0, 1, RulePatternFlag.FREE);
            pattern.SetFlag(-1, 0, RulePatternFlag.OCCUPIED);
            pattern.SetFlag(0, -1, RulePatternFlag.OCCUPIED);

            return pattern;
        }

        /// <summary>
        /// Matches grass at +x and +y only.
        /// </summary>
        public static RulePattern SouthWestCornerPattern()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(-1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(0, -1, RulePatternFlag.FREE);
            pattern.SetFlag(1, 0, RulePatternFlag.OCCUPIED);
            pattern.SetFlag(0, 1, RulePatternFlag.OCCUPIED);

            return pattern;
        }

        /// <summary>
        /// Matches grass at -x and +y only.
        /// </summary>
        public static RulePattern SouthEastCornerPattern()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(0, -1, RulePatternFlag.FREE);
            pattern.SetFlag(-1, 0, RulePatternFlag.OCCUPIED);
            pattern.SetFlag(0, 1, RulePatternFlag.OCCUPIED);

            return pattern;
        }

        /// <summary>
        /// Matches grass only at +x, with the other three sides free, so the patch ends toward -x.
        /// </summary>
        public static RulePattern WestRounded()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(-1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(0, 1, RulePatternFlag.FREE);
            pattern.SetFlag(0, -1, RulePatternFlag.FREE);
            pattern.SetFlag(1, 0, RulePatternFlag.OCCUPIED);

            return pattern;
        }

        /// <summary>
        /// Matches grass only at -x.
        /// </summary>
        public static RulePattern EastRounded()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(0, 1, RulePatternFlag.FREE);
            pattern.SetFlag(0, -1, RulePatternFlag.FREE);
            pattern.SetFlag(-1, 0, RulePatternFlag.OCCUPIED);

            return pattern;
        }

        /// <summary>
        /// Matches grass only at -y.
        /// </summary>
        public static RulePattern NorthRounded()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(0, 1, RulePatternFlag.FREE);
            pattern.SetFlag(1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(-1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(0, -1, RulePatternFlag.OCCUPIED);

            return pattern;
        }

        /// <summary>
        /// Matches grass only at +y.
        /// </summary>
        public static RulePattern SouthRounded()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(0, -1, RulePatternFlag.FREE);
            pattern.SetFlag(1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(-1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(0, 1, RulePatternFlag.OCCUPIED);

            return pattern;
        }
        
        /// <summary>
        /// Matches no grass on any of the four sides; this is the isolated case that gets a random
        /// texture.
        /// </summary>
        public static RulePattern SinglePattern()
        {
            var pattern = new RulePattern();
            pattern.SetFlag(0, -1, RulePatternFlag.FREE);
            pattern.SetFlag(0, 1, RulePatternFlag.FREE);
            pattern.SetFlag(1, 0, RulePatternFlag.FREE);
            pattern.SetFlag(-1, 0, RulePatternFlag.FREE);

            return pattern;
        }
    }
}
