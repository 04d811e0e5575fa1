/*
 * Three buff kinds; PROPERTY is zero, the default.
 */
namespace STAR.Entity
{
    public enum EBuffType
    {
		PROPERTY = 0,
		PERIOD,
		STUN
    }
}
