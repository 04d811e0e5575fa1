/*
 * Walk layer bit flags; All, 0x07, combines all three layers.
 */
using System;

namespace STAR.Entity
{
    [Flags]
    public enum EWalkFlags
    {
        Ground = 0x01,
        Air = 0x02,
        Underground = 0x04,
        All = Ground | Air | Underground
    }
}
