using vexillum;

/// <summary>
/// A panel of which a level holds at most one; Show and Hide act on the panel of the current
/// level, and do nothing when it has none.
/// </summary>
public class GenericPanel<T> : MonoBehaviourEx where T : GenericPanel<T>
{
    protected static T s_instance;

    protected virtual void Awake()
    {
        s_instance = (T)this;
    }

    public static void Show()
    {
        if (s_instance != null)
        {
            s_instance.gameObject.SetActive(true);
        }
    }

    public static void Hide()
    {
        if (s_instance != null)
        {
            s_instance.gameObject.SetActive(false);
        }
    }
}
