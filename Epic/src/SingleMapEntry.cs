/// <summary>
/// What happens at a map location: the options of its event.
/// </summary>
[System.Serializable]
public class SingleMapEntry
{
    public EventOption[] options;
}
