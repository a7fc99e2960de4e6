/*
 * Holds the current Mode as global static state; only ChangeMode sets it.
 */
using UnityEngine;

public class ModeTracker : MonoBehaviour {
    public static Mode currentMode { get; private set; }

    public static void ChangeMode(Mode mode) {
        currentMode = mode;
    }
}
