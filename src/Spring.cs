/*
 * Lays a stretchable sprite along the line between two edge objects. SetEdges or ResetEdges choose
 * the ends. Each Update, while isStretchable is set and both ends exist, the sprite is centred,
 * turned and scaled to fit between them.
 */
using System;
using UnityEngine;

/// <summary>
/// A web between two pieces: while stretchable it lies from one edge object to the other and
/// follows them.
/// </summary>
public class Spring : MonoBehaviour
{
    public Sprite selfSprite;
    public bool isStretchable;

    GameObject m_edgeA;
    GameObject m_edgeB;

    void Awake()
    {
        selfSprite = GetComponent<Sprite>();
    }

    public void SetEdges(GameObject a, GameObject b)
    {
        m_edgeA = a;
        m_edgeB = b;
    }

    public void ResetEdges()
    {
        m_edgeA = null;
        m_edgeB = null;
    }

    public void Show()
    {
        selfSprite.Show();
    }

    public void Hide()
    {
        selfSprite.Hide();
    }

    void Update()
    {
        if (!isStretchable || m_edgeA == null || m_edgeB == null)
        {
            return;
        }
        Vector3 a = m_edgeA.transform.position;
        Vector3 b = m_edgeB.transform.position;
        Vector2 d = b - a;
        transform.position = new Vector3((a.x + b.x) / 2, (a.y + b.y) / 2, transform.position.z);
        transform.eulerAngles = new Vector3(0, 0, (float)(Math.Atan2(d.y, d.x) * 180 / Math.PI));
        // Ends at (0,0) and (30,40) give a distance of 50 and about 53.13 degrees, so a size.x of
        // 100 gives a scale of 0.5; a width under 1 counts as 1.
        transform.localScale = new Vector3(d.magnitude / Math.Max(1f, selfSprite.size.x), 1, 1);
    }
}
