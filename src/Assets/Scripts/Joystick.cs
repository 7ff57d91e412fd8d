/*
 * Turns the first touch into a stick deflection each frame: the offset from Centre divided by
 * Radius on each axis. It reads zero when there is no touch or the touch is outside the square.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
    public Vector2 JoystickNormals;
    public Vector2 Centre = new Vector2(150f, 150f); // the stick's centre on the screen, in pixels
    public float Radius = 100f;

    void Update()
    {
        JoystickNormals = Vector2.zero;

        if (Input.touchCount > 0)
        {
            Vector2 offset = Input.GetTouch(0).position - Centre;
            // The test is a square, not a circle. For example, a touch 80 px right and 80 px up
            // reads (0.8, 0.8).
            if (Mathf.Abs(offset.x) <= Radius && Mathf.Abs(offset.y) <= Radius)
            {
                JoystickNormals = new Vector2(Mathf.Clamp(offset.x / Radius, -1f, 1f), Mathf.Clamp(offset.y / Radius, -1f, 1f));
            }
        }
    }

    void OnDisable()
    {
        // Resets to zero so a disabled stick never reports its last deflection.
        JoystickNormals = Vector2.zero;
    }
}
