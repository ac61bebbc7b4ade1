/*
 * Custom yield instruction that keeps a coroutine waiting until the game manager's total game time
 * is a given number of ticks past its start.
 */
using Alvario.MyPlanetEarth.Manager;
using UnityEngine;

namespace Alvario.MyPlanetEarth.YieldInstructions
{
    public class WaitForTicks : CustomYieldInstruction
    {
        private int _startTicks;
        private readonly int _ticks;


        public override bool keepWaiting
        {
            get
            {
                // Waiting also ends if game time drops below the start, for example after a reset
                // to zero.
                bool wait = GameManager.Instance.TotalGameTime >= _startTicks && GameManager.Instance.TotalGameTime < _startTicks + _ticks;
                if (!wait)
                {
                    _startTicks = GameManager.Instance.TotalGameTime;
                }

                return wait;
            }
        }


        public WaitForTicks(int ticks)
        {
            _startTicks = GameManager.Instance.TotalGameTime;
            _ticks = ticks;
        }
    }
}
