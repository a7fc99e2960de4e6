using UnityEngine;

/// <summary>
/// An envelope: its style (1-based into EnvelopeStyles), the letter inside and the explore tokens it gives.
/// </summary>
[CreateAssetMenu]
public class EnvelopeData : ItemData
{
    public int envelopeStyle = 1;
    public LetterData letter;
    public int exploreTokensToEarn;
}
