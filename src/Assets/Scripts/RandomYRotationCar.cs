/*
 * On start, turns the object 180° about y with a two-in-three chance; otherwise it is left as
 * placed.
 */
using UnityEngine;

public class RandomYRotationCar : MonoBehaviour {

    void Start()
    {
        int r = Random.Range(0, 3);
        if (r == 0) {
            transform.Rotate(0f, 180f, 0f);
        } else if (r == 1) {
            transform.Rotate(0f, 0f, 0f);
        } else {
            transform.Rotate(0f, 180f, 0f);
        }
    }
}
