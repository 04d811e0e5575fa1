/*
 * Entity kind bit flags that combine with bitwise or.
 */
using System;

namespace STAR.Entity
{
    [Flags]
    public enum EEntityTypeFlags
    {
        None = 0,
        NPC = 0x01,
        Hero = 0x02,
        Machine = 0x04,
        Building = 0x08,
        Mine = 0x10,
        Home = 0x20,
        Epic = 0x40,
        Ancient = 0x80,
        SP_Zombie = 0x100,
        SP_Summoned = 0x200,
        SP_AlreadyRecycled = 0x400,
        EX_DummyContainer = 0x800,
        /// <summary>
        /// All is 0xFF, the eight basic kinds, and excludes every SP_ and EX_ bit.
        /// </summary>
        All = NPC | Hero | Machine | Building |
                Mine | Home | Epic | Ancient,
        /// <summary>
        /// The value is 0x500: the zombie and already-recycled bits together.
        /// </summary>
        SPC_CantRecycle = SP_AlreadyRecycled | SP_Zombie
    }
}
