/*
 * A mutable two-dimensional float point stored as a value type. It provides component-wise
 * equality, an in-place offset, and two distance helpers that work on squared distances so no
 * square root is needed.
 */
using System;

namespace Cocos2d
{
    internal struct CGPoint
    {
        float _x;
        float _y;

        public CGPoint(float x, float y)
        {
            _x = x;
            _y = y;
        }

        public static bool operator !=(CGPoint left, CGPoint right)
        {
            return (((left.X != right.X) || (left.Y != right.Y)));
        }

        public static bool operator ==(CGPoint left, CGPoint right)
        {
            return ((left.X == right.X) && (left.Y == right.Y));
        }

        /// <summary>
        /// This is true only when both coordinates are exactly zero, which is the same value as
        /// Empty.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (((this.X == 0f) && (this.Y == 0f)));
            }
        }

        public float X
        {
            get
            {
                return this._x;
            }
            set
            {
                this._x = value;
            }
        }

        public float Y
        {
            get
            {
                return this._y;
            }
            set
            {
                this._y = value;
            }
        }

        public override bool Equals(object obj)
        {
            CGPoint ef = (CGPoint)obj;
            return ((this.X == ef.X) && (this.Y == ef.Y));
        }

        /// <summary>
        /// Each coordinate is truncated toward zero and the two are added, so equal points always
        /// hash equal. For example, (1.7, 2.2) gives 1 + 2 = 3, the same as (3, 0).
        /// </summary>
        public override int GetHashCode()
        {
            return (int)this._x + (int)this._y;
        }

        public void Offset(float dx, float dy)
        {
            this._x += dx;
            this._y += dy;
        }

        /// <summary>
        /// The squared offset is compared with dis squared, and the comparison is strict. For (0,0)
        /// against (3,4) with dis 5, this gives 25 &lt; 25, which is false, so a point exactly on
        /// the boundary is out of range.
        /// </summary>
        public bool IsInRange(float dis, CGPoint pos)
        {
            float dx = Math.Abs(X - pos.X);
            float dy = Math.Abs(Y - pos.Y);
            return dx * dx + dy * dy < dis * dis;

        }

        /// <summary>
        /// The result is the squared distance: (0,0) to (3,4) returns 25, not 5. Callers comparing
        /// it to a radius must square that radius.
        /// </summary>
        public float GetDisToPos(CGPoint pos)
        {
            float dx = Math.Abs(X - pos.X);
            float dy = Math.Abs(Y - pos.Y);
            return dx * dx + dy * dy;
        }

        public static readonly CGPoint Empty = new CGPoint(0f, 0f);
    }

}
