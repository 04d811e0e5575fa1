/*
 * Force bit flags; All, 0x07, combines neutral, friend and enemy.
 */
using System;

namespace STAR.Player
{
    [Flags]
    public enum ForceFlags
    {
        Neutral = 0x01,
        Friend  = 0x02,
        Enemy   = 0x04,
        All     = Neutral | Friend | Enemy
    }
}
