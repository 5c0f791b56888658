/*
 * Each frame, eases clamped sideways device tilt into a horizontal offset for every layer, so
 * higher-index layers slide further.
 */
using UnityEngine;
public class Paralex : MonoBehaviour {
    public GameObject[] layers;
    private float GyroX;
    private float GyroY;
    float distance = 2;
    float speed = 16;
    void Update()
    {
        GyroX = Mathf.Lerp(GyroX, Mathf.Clamp(Input.acceleration.x, -0.1f, 0.1f), 8 * Time.deltaTime);
        for (int i = 0; i < layers.Length; i++)
        {
            // For example, with GyroX at its 0.1 limit, layer 3 targets x = 3 * 2 * 0.1 = 0.6,
            // while layer 0 stays at 0.
            Vector3 positionMove = new Vector3(i * distance * GyroX, layers[i].transform.localPosition.y,layers[i].transform.localPosition.z);
            layers[i].transform.localPosition = Vector3.Lerp(layers[i].transform.localPosition, positionMove, speed * Time.deltaTime);
        }
    }
}
