/*
 * Keeps a per-target list of running actions and advances them once per scheduler tick. The single
 * instance registers its Tick with the Scheduler when it is constructed. AddAction groups actions
 * into one ActionElement per node and starts each action as it is added; Tick then steps every
 * action of each unpaused group. Nodes flip a group's paused flag through PauseAllActionsForTarget
 * and ResumeAllActionsForTarget as they exit and enter. Every public method finds its group
 * through the same linear search in GetActionElement.
 */
using System;
using System.Collections.Generic;

namespace Cocos2d
{
    /// <summary>
    /// Pairs one target node with its actions; the paused flag applies to the whole group, not to
    /// single actions.
    /// </summary>
    class ActionElement
    {
        public List<Action> actions;
        public CocosNode target;
        public bool paused;
    }


    class ActionManager
    {
        /// <summary>
        /// Created on first use of the type, and that construction also registers the timer below
        /// with the Scheduler.
        /// </summary>
        static ActionManager instance = new ActionManager();
        List<ActionElement> actionElements = new List<ActionElement>(30);
           
        private ActionManager()
        {
            // The timer gets no interval, so Interval stays 0 and Fire calls Tick on every
            // scheduler tick. The first call passes 0, because Fire only starts adding dt from its
            // second call.
            Scheduler.Instance.ScheduleTimer(new CocosTimer(this, new TimerHandler(Tick)));
        }

        public static ActionManager Instance
        {
            get { return instance; }
        }

        public void PauseAllActionsForTarget(CocosNode target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            int index = GetActionElement(target);
            if (index != -1)
            {
                actionElements[index].paused = true;
            }
        }

        public void ResumeAllActionsForTarget(CocosNode target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            int index = GetActionElement(target);
            if (index != -1)
            {
                actionElements[index].paused = false;
            }
        }

        public void AddAction(Action action, CocosNode target, bool paused)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            ActionElement actionElement;
            int index = GetActionElement(target);
            if (index == -1)
            {
                actionElement = new ActionElement();
                actionElement.actions = new List<Action>();
                actionElement.target = target;
                // The paused argument counts only when a new group is created. Adding to an
                // existing group keeps its current flag, so passing false here does not resume a
                // paused group.
                actionElement.paused = paused;
                actionElements.Add(actionElement);
            }
            else
            {
                actionElement = actionElements[index];
            }

            actionElement.actions.Add(action);

            // Target is assigned before Start is called, and RemoveAction later finds the group
            // through this same Target.
            action.Target = target;
            action.Start();
        }

        public void RemoveAllActions()
        {
            // Drops every group without calling Stop on any action.
            actionElements.Clear();
        }

        public void RemoveAllActionsFromTarget(CocosNode target)
        {
            if( target == null )
            {
                return;
            }

            int index = GetActionElement(target);
            if (index != -1)
            {
                actionElements.RemoveAt(index);
            }
        }

        public void RemoveAction(Action action)
        {
            if( action == null )
            {
                return;
            }

            ActionElement actionElement;
            // The group is looked up under the action's current Target. The action is taken out of
            // the list without Stop being called.
            int index = GetActionElement(action.Target);
            if (index != -1)
            {
                actionElement = actionElements[index];
                actionElement.actions.Remove(action);
            }
        }

        public void RemoveActionByTag(int tag, CocosNode target)
        {
        }

        public Action GetActionByTag(int tag, CocosNode target)
        {
            return null;
        }

        public int NumberOfRunningActionsInTarget(CocosNode target)
        {
            int index = GetActionElement(target);
            if (index != -1)
            {
                return actionElements[index].actions.Count;
            }

            return 0;
        }

        private int GetActionElement(CocosNode target)
        {
            // Linear scan over all groups. A result of -1 means the node has no group, which
            // callers treat as nothing to do or as zero actions.
            for (int i = 0; i < actionElements.Count; i++)
            {
                if (actionElements[i].target.Equals(target))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Paused targets are skipped entirely. A finished action is stopped and removed, and once a
        /// target has no actions left, its element is dropped. A later AddAction then creates a
        /// fresh element with a new paused flag.
        /// </summary>
        private void Tick(float dt)
        {
            for (int i = 0; i < actionElements.Count; i++)
            {
                ActionElement actionElement = actionElements[i];
                if (actionElement.paused )
                {
                    continue;
                }

                for (int j = 0; j < actionElement.actions.Count; j++)
                {
                    actionElement.actions[j].Step(dt);

                    if( actionElement.actions[j].IsDone() )
                    {
                        // Stop is called while the action is still in the list, before it is
                        // removed.
                        actionElement.actions[j].Stop();
                        // RemoveAt(j--) makes the loop revisit index j, which now holds the next
                        // action. With [a, b, c] and a finished at j = 0, j becomes -1 and the
                        // increment brings it back to 0, so b is still stepped this tick.
                        actionElement.actions.RemoveAt(j--);
                        if( actionElement.actions.Count == 0 )
                        {
                            actionElements.Remove(actionElement);
                            // i-- does the same for the outer loop, so the group that slid into
                            // slot i is not skipped.
                            i--;
                        }
                    }
                }
            }
        }
    }
}
