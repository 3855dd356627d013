/// <summary>
/// A clickable button; its clicks come through onMouseClick.
/// </summary>
public class Button : MouseResponder
{
}
