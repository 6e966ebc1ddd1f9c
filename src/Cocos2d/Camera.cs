/*
 * Holds a camera's eye position, look-at point and up vector as separate floats; each setter
 * replaces all three components of one vector and raises Dirty, which only an explicit assignment
 * to Dirty clears, so a user can tell when the view must be rebuilt.
 */
namespace Cocos2d
{
    /// <summary>
    /// 关于相机设置
    /// </summary>
    class Camera
    {
        float eyeX;
        float eyeY;
		float eyeZ;

        float centerX;
        float centerY;
		float centerZ;

        float upX;
        float upY;
        float upZ;

        public static float ZEye
        {
            // Scales with the window height: a 480-high window gives 480 / 1.1566, about 415.
            get { return Director.Instance.WindowSize.Height / 1.1566f;  }
        }

        bool dirty = false;

        public bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }

        /// <summary>
        /// 设置相机的坐标
        /// </summary>
        public void SetEye(float x,float y,float z)
        {
            eyeX = x;
            eyeY = y;
            eyeZ = z;

            Dirty = true;
        }

        /// <summary>
        /// 设置相机看向的方向（世界坐标下）
        /// </summary>
        public void SetCenter(float x, float y, float z)
        {
            centerX = x;
            centerY = y;
            centerZ = z;

            Dirty = true;
        }

        public void SetUp(float x, float y, float z)
        {
            upX = x;
            upY = y;
            upZ = z;

            Dirty = true;
        }
    }
}
