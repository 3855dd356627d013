/// <summary>
/// An invisible click zone; its BoxCollider is the area that takes the mouse.
/// </summary>
public class ActiveZone : MouseResponder
{
}
