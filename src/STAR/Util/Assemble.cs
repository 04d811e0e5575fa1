/*
 * Holds build constants, namely version numbers and details of the build machine, as plain values
 * with no logic.
 */
namespace STAR.Util
{
	public class Assemble
	{
		public const string BUILD_DATE = @"3/21/2012 5:24:05 PM";
		public const int VER_MAJOR = 2;
		public const int VER_SENIOR = 0;
		public const int VER_BUILD = 516;
		public const int VER_VERCODE = 3;
		public const string BUILD_DOMAIN = @"PC-BUILDHOST";
		public const string BUILD_USER = @"Administrator";
	}
}
