/*
 * Fades the alpha of a component's renderer material over a given time. Both entry points call
 * Fade, which sets the start alpha at once, then adds a repeating Timer whose callback steps the
 * alpha each frame and destroys that timer when the time is up.
 */
using System;
using UnityEngine;

/// <summary>
/// Fades of a component's colour alpha, as the game did before sprites had opacity.
/// </summary>
public static class ComponentExtensions
{
    public static void FadeInOldWay(this Component component, float to, float time)
    {
        Fade(component, 0f, to, time);
    }

    public static void FadeOutOldWay(this Component component, float time)
    {
        Fade(component, component.renderer.material.color.a, 0f, time);
    }

    static void Fade(Component component, float from, float to, float time)
    {
        Material material = component.renderer.material;
        SetAlpha(material, from);
        float elapsed = 0f;
        Timer timer = component.gameObject.AddComponent<Timer>();
        timer.repeat = true;
        timer.onFire = t =>
        {
            elapsed += Time.deltaTime;
            // The alpha moves in a straight line and stops at the target. From 0 to 0.5 over 2
            // seconds gives 0.25 after 1 second.
            SetAlpha(material, from + (to - from) * Math.Min(1f, elapsed / time));
            if (elapsed >= time)
            {
                UnityEngine.Object.Destroy(t);
            }
        };
    }

    static void SetAlpha(Material material, float alpha)
    {
        Color color = material.color;
        color.a = alpha;
        material.color = color;
    }
}
