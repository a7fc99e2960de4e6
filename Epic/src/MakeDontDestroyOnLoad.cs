/*
 * Keeps its GameObject alive across scene loads, starting from Start.
 */
using UnityEngine;

public class MakeDontDestroyOnLoad : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
