using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's translations: phrase key to locale code to text.
/// </summary>
[CreateAssetMenu]
public class TranslationData : ScriptableObject
{
    public Dictionary<string, Dictionary<string, string>> translations = new Dictionary<string, Dictionary<string, string>>();
}
