/*
 * Animal placed on a grid map whose legacy Animation component runs only while a child
 * VisibleEventBehaviour reports it visible. Spawn stores the map, disables the animation and hooks
 * the visibility events, and each subclass supplies StartMovement.
 */
using System;
using Alvario.MyPlanetEarth.Grids;
using Alvario.MyPlanetEarth.Grids.Cells;
using Alvario.MyPlanetEarth.Helper;
using UnityEngine;
using UnityEngine.Assertions;
using Vector3 = UnityEngine.Vector3;

namespace Alvario.MyPlanetEarth.Environment.Animals
{
    public abstract class EnvironmentAnimal : Animal
    {
        [Space]
        [Header("EnvironmentAnimal Runtimevalues")]
        [SerializeField] protected BaseGrid map;
        [SerializeField] private VisibleEventBehaviour visibleEventBehaviour;

        /// <summary>
        ///  Starts to move the animal to it destination.
        /// </summary>
        public abstract void StartMovement();

        /// <summary>
        /// Spawns the animal on the given map.
        /// </summary>
        public virtual void Spawn(BaseGrid map)
        {
            this.map = map;
            // Needs a VisibleEventBehaviour on this object or a child, and an Animation component
            // on this object; without them the following lines fail.
            visibleEventBehaviour = transform.GetComponentInChildren<VisibleEventBehaviour>();

            GetComponent<Animation>().enabled = false;

            // Removing each handler before adding it keeps exactly one subscription, even if Spawn
            // is called more than once.
            visibleEventBehaviour.OnBecomeVisible -= BecomeVisible;
            visibleEventBehaviour.OnBecomeVisible += BecomeVisible;
            visibleEventBehaviour.OnBecomeInvisible -= BecomeInvisible;
            visibleEventBehaviour.OnBecomeInvisible += BecomeInvisible;
        }

        protected virtual void BecomeVisible()
        {
            GetComponent<Animation>().enabled = true;
        }

        protected virtual void BecomeInvisible()
        {
            GetComponent<Animation>().enabled = false;
        }
    }
}
