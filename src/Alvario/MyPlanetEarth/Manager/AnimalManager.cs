/*
 * Spawns the animals configured in the inspector when the scene starts, and hands out navigation
 * priorities from a counter that moves back and forth between 1 and 99. Start sets the static
 * Instance and then spawns, so Instance stays null until this component's Start has run.
 */
using System.Collections.Generic;
using Alvario.MyPlanetEarth.Environment.Animals;
using Alvario.MyPlanetEarth.Grids;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Manager
{
    public class AnimalManager : MonoBehaviour
    {
        [Header("AnimalManager Attributes")]

        [Space]

        [SerializeField]
        private List<EnvironmentAnimalKeyValue> environmentAnimals = new List<EnvironmentAnimalKeyValue>();

        [Header("AnimalManager Runtimevalues")]

        [Space]

        [SerializeField]
        private int animalPriorityCounter = 1;
        /// <summary>
        /// Step added to the counter on each GetNavPriority call; it flips to -1 at 99 and back to
        /// 1 at 1.
        /// </summary>
        private int currentCaluclationDirection = 1;
        
        [SerializeField]
        private BaseGrid map;

        private static AnimalManager instance;

        public static AnimalManager Instance { get => instance; }

        private void Start()
        {
            instance = this;
            
            SpawnEnvironmentAnimals();
        }

        private void SpawnEnvironmentAnimals()
        {
            // Replaces any inspector-assigned grid with the BaseGrid found in the scene, and each
            // spawned animal receives that grid.
            map = FindObjectOfType<BaseGrid>();
            
            foreach (var avairableEnvironmentAnimal in environmentAnimals)
            {
                for (int i = 0; i < avairableEnvironmentAnimal.count; i++)
                {
                    GameObject enviromentAnimal = Instantiate(avairableEnvironmentAnimal.animal.gameObject);

                    // The integer Random.Range excludes its upper bound, so any index in the
                    // material list can be chosen.
                    enviromentAnimal.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial = avairableEnvironmentAnimal.animal.Materials[Random.Range(0, avairableEnvironmentAnimal.animal.Materials.Count)];
                    
                    enviromentAnimal.GetComponent<EnvironmentAnimal>().Spawn(map);
                    // Each clone is parented under the manager only after Spawn has run.
                    enviromentAnimal.transform.SetParent(transform);
                }
            }
        }

        public int GetNavPriority()
        {
            // Starting from 1 with step 1, calls return 2, 3 … 99, then 98 … 1, then 2 again.
            animalPriorityCounter += currentCaluclationDirection;
            
            if (animalPriorityCounter == 99)
            {
                currentCaluclationDirection = -1;
            }
            else if (animalPriorityCounter == 1)
            {
                currentCaluclationDirection = 1;
            }
            
            return animalPriorityCounter;
        }
        
        [System.Serializable]
        private class EnvironmentAnimalKeyValue
        {
            public EnvironmentAnimal animal;
            public int count; 
        }
    }
}
