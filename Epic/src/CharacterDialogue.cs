/// <summary>
/// One line a character says, with the face they say it with.
/// </summary>
[System.Serializable]
public class CharacterDialogue
{
    public Emotion emotion;
    [UnityEngine.TextArea]
    public string line;
    public string phrase_line;
}
