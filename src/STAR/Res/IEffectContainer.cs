/*
 * An effect host: it exposes entity flags, an id and a transform, attaches effect transforms at a
 * named bind, and cross-fades clips.
 */
using System;
using STAR.Entity;

namespace STAR.Res
{
    public interface IEffectContainer
    {
		EEntityTypeFlags EntityTypeFlags { get; }
		UInt32 EffectContainerID { get; }
        UnityEngine.Transform EffectContainer { get; }
		Boolean IsSubObject { get; }
		void AttachEffect(UnityEngine.Transform effect, string bind);
		void CrossAnimation(string clip, UnityEngine.WrapMode mode, Single time = 0f);
    }
}
