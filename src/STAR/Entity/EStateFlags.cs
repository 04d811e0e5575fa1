/*
 * Entity state bit flags. No member is zero, so default(EStateFlags) names no state. All is 0x1FF
 * and sets every listed flag.
 */
using System;

namespace STAR.Entity
{
    [Flags]
    public enum EStateFlags
    {
        Normal      = 0x01,
        Invisible   = 0x02,
        Invincible  = 0x04,
        Pinned      = 0x08,
        Fallen      = 0x10,
        Mining		= 0x20,
		Stun		= 0x40,
		Sleep		= 0x80,
		Destroy		= 0x100,
        All         = Normal | Invisible | Invincible | Pinned | Fallen | Mining | Stun | Sleep | Destroy
    }
}
