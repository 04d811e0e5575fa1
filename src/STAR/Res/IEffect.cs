/*
 * An effect instanced into a container with a limit; copy defaults to 3.
 */
using System;

namespace STAR.Res
{
    public interface IEffect
    {
        void NewInstance(IEffectContainer who, float limit, Int32 copy = 3);
		void Cleanup();
    }
}
