using UnityEngine;

/// <summary>
/// The envelope looks, each as the sprites of its layers.
/// </summary>
[CreateAssetMenu]
public class EnvelopeStyles : ScriptableObject
{
    [System.Serializable]
    public class EnvelopeStyle
    {
        public Sprite back;
        public Sprite middle;
        public Sprite top1;
        public Sprite top2;
    }

    public EnvelopeStyle[] envelopes;
}
