/*
 * Loads a dialog screen by name and puts the text in it. It closes on a click of its button or,
 * when seconds is above zero, after that many seconds. The shorter DoShow overloads pass no
 * callback and no timeout.
 */
using System;
using UnityEngine;

/// <summary>
/// A screen that shows a text until its button is clicked, or until the given seconds pass.
/// </summary>
public class MessageDialog : Screen
{
    [SerializeField] TextMesh m_text;
    [SerializeField] Button m_buttonOK;

    Action m_onClose;
    bool m_closed;

    public static MessageDialog DoShow(string name, string text)
    {
        return DoShow(name, text, null);
    }

    public static MessageDialog DoShow(string name, string text, Action onClose)
    {
        return DoShow(name, text, onClose, 0f);
    }

    public static MessageDialog DoShow(string name, string text, Action onClose, float seconds)
    {
        MessageDialog dialog = (MessageDialog)App.LoadScreen(name);
        dialog.m_text.text = text;
        dialog.m_onClose = onClose;
        if (seconds > 0f)
        {
            dialog.AddTimer(seconds, t => dialog.Close());
        }
        return dialog;
    }

    public override void Awake()
    {
        base.Awake();
        m_buttonOK.onMouseClick += responder => Close();
    }

    void Close()
    {
        // The button and the timer may both call Close. This flag makes the later call do nothing,
        // so onClose runs at most once.
        if (m_closed)
        {
            return;
        }
        m_closed = true;
        if (m_screenStack != null)
        {
            m_screenStack.Pop(this);
        }
        if (m_onClose != null)
        {
            m_onClose();
        }
    }
}
