/*
 * Entity states, attack sub-states and the enter, update and exit phases of a state. Each enum's
 * first member is zero.
 */
namespace STAR.Entity
{
    public enum State
    {
        None = 0,
        Spawn,
        Ready,
        Fallen,
        Walk,
        Attack,
        Mining,
        MiningBack,
        Destroy,
        Sleep,
        Controlled,
		StopMode,
    }

    public enum StateAttack
    {
        Restricted = 0,
		Stun,
        SkillReady,
        SkillCasting,
        SkillCasted,
		Injuried
    }

    public enum StatePhase
    {
        Enter = 0,
        Update,
        Exit
    }
}
