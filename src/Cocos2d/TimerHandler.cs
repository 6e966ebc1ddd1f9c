/*
 * Timer callback given the elapsed time as a float.
 */
namespace Cocos2d
{
	public delegate void TimerHandler(float elapsed);
}
