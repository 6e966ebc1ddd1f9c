/*
 * Base of every action: it holds the target node and a tag, which defaults to -1. Each hook is a
 * no-op, and IsDone reports true unless a subclass overrides it.
 */
using System;

namespace Cocos2d
{

	internal class Action
	{
		public Action ()
		{
			Tag = -1;
		}
		public Action (Action a)
		{
			Target = a.Target;
			Tag = a.Tag;
		}

		public CocosNode Target { get; set; }
		public int Tag { get; set; }

		public virtual void Start ()
		{
		}
		
		public virtual void Stop ()
		{
		}

		public virtual bool IsDone ()
		{
			return true;
		}
		
		public virtual void Step (float dt)
		{
		}
		
		public virtual void Update (float time)
		{
		}

	
	}
}
