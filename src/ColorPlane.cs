using UnityEngine;

/// <summary>
/// A plain coloured rectangle.
/// </summary>
public class ColorPlane : MouseResponder
{
    [SerializeField] Vector2 m_size;
    [SerializeField] Color m_color = Color.white;

    public Vector2 size { get { return m_size; } set { m_size = value; } }
    public Color color { get { return m_color; } set { m_color = value; } }
    public float width { get { return m_size.x; } set { m_size.x = value; } }

    public static ColorPlane Create(string name, Vector2 size)
    {
        ColorPlane plane = new GameObject(name).AddComponent<ColorPlane>();
        plane.m_size = size;
        return plane;
    }

    public void Resize()
    {
        FitCollider(m_size);
    }
}
