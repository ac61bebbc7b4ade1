/*
 * Picks one random mesh from meshVariants for this object's MeshFilter, in the editor as well as
 * at runtime, then removes itself so the pick is made once and kept.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alvario.MyPlanetEarth.Environment.World
{
    [ExecuteInEditMode]
    public class EditorMeshRandomizer: MonoBehaviour
    {
        [SerializeField] private List<Mesh> meshVariants = new List<Mesh>();

        private MeshRenderer renderer;
        private MeshFilter mesh;
        private void Start()
        {
            renderer = GetComponent<MeshRenderer>();
            mesh = GetComponent<MeshFilter>();

            if (meshVariants.Count > 0)
            {
                mesh.mesh = meshVariants[Random.Range(0, meshVariants.Count)];
            }

            // DestroyImmediate is used because Destroy cannot remove a component in edit mode.
            DestroyImmediate(this);
        }
    }
}
