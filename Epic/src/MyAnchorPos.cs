/// <summary>
/// The corner of its anchor rect that MyAnchor places an object at; Centre keeps it on the pivot.
/// </summary>
public enum MyAnchorPos
{
    Centre,
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}
