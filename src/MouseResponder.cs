using System;
using UnityEngine;
using vexillum;

/// <summary>
/// An object that takes the mouse. A hidden, disabled or ignoreMouse responder takes no press and
/// no click.
/// </summary>
public class MouseResponder : MonoBehaviourEx
{
    public event Action<MouseResponder> onMouseClick;
    public Action<MouseResponder> onMouseDown;
    public Cursor.Type cursor = Cursor.Type.Default;
    public bool ignoreMouse;

    [SerializeField] bool m_visible = true;
    [SerializeField] bool m_enabled = true;

    public bool visible { get { return m_visible; } }
    public bool isEnabled { get { return m_enabled; } }

    protected bool takesMouse { get { return m_visible && m_enabled && !ignoreMouse; } }

    public void Show()
    {
        m_visible = true;
    }

    public void Hide()
    {
        m_visible = false;
    }

    public void Enable()
    {
        m_enabled = true;
    }

    public void Disable()
    {
        m_enabled = false;
    }

    /// <summary>
    /// Fits the click box, if there is one, to the size.
    /// </summary>
    protected void FitCollider(Vector2 size)
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box != null)
        {
            box.size = new Vector3(size.x, size.y, box.size.z);
        }
    }

    protected virtual void OnMouseDown()
    {
        if (takesMouse && onMouseDown != null)
        {
            onMouseDown(this);
        }
    }

    void OnMouseUpAsButton()
    {
        if (takesMouse)
        {
            OnClick();
        }
    }

    protected virtual void OnClick()
    {
        if (onMouseClick != null)
        {
            onMouseClick(this);
        }
    }
}
