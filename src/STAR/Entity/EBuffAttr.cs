/*
 * A two-valued buff attribute; GOOD is zero, the default.
 */
namespace STAR.Entity
{
    public enum EBuffAttr
    {
		GOOD = 0,
		EVIL
    }
}
