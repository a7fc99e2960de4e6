using UnityEngine;

/// <summary>
/// Runs the endings.
/// </summary>
public class EndingHandler : MonoBehaviour
{
    public void CorrectPlantsTriggered()
    {
    }
}
