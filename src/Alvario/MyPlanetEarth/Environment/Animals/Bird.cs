/*
 * Bird subtype of EnvironmentAnimal whose StartMovement override has an empty body.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth.Environment.Animals
{
    public class Bird: EnvironmentAnimal
    {
        private Coroutine moveCoroutine;
        public override void StartMovement()
        {
        }
    }
}
