/*
 * Holds the credits as a ScriptableObject: free text lines, plus roles that each carry a list of
 * names.
 */
using UnityEngine;


[CreateAssetMenu]
public class CreditsData : ScriptableObject
{
    [TextArea]
    public string[] creditLines;

    public CreditRole[] credits;
}


[System.Serializable]
public class CreditRole
{
    public string role;
    public string[] names;
}
