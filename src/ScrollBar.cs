using System;
using UnityEngine;

/// <summary>
/// A bar with a knob and a Value from 0 to 1. Dragging along the bar sets Value from the mouse and
/// fires onChange; setting Value from code only moves the knob.
/// </summary>
public class ScrollBar : MouseResponder
{
    public event Action<ScrollBar> onChange;

    [SerializeField] Sprite m_knob;

    float m_value;

    public float Value
    {
        get { return m_value; }
        set
        {
            m_value = Math.Max(0f, Math.Min(1f, value));
            UpdateKnobPosition();
        }
    }

    protected virtual void UpdateKnobPosition()
    {
        if (m_knob != null)
        {
            Bounds bar = collider.bounds;
            Vector3 p = m_knob.transform.localPosition;
            p.x = (m_value - 0.5f) * bar.size.x;
            m_knob.transform.localPosition = p;
        }
    }

    protected override void OnMouseDown()
    {
        base.OnMouseDown();
        if (takesMouse)
        {
            App.TrackMouse(Drag, Drag);
        }
    }

    void Drag(Vector2 mouse)
    {
        Bounds bar = collider.bounds;
        Value = (mouse.x - bar.min.x) / bar.size.x;
        if (onChange != null)
        {
            onChange(this);
        }
    }
}
