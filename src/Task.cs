/// <summary>
/// A task of a scene; complete is true when it was done on an earlier visit.
/// </summary>
public class Task
{
    public bool complete;
}
