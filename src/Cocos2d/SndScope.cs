/*
 * Scope enum whose only value, Process, equals 1.
 */
namespace Cocos2d
{
	public enum SndScope
	{
		Process = 1,
	}
}
