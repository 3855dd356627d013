/// <summary>
/// The game's own mouse cursors; a responder names the one shown over it.
/// </summary>
public class Cursor
{
    public enum Type
    {
        Default,
        Hand,
        MoveDown,
        HandAnimated
    }
}
