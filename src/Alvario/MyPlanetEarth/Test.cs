/*
 * A MonoBehaviour that draws one Change button and, on each press, swaps the water mesh between
 * two materials and moves it vertically: water2 sits at y = -1 and water1 at y = -8.
 * currentMaterial tracks the toggle instead of reading the renderer, and Start sets it to water1
 * whatever the mesh shows at first.
 */
using UnityEngine;

namespace Alvario.MyPlanetEarth
{
    public class Test : MonoBehaviour
    {
        [SerializeField]
        private Material water1;
        [SerializeField]
        private Material water2;
        [SerializeField]
        private MeshRenderer waterMesh;

        private Material currentMaterial;

        private void Start()
        {
            currentMaterial = water1;
        }

        private void OnGUI()
        {
            if (GUILayout.Button("Change"))
            {
                if (currentMaterial == water1)
                {
                    // Assigning sharedMaterial uses the asset itself rather than creating a
                    // per-renderer copy, as .material would.
                    waterMesh.sharedMaterial = water2;
                    currentMaterial = water2;
                    waterMesh.transform.position = new Vector3(waterMesh.transform.position.x, -1, waterMesh.transform.position.z);
                }
                else
                {
                    waterMesh.sharedMaterial = water1;
                    currentMaterial = water1;
                    waterMesh.transform.position = new Vector3(waterMesh.transform.position.x, -8, waterMesh.transform.position.z);
                }
            }
        }
    }
}
