/*
 * Draws and animates a textured quad whose fields hold texture, size, hot spot, colour, opacity
 * and frame. Update advances the running actions and at most one frame animation each frame. An
 * action stays in the list until its Step reports it done. An animation's Step gives the next
 * frame, or a negative value when it ends, and then its onFinish runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A textured quad with frames, opacity and colour, that runs actions and frame animations.
/// </summary>
public class Sprite : MouseResponder
{
    const float FADE_TIME = 0.25f;

    [SerializeField] Texture m_texture;
    [SerializeField] Vector2 m_size;
    [SerializeField] Vector2 m_hotSpot;
    [SerializeField] Color m_color = Color.white;
    [SerializeField] float m_opacity = 1;
    [SerializeField] int m_frame;
    [SerializeField] int m_frameCount = 1;

    List<Actions.Base> m_actions = new List<Actions.Base>();
    SpriteAnimation m_animation;

    public Texture texture { get { return m_texture; } set { m_texture = value; } }
    public Vector2 size { get { return m_size; } set { m_size = value; } }
    public Color color { get { return m_color; } set { m_color = value; } }
    public float opacity { get { return m_opacity; } set { m_opacity = value; } }
    public int frame { get { return m_frame; } set { m_frame = value; } }

    public static Sprite Create(string name, Shader shader, Texture texture, Vector2 size)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshRenderer>().sharedMaterial.name = shader.name;
        Sprite sprite = go.AddComponent<Sprite>();
        sprite.m_texture = texture;
        sprite.m_size = size;
        return sprite;
    }

    public Sprite Clone()
    {
        return Instantiate(this);
    }

    public GameObject GetChild(string name)
    {
        Transform child = transform.Find(name);
        return child != null ? child.gameObject : null;
    }

    public void HotSpotToCenter()
    {
        // A size of (64, 32) puts the hot spot at (32, 16).
        m_hotSpot = m_size * 0.5f;
    }

    public void Resize()
    {
        FitCollider(m_size);
    }

    public void FadeIn()
    {
        RunAction(Actions.FadeIn.Create(FADE_TIME));
    }

    public void FadeOut()
    {
        RunAction(Actions.FadeOut.Create(FADE_TIME));
    }

    public void ShowAndFadeIn()
    {
        // Opacity is zeroed before showing, so the fade starts from transparent and the sprite
        // never appears at its old opacity first.
        m_opacity = 0;
        Show();
        FadeIn();
    }

    public void FadeOutAndHide()
    {
        // Hide runs only after the fade-out ends, as the sequence's second step.
        RunAction(Actions.Sequence.Create(Actions.FadeOut.Create(FADE_TIME), Actions.CallFunc.Create(Hide)));
    }

    /// <summary>
    /// Runs the action on this sprite, beside any others it runs.
    /// </summary>
    public void RunAction(Actions.Base action)
    {
        action.Begin(this);
        m_actions.Add(action);
    }

    public SpriteAnimation PlayAnimation(ChangeType type)
    {
        // A running animation is replaced without its onFinish being called, and the new one loops
        // only for StartToEndCycled.
        m_animation = new SpriteAnimation(m_frameCount, type == ChangeType.StartToEndCycled);
        m_frame = 0;
        return m_animation;
    }

    public void StopAnimation()
    {
        m_animation = null;
        m_frame = 0;
    }

    void Update()
    {
        // Steps a copy of the list, so an action that finishes, or one started from inside a step,
        // can change m_actions without breaking the loop.
        foreach (Actions.Base action in m_actions.ToArray())
        {
            if (action.Step(Time.deltaTime))
            {
                m_actions.Remove(action);
            }
        }
        if (m_animation != null)
        {
            SpriteAnimation animation = m_animation;
            int next = animation.Step(Time.deltaTime);
            // A negative step means the animation has ended, and the frame keeps its last value.
            if (next >= 0)
            {
                m_frame = next;
            }
            else
            {
                // m_animation is cleared before onFinish runs, so an animation started from
                // onFinish is kept.
                m_animation = null;
                if (animation.onFinish != null)
                {
                    animation.onFinish();
                }
            }
        }
    }
}
