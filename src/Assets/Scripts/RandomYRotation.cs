/*
 * Sets a random whole-degree yaw from 0 to 359 on start, keeping x and z.
 */
using UnityEngine;

public class RandomYRotation : MonoBehaviour
{
    void Start()
    {
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, UnityEngine.Random.Range(0, 360), transform.rotation.eulerAngles.z);
    }
}
