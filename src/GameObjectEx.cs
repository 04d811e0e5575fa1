/*
 * Extension methods for GameObject trees. Active sets the active flag on an object and its whole
 * subtree. Freeze and Unfreeze turn off or on every ParticleEmitter, Animation and CASelfDestroy
 * found on the object and its children.
 */
using System.Runtime.CompilerServices;
using STAR.Assets;
using STAR.Camera;
using STAR.Config;
using STAR.Entity;
using STAR.Input;
using STAR.Player;
using STAR.Res;
using STAR.Util;
using UnityEngine;

public static class GameObjectEx
{
    public static void Active(this GameObject o, bool isActive)
    {
		// Children are handled recursively before the parent, so every descendant receives the
		// same flag.
		for (int i = 0; i < o.transform.childCount; i++)
		{
            Active(o.transform.GetChild(i).gameObject, isActive);
		}
        o.active = isActive;
    }

    public static void Freeze(this GameObject o)
    {
        // GetComponentsInChildren includes the object itself but, with no argument, skips inactive
        // objects.
        foreach (ParticleEmitter particle in o.GetComponentsInChildren<ParticleEmitter>())
        {
            particle.enabled = false;
        }
        foreach (Animation anim in o.GetComponentsInChildren<Animation>())
        {
            anim.enabled = false;
        }
        foreach (CASelfDestroy mono in o.GetComponentsInChildren<CASelfDestroy>())
        {
            mono.enabled = false;
        }
    }
    public static void Unfreeze(this GameObject o)
    {
        // Every found component is enabled, whatever its state before Freeze, so components that
        // were disabled beforehand also come back on.
        foreach (ParticleEmitter particle in o.GetComponentsInChildren<ParticleEmitter>())
        {
            particle.enabled = true;
        }
        foreach (Animation anim in o.GetComponentsInChildren<Animation>())
        {
            anim.enabled = true;
        }
        foreach (CASelfDestroy mono in o.GetComponentsInChildren<CASelfDestroy>())
        {
            mono.enabled = true;
        }
    }

    public static void DelayedCrossFade(this GameObject o)
    {
    }
}
