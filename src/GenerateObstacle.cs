/*
 * Spawns the prefab as a child at this object's local origin and, on request, destroys the first
 * child; GenerateObs does not remove an earlier obstacle first.
 */
using UnityEngine;

namespace Zalmera
{
    public class GenerateObstacle : MonoBehaviour
    {
        public GameObject prefabToGenerate;
        GameObject generatedObstacle;
        // Start is called before the first frame update
        void Start()
        {

        }

        public void GenerateObs()
        {
            generatedObstacle = Instantiate(prefabToGenerate, transform);
            generatedObstacle.transform.localPosition = Vector3.zero;
        }

        public void DestroyChild()
        {
            if (transform.childCount > 0)
                Destroy(transform.GetChild(0).gameObject);
        }
    }
}
