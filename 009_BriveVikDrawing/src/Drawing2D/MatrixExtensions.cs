using System;

namespace BriveVik.Drawing.Drawing2D {
	/// <summary>
	/// Extension helpers that read rotation, scale and translation from a 2x3 matrix whose elements
	/// are M11, M12, M21, M22, dx, dy.
	/// </summary>
	public static class MatrixExtensions {
		public enum RotationResultUnit {
			Degree,
			Radian
		}

		/// <summary>
		/// get the rotational angle of a 2x3 matrix
		/// </summary>
		/// <param name="resultUnit">specifies the unit of the result.</param>
		public static float GetRotation(this Matrix m,RotationResultUnit resultUnit) {
			if(m==null) throw new ArgumentNullException("m");
			// Atan2 keeps the quadrant, so the result lies in (-pi, pi]; a pure 90 degree rotation
			// has M11=0, M12=1 and gives pi/2.
			double rot=Math.Atan2(m.M12,m.M11);	// rotational angle in radians
			if(resultUnit==RotationResultUnit.Degree) rot=rot*180/Math.PI;
			return (float)rot;
		}

		/// <summary>
		/// get the horizontal scaling factor of a 2x3 matrix
		/// </summary>
		public static float GetScaleX(this Matrix m) {
			if(m==null) throw new ArgumentNullException("m");
			// no rotation or shear => m11 is the scaling factor
			if(m.M12==0 && m.M21==0) return m.M11;
			// euclidean norm of first matrix row (width scaling)
			double scaleX=Math.Sqrt(m.M11*m.M11+m.M12*m.M12);	// assume there is no negative scaling
			return (float)scaleX;
		}

		/// <summary>
		/// get the vertical scaling factor of a 2x3 matrix
		/// </summary>
		public static float GetScaleY(this Matrix m) {
			if(m==null) throw new ArgumentNullException("m");
			// no rotation or shear => m22 is the scaling factor
			if(m.M12==0 && m.M21==0) return m.M22;
			// euclidean norm of second matrix row (height scaling)
			double scaleY=Math.Sqrt(m.M21*m.M21+m.M22*m.M22);	// assume there is no negative scaling
			return (float)scaleY;
		}

		/// <summary>
		/// get the average scaling factor of a 2x3 matrix
		/// </summary>
		public static float GetScaleAvg(this Matrix m) {
			if(m==null) throw new ArgumentNullException("m");
			// no rotation or shear => average of m11 and m22
			if(m.M12==0 && m.M21==0) return ( Math.Abs(m.M22)+Math.Abs(m.M11) )/2;
			// euclidean norm of first matrix row (width scaling)
			double scaleX=Math.Sqrt(m.M11*m.M11+m.M12*m.M12);	// assume there is no negative scaling
			// euclidean norm of second matrix row (height scaling)
			double scaleY=Math.Sqrt(m.M21*m.M21+m.M22*m.M22);	// assume there is no negative scaling
			return (float)((scaleY+scaleX)/2);
		}

		/// <summary>
		/// is the image mirrored on the y axis ?
		/// </summary>
		public static bool IsYMirrored(this Matrix m) {
			if(m==null) throw new ArgumentNullException("m");
			// Only an axis-aligned matrix can give a negative value, because a rotated or sheared
			// one goes through the norm in GetScaleY.
			return GetScaleY(m)<0;
		}

		/// <summary>
		/// is the image rotated (ie not axis aligned) ?
		/// </summary>
		public static bool IsRotated(this Matrix mx,float fEpsilon=0) {
#pragma warning disable CA1416
            // Elements[1] and Elements[2] are M12 and M21; with the default epsilon of 0, any
            // nonzero shear also counts as rotated.
            return Math.Abs(mx.Elements[1])>fEpsilon || Math.Abs(mx.Elements[2])>fEpsilon;
#pragma warning restore CA1416
        }

		/// <summary>
		/// horizontal movement of the image
		/// </summary>
		public static float GetTranslationX(this Matrix m) {
			if(m==null) throw new ArgumentNullException("m");
#pragma warning disable CA1416
            return m.Elements[4];
#pragma warning restore CA1416
        }

		/// <summary>
		/// vertical movement of the image
		/// </summary>
		public static float GetTranslationY(this Matrix m) {
			if(m==null) throw new ArgumentNullException("m");
#pragma warning disable CA1416
            return m.Elements[5];
#pragma warning restore CA1416
        }

		/// <summary>
		/// create isotropic transform
		/// </summary>
		public static Matrix GetIsotropicMatrix(this Matrix m) {
			if(m==null) throw new ArgumentNullException("m");
#pragma warning disable CA1416
            // The smaller diagonal element becomes the single scale, so M11=2, M22=3 gives 2 on
            // both axes; off-diagonal and translation elements are kept.
            float fScale=Math.Min(m.Elements[0],m.Elements[3]);
			Matrix mx=new Matrix(fScale,m.Elements[1],m.Elements[2],fScale, m.Elements[4], m.Elements[5]);
#pragma warning restore CA1416
            return mx;
		}

		/// <summary>
		/// matrix with no scaling and no rotation, ie translation only
		/// </summary>
		public static bool IsTranslation(this Matrix m) {
			if(m==null) throw new ArgumentNullException("m");
#pragma warning disable CA1416
            float[] elements=m.Elements;
#pragma warning restore CA1416
            // Translation is not checked, so the identity matrix also passes.
            return elements[0]==1 &&
				elements[1]==0 &&
				elements[2]==0 &&
				elements[3]==1;
		}

		static float Straighten(float value,float normValue,float diff,ref bool changed) {
			// A value is snapped only when it lies within diff of its target and is not already
			// equal to it; only a snap sets changed.
			if(Math.Abs(value-normValue)>diff) return value;
			if(value==normValue) return value;
			changed=true;
			return normValue;			
		}
		/// <summary>
		/// remove close-to-integer rounding errors
		/// </summary>
		public static Matrix Straighten(Matrix m,float diff=0.00001f) {
#pragma warning disable CA1416
            float[] elements=m.Elements;
#pragma warning restore CA1416
            bool changed=false;
			// Diagonal elements snap towards 1 and all others towards 0, so with the default diff
			// 0.99999 becomes 1 and 0.000005 becomes 0.
			elements[0]=Straighten(elements[0],1f,diff,ref changed);
			elements[1]=Straighten(elements[1],0f,diff,ref changed);
			elements[2]=Straighten(elements[2],0f,diff,ref changed);
			elements[3]=Straighten(elements[3],1f,diff,ref changed);
			elements[4]=Straighten(elements[4],0f,diff,ref changed);
			elements[5]=Straighten(elements[5],0f,diff,ref changed);
			// When nothing snapped, the same instance comes back, so the caller cannot assume it
			// owns a new matrix.
			if(!changed) return m;
			return new Matrix(elements[0],elements[1],elements[2],elements[3],elements[4],elements[5]);
		}
    }
}
