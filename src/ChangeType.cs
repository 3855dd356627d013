/// <summary>
/// How a sprite animation runs through its frames: once, or looping.
/// </summary>
public enum ChangeType
{
    StartToEnd,
    StartToEndCycled
}
