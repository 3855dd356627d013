/// <summary>
/// A button drawn as a text label.
/// </summary>
public class TextButton : Button
{
}
