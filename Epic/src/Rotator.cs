using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float rotationSpeed = 5f;
    // Update is called once per frame
    void Update()
    {
        // Degrees per second around z, independent of frame rate.
        transform.Rotate(0f, 0f, rotationSpeed * Time.deltaTime);
    }
}
