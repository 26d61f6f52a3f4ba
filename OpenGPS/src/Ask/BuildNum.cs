/*
 * Exposes a fixed build number as a compile-time string constant.
 */
namespace Ask
{
	class BuildNum
	{
		public const string BUILDNUM="53";
	}
}
