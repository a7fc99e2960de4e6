/*
 * Turns on vsync so the frame rate follows the display's refresh rate.
 */
using UnityEngine;

public class FPSLimiter : MonoBehaviour
{
    void Start()
    {
        QualitySettings.vSyncCount = 1;
    }
}
