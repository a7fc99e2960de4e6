using UnityEngine;


[CreateAssetMenu]
public class DayColour : ScriptableObject
{
    public Color colour;
    /// <summary>
    /// Color takes values from 0 to 1, so these components above 1 act as white unless divided by
    /// 255.
    /// </summary>
    public Color plantColour = new Color(34, 47, 58);
}
