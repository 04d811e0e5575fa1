/*
 * Two run directions; Forward is zero, the enum's default.
 */
using UnityEngine;

namespace STAR.Config
{
    public enum ERunDirection
    {
        Forward = 0,
        Backward
    }
}
