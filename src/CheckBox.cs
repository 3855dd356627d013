using System;

/// <summary>
/// A click toggles Value and fires onChange. Setting Value from code never fires onChange.
/// </summary>
public class CheckBox : MouseResponder
{
    public event Action<CheckBox> onChange;

    bool m_value;

    public bool Value
    {
        get { return m_value; }
        set { m_value = value; }
    }

    protected override void OnClick()
    {
        m_value = !m_value;
        if (onChange != null)
        {
            onChange(this);
        }
        base.OnClick();
    }
}
