using System;
using UnityEngine;

/// <summary>
/// Actions that a sprite runs over time: made with Actions.X.Create(...), run with
/// Sprite.RunAction.
/// </summary>
public static class Actions
{
    public abstract class Base
    {
        protected Sprite m_target;

        public virtual void Begin(Sprite target)
        {
            m_target = target;
        }

        /// <summary>
        /// Advances the action; returns true when it is over.
        /// </summary>
        public abstract bool Step(float timeDelta);
    }

    public abstract class Interval : Base
    {
        protected float m_duration;
        float m_elapsed;

        public override void Begin(Sprite target)
        {
            base.Begin(target);
            m_elapsed = 0;
        }

        public override bool Step(float timeDelta)
        {
            m_elapsed += timeDelta;
            float t = m_duration > 0 ? Math.Min(1f, m_elapsed / m_duration) : 1f;
            Apply(t);
            return t >= 1f;
        }

        protected abstract void Apply(float t);
    }

    public class FadeIn : Interval
    {
        public static FadeIn Create(float time)
        {
            FadeIn action = new FadeIn();
            action.m_duration = time;
            return action;
        }

        protected override void Apply(float t)
        {
            m_target.opacity = t;
        }
    }

    public class FadeOut : Interval
    {
        public static FadeOut Create(float time)
        {
            FadeOut action = new FadeOut();
            action.m_duration = time;
            return action;
        }

        protected override void Apply(float t)
        {
            m_target.opacity = 1f - t;
        }
    }

    public class LocalMoveTo : Interval
    {
        Vector3 m_from;
        Vector3 m_to;

        public static LocalMoveTo Create(float time, Vector3 to)
        {
            LocalMoveTo action = new LocalMoveTo();
            action.m_duration = time;
            action.m_to = to;
            return action;
        }

        public override void Begin(Sprite target)
        {
            base.Begin(target);
            m_from = target.transform.localPosition;
        }

        protected override void Apply(float t)
        {
            m_target.transform.localPosition = Vector3.Lerp(m_from, m_to, t);
        }
    }

    public class CallFunc : Base
    {
        Action m_func;

        public static CallFunc Create(Action func)
        {
            CallFunc action = new CallFunc();
            action.m_func = func;
            return action;
        }

        public override bool Step(float timeDelta)
        {
            m_func();
            return true;
        }
    }

    public class Sequence : Base
    {
        Base[] m_actions;
        int m_index;

        public static Sequence Create(params Base[] actions)
        {
            Sequence action = new Sequence();
            action.m_actions = actions;
            return action;
        }

        public override void Begin(Sprite target)
        {
            base.Begin(target);
            m_index = 0;
            if (m_actions.Length > 0)
            {
                m_actions[0].Begin(target);
            }
        }

        public override bool Step(float timeDelta)
        {
            while (m_index < m_actions.Length)
            {
                if (!m_actions[m_index].Step(timeDelta))
                {
                    return false;
                }
                timeDelta = 0;
                if (++m_index < m_actions.Length)
                {
                    m_actions[m_index].Begin(m_target);
                }
            }
            return true;
        }
    }

    public class Repeat : Base
    {
        Base m_action;
        int m_times;
        int m_done;

        public static Repeat Create(Base action, int times)
        {
            Repeat repeat = new Repeat();
            repeat.m_action = action;
            repeat.m_times = times;
            return repeat;
        }

        public override void Begin(Sprite target)
        {
            base.Begin(target);
            m_done = 0;
            m_action.Begin(target);
        }

        public override bool Step(float timeDelta)
        {
            if (!m_action.Step(timeDelta))
            {
                return false;
            }
            if (++m_done >= m_times)
            {
                return true;
            }
            m_action.Begin(m_target);
            return false;
        }
    }
}
