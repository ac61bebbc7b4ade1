/*
 * Base component for animals that holds an inspector-set name, speed and material list, exposes
 * them read-only, and looks up the Animator on Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Alvario.MyPlanetEarth.Environment.Animals
{
    public class Animal : MonoBehaviour
    {
        [Space]
        [Header("Animal Attributes")]
        [SerializeField] private string name;
        [SerializeField] private float speed;

        [SerializeField] private List<Material> materials = new List<Material>();

        [Space]
        [Header("Animal Runtimevalues")]
        [SerializeField] private Animator animator;

        public string Name => name;
        public float Speed => speed;
        public List<Material> Materials => materials;
        public Animator Animator { get => animator; protected set => animator = value; }

        /// <summary>
        /// Overwrites any Animator assigned in the inspector with the one on this same GameObject;
        /// a subclass that overrides Awake must call base to keep this.
        /// </summary>
        protected virtual void Awake()
        {
            Animator = GetComponent<Animator>();
        }
    }
}
