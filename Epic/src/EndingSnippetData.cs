/// <summary>
/// The end-of-game summary of one ending: its title and text phrases, its number and its plant,
/// shown when its triggers are set.
/// </summary>
[System.Serializable]
public class EndingSnippetData
{
    public Trigger[] requiredTriggers;
    public string phrase_title;
    public string phrase_ending;
    public int index;
    public PlantData plant;
}
