using UnityEngine;

/// <summary>
/// Empty marker; only its position is used.
/// </summary>
public class LabelPosMarker : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
