/*
 * Passes at random with probability rate, comparing Unity's random value against it on each Check.
 */
using System;
using UnityEngine;

namespace STAR.AI
{
    public class SCRandom : ISimpleCondition
    {
        public float rate;
        public SCRandom(float rate)
        {
            this.rate = rate;
        }
        #region ISimpleCondition implementation
        public bool Check()
        {
            // Random.value lies in [0, 1], so rate 0 never passes and a rate above 1 always
            // passes.
            return UnityEngine.Random.value < rate;
        }
        #endregion
    }
}
