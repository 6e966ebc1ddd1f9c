/*
 * Drives timed callbacks from one external Tick per frame. Scheduler keeps the active timers plus
 * two pending lists. ScheduleTimer and UnscheduleTimer only edit the pending lists, and Tick
 * applies removals, then additions, before firing every active timer with the scaled delta.
 * CocosTimer adds up those deltas and calls its handler once at least Interval has built up.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cocos2d
{
    class CocosTimer
    {
        public CocosTimer(object target, TimerHandler handler)
        {
            this.Target = target;
            this.Handler = handler;
            // -1 marks a timer that has not been fired yet.
            this.Elapsed = -1;
        }

        public CocosTimer(object target, TimerHandler handler, float interval)
        {
            this.Target = target;
            this.Handler = handler;
            this.Interval = interval;
            this.Elapsed = -1;
        }

        public object Target
        {
            get;
            private set;
        }

        public TimerHandler Handler
        {
            get;
            private set;
        }

        public float Interval          
        {
            get;
            private set;
        }

        public float Elapsed
        {
            get;
            private set;
        }

        public void Fire(float dt)
        {
            // The first call only resets Elapsed to 0, so the frame in which the timer starts adds
            // nothing. With Interval 0.5 and dt 0.2, Elapsed goes 0, 0.2, 0.4, 0.6, and the
            // handler receives 0.6 on the fourth call.
            if( this.Elapsed == -1 )
            {
                this.Elapsed = 0;
            }
            else
            {
                this.Elapsed += dt;
            }

            if( this.Elapsed >= this.Interval )
            {
                Handler(this.Elapsed);
                
                // Elapsed is reset to 0 rather than reduced by Interval, so the 0.1 overshoot in
                // that example is dropped.
                this.Elapsed = 0;
            }
        }
    }

    /// <summary>
    /// Scheduler is responsible for triggering the scheduled callbacks.
    /// 
    /// It is working in an Singleton.
    /// </summary>
    class Scheduler
    {
        static Scheduler instance = new Scheduler();

        List<CocosTimer> scheduledTimers = new List<CocosTimer>(50);
        List<CocosTimer> timersToRemove = new List<CocosTimer>(20);
        List<CocosTimer> timersToAdd = new List<CocosTimer>(20);

        float timeScale = 1.0f;

        private Scheduler() { }

        public static Scheduler Instance
        {
            get { return instance; }
        }

        public float TimeScale
        {
            get { return this.timeScale; }
            set { this.timeScale = value; }
        }

        public void ScheduleTimer(CocosTimer t)
        {
            if( t == null)
            {
                throw new ArgumentNullException("t");
            }

            // Scheduling a timer that is waiting to be removed only cancels the removal, so the
            // timer stays active.
            if( timersToRemove.Contains(t) )
            {
                timersToRemove.Remove(t);
                return;
            }

            if( scheduledTimers.Contains(t) || timersToAdd.Contains(t) )
            {
                // A timer that is already active or pending addition cannot be scheduled twice;
                // the exception thrown is ArithmeticException.
                throw new ArithmeticException("Scheduler already scheduled the timer");
            }

            timersToAdd.Add(t);
        }

        public void UnscheduleTimer(CocosTimer t)
        {
            if (t == null)
            {
                throw new ArgumentNullException("t");
            }

            // A timer still pending addition is dropped here and never fires.
            if (timersToAdd.Contains(t))
            {
                timersToAdd.Remove(t);
                return;
            }

            if (scheduledTimers.Contains(t) == false)
            {
                // A timer that is neither pending nor active throws here.
                throw new ArgumentException("Scheduled timer is not found");
            }

            timersToRemove.Add(t);
        }

        public void UnscheduleAllTimers()
        {
            timersToAdd.Clear();
            timersToRemove.Clear();

            scheduledTimers.Clear();
        }

        public void Tick(float dt)
        {
            if (this.TimeScale != 1.0f)
            {
                // TimeScale stretches time for every timer: at 2, a dt of 0.016 becomes 0.032.
                dt *= this.TimeScale;
            }

            // Pending changes are applied before any timer fires, so a timer scheduled during one
            // Tick first fires on the next.
            if (timersToRemove.Count > 0)
            {
                foreach (CocosTimer t in timersToRemove)
                {
                    scheduledTimers.Remove(t);
                }

                timersToRemove.Clear();
            }

            if (timersToAdd.Count > 0)
            {
                foreach (CocosTimer t in timersToAdd)
                {
                    scheduledTimers.Add(t);
                }

                timersToAdd.Clear();
            }

            // The indexed loop re-reads Count on each pass.
            for (int i = 0; i < scheduledTimers.Count; i++)
            {
                scheduledTimers[i].Fire(dt);
            }
        }
    }
}
