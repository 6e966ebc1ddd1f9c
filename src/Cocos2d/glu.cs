/*
 * Builds camera matrices for fixed-function GL. Perspective turns a field of view into a frustum,
 * and LookAt multiplies a view rotation and then a translation onto the current matrix.
 */
using System;

namespace Cocos2d
{
	/// <summary>
	/// 其它数学计算类
	/// </summary>
	internal static class glu
	{
		#region 辅助方法
		public static void Perspective(float fovy, float aspect, float zNear, float zFar)
		{
			float top, bottom;
			// Half the vertical angle in radians (fovy in degrees × pi / 360) sets the half-height
			// at the near plane. For example, fovy 60 with zNear 1 gives top ≈ 0.577 and right =
			// 0.577 × aspect.
			float x = zNear * (float)System.Math.Tan(fovy * 3.14159265f / 360.0);

			bottom = -x;
			top = x;

			float right = top * aspect;
			float left = bottom * aspect;

			gl.Frustumf(left, right, bottom, top, zNear, zFar);
		}
		static float episilon = 0.0001f;
		unsafe public static void LookAt(float eyex, float eyey, float eyez, float centerx, float centery,
			float centerz, float upx, float upy, float upz)
		{
			float[] m = new float[16];
			float[] forward = new float[3], side = new float[3], upp = new float[3];

			// Forward points from center to eye. Side is up × forward, and up is then rebuilt as
			// forward × side so the three axes are perpendicular.
			forward[0] = eyex - centerx;
			forward[1] = eyey - centery;
			forward[2] = eyez - centerz;
			float mag = (float)System.Math.Sqrt(forward[0] * forward[0]
			                                    + forward[1] * forward[1] + forward[2] * forward[2]);
			// A vector no longer than episilon is left unnormalised; for example, an eye equal to
			// the center keeps a zero forward vector.
			if (mag > episilon)
			{
				forward[0] /= mag;
				forward[1] /= mag;
				forward[2] /= mag;
			}
			upp[0] = upx;
			upp[1] = upy;
			upp[2] = upz;
			side[0] = upp[1] * forward[2] - upp[2] * forward[1];
			side[1] = -upp[0] * forward[2] + upp[2] * forward[0];
			side[2] = upp[0] * forward[1] - upp[1] * forward[0];

			upp[0] = forward[1] * side[2] - forward[2] * side[1];
			upp[1] = -forward[0] * side[2] + forward[2] * side[0];
			upp[2] = forward[0] * side[1] - forward[1] * side[0];

			mag = (float)System.Math.Sqrt(side[0] * side[0] + side[1] * side[1]
			                              + side[2] * side[2]);
			if (mag > episilon)
			{
				side[0] /= mag;
				side[1] /= mag;
				side[2] /= mag;
			}

			mag = (float)System.Math.Sqrt(upp[0] * upp[0] + upp[1] * upp[1]
			                              + upp[2] * upp[2]);
			if(mag > episilon)
			{
				upp[0] /= mag;
				upp[1] /= mag;
				upp[2] /= mag;
			}
			// The column-major layout makes side, up and forward the rows of the matrix, which is
			// the same rotation gluLookAt builds.
			m[0] = side[0];
			m[4] = side[1];
			m[8] = side[2];
			m[12] = 0.0f;
			
			m[1] = upp[0];
			m[5] = upp[1];
			m[9] = upp[2];
			m[13]=0.0f;
			
			m[2]= forward[0];
			m[6] =forward[1];
			m[10] =forward[2];
			m[14]=0.0f;
			m[3] =0.0f;
			m[7] =0.0f;
			m[11]=0.0f;
			m[15]=1.0f;
			
			// The array is pinned so its address can be passed to the native multiply.
			fixed (float* tm = &m[0])
			{
				gl.MultMatrixf(tm);
			}
			
			// Translating by the negated eye after the rotation moves the eye to the origin.
			gl.Translatef(-eyex, -eyey, -eyez);
		}//LookAt()
		#endregion
	}
}
