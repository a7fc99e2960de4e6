/// <summary>
/// What a visitor says on arriving, line by line.
/// </summary>
[System.Serializable]
public class VisitDialogue
{
    public CharacterDialogue[] lines;
}
