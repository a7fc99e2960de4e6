/// <summary>
/// Any values that don't belong anywhere else
/// </summary>
public static class Constants
{
    /// <summary>
    /// -1 can never be a valid collection index, so it marks "not found".
    /// </summary>
    public const int k_iInvalidIndex = -1;
}
