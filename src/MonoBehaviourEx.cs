using System;
using UnityEngine;

namespace vexillum
{
    /// <summary>
    /// Base of the game's behaviours: timers, and the 2D position and depth of the object.
    /// </summary>
    public class MonoBehaviourEx : MonoBehaviour
    {
        public Timer AddTimer(float delay, Action<Timer> callback)
        {
            return AddTimer(delay, callback, false);
        }

        /// <summary>
        /// Calls back after delay seconds, and again every delay seconds if repeat is set.
        /// </summary>
        public Timer AddTimer(float delay, Action<Timer> callback, bool repeat)
        {
            Timer timer = gameObject.AddComponent<Timer>();
            timer.delay = delay;
            timer.repeat = repeat;
            timer.onFire = callback;
            return timer;
        }

        /// <summary>
        /// World x and y; the depth is kept.
        /// </summary>
        public Vector2 pos
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// Local depth; smaller is nearer.
        /// </summary>
        public float z
        {
            get { return transform.localPosition.z; }
            set
            {
                Vector3 p = transform.localPosition;
                p.z = value;
                transform.localPosition = p;
            }
        }
    }
}
