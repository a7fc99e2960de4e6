using UnityEngine;


[CreateAssetMenu]
public class DayColour : ScriptableObject
{
    public Color colour;
    /// <summary>
    /// Color takes values from 0 to 1, so the 0-255 components are divided by 255.
    /// </summary>
    public Color plantColour = new Color(34 / 255f, 47 / 255f, 58 / 255f);
}
