/// <summary>
/// Where the day planner found a plant or page first obtained: the text to show, and whether it
/// was found in time (false shows the text in red).
/// </summary>
public class ReceivedAtInfo
{
    public bool found;
    public string str;

    public ReceivedAtInfo(string str) : this(true, str)
    {
    }

    public ReceivedAtInfo(bool found, string str)
    {
        this.found = found;
        this.str = str;
    }
}
