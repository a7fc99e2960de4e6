/// <summary>
/// Static class with a Fatal method that takes a condition and a message.
/// </summary>
public static class Assert
{
    public static void Fatal(bool assertIsTrue, string assertMessage)
    {
    }
}
