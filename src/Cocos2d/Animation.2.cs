/*
 * Steps a value of type T toward a goal, one call of Animate per frame. The linear animation moves
 * Current by the share of the remaining gap to Target that matches the share of TimeLeft this step
 * uses, so Current lands on Target when TimeLeft reaches zero. The deceleration animation shortens
 * Current by DecelerationRate per call, keeping its direction, until it snaps to a new T().
 */
namespace Cocos2d
{
    abstract class Animation<T>
    {
        public T Current
        {
            get;
            set;
        }

        public abstract T Animate(float timeStep);
    }

    class LinearAnimation<T> : Animation<T>
    where T:IAnimatable<T, float>
    {
        public T Target
        {
            get;
            set;
        }

        public float TimeLeft
        {
            get;
            set;
        }

        public override T Animate(float timeStep)
        {
            // The gap is measured again from Current on each call, so each step covers a share of
            // what is left, not of the starting distance.
            T vector = Target.Subtract(Current);

            if (timeStep < 0)
            {
                timeStep = 0;
            }

            // Clamping to TimeLeft keeps percent at or below 1, so Current never passes Target.
            // Example: TimeLeft 2 and step 0.5 give percent 0.25 and leave TimeLeft at 1.5;
            // another 0.5 then covers a third of the gap left.
            if (timeStep > TimeLeft)
            {
                timeStep = TimeLeft;
            }

            // With no time left, Current goes the whole way to Target.
            float percent = TimeLeft > 0 ? timeStep / TimeLeft : 1;

            TimeLeft -= timeStep;

            vector = vector.Scale(percent);
            Current = Current.Add(vector);

            return Current;
        }
    }

    class Vector3fAnimation : LinearAnimation<Vector3f>
    {
        
    }

    class DecelerationAnimation<T> : Animation<T>
    where T:IAnimatable<T, float>, new()
    {
        private float myDecelerationRate = 1f;

        public float DecelerationRate
        {
            get
            {
                return myDecelerationRate;
            }
            set
            {
                if (value <= 0)
                {
                    throw new System.ArgumentException("Deceleration rate must be greater than 0");
                }

                myDecelerationRate = value;
            }
        }

        public override T Animate(float timeStep)
        { 
            float length = Current.LengthSquare;

            // A zero length returns early, which also keeps the 1 / actualLength below from
            // dividing by zero.
            if (length == 0)
            {
                return Current;   
            }

            float actualLength = (float)System.Math.Sqrt(length);
            T resultVector = Current.Scale(1 / actualLength);
            // Current's unit direction is scaled to DecelerationRate, so the same length comes off
            // on every call, whatever timeStep is.
            T subtractVector = resultVector.Scale(myDecelerationRate);

            // If the next cut would pass zero, the value snaps to new T(). Example: length 0.5
            // with rate 1 gives new T().
            if (subtractVector.LengthSquare > Current.LengthSquare)
            {
                T ret = new T();
                Current = ret;

                return ret;
            }
            else
            {
                Current = Current.Subtract(subtractVector);
            }

            return Current;
        }
    }
}
