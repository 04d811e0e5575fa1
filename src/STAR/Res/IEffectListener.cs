/*
 * Receives the effect through OnEffectAttached once it has been attached.
 */
using UnityEngine;

namespace STAR.Res
{
    public interface IEffectListener
    {
        void OnEffectAttached(IEffect effect);
    }
}
