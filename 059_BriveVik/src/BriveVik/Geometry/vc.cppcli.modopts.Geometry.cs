/*
 * Converts a point transformation into an array transformation, keeps a static, settable
 * ExceptionHandler that starts out null, and flattens paths with Bezier segments into line
 * segments. GetFlattened returns the input itself when no Bezier is found. Otherwise it clones the
 * path, moves it so its bounds start at the origin, flattens it with a tolerance scaled to its
 * size, and moves it back.
 */
using System;
using BriveVik.Geometry;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System.Runtime.InteropServices;


namespace BriveVik.Geometry
{
        
        public class PointArrayFTransformationConversion
        {
                public static PointArrayFTransformation ToPointArrayFTransformation(PointFTransformation pointfTrans)
                {
                        // Builds the result from the Transform member of a new converter wrapping
                        // pointfTrans.
                        return (new PointArrayFTransformation((new PointArrayFTransformationConversion_ToPointArrayFTransformation(pointfTrans)).Transform));
                }
        }

		public class FinalizerExceptionHandling
		{
                        protected static ExceptionHandler m_pExcHandler;

                        static FinalizerExceptionHandling()
                        {
                                m_pExcHandler = null;
                        }
			public static ExceptionHandler Handler {
				get
				{
                                        return (m_pExcHandler);
				}
                                set
                                {
                                        m_pExcHandler = value;
                                }
			}    
                }
}

namespace vc.cppcli.modopts
{
}

internal class GraphicsPathConversion
{
	[return: MarshalAs(UnmanagedType.U1)]
	private static bool ContainsBezier(IGraphicsPath gp)
	{
		byte[] array = gp.PathTypes;
		int i = 0;
		int num = array.Length;
		while (i < num)
		{
			// The low three bits of a path type byte give the point kind, and 3 marks a Bezier
			// point in the GDI+ encoding.
			if (((int)array[i] & 7) == 3)
			{
				return true;
			}
			i++;
		}
		return false;
	}

	public static IGraphicsPath GetFlattened(IGraphicsPath gp)
	{
		if (gp == null)
		{
			throw new ArgumentNullException("gp");
		}
		if (!GraphicsPathConversion.ContainsBezier(gp))
		{
			return gp;
		}
		// Works on a clone, so the caller's path stays unchanged once Bezier content forces
		// flattening.
		gp = (IGraphicsPath)gp.Clone();
		RectangleF bounds;
		Matrix boundsMatrix = new Matrix();
		try
		{
			// The bounds are taken with an identity matrix and a transparent pen.
			bounds = gp.GetBounds(new PathBoundsArgs(boundsMatrix, Pens.Transparent));
		}
		finally
		{
			((IDisposable)boundsMatrix).Dispose();
		}
		float num = (double)bounds.Width <= (double)bounds.Height ? bounds.Height : bounds.Width;
		// The tolerance is 1e-5 of the larger bounding side, but never below 0.0005; a side of
		// 1000 gives 0.01, and a side of 10 gives 0.0001, which is raised to 0.0005.
		float num2 = (0.0005000000237487257 <= (double)num * 9.999999747378752E-06) ? ((float)((double)num * 9.999999747378752E-06)) : 0.0005f;
		Matrix flatMatrix = new Matrix();
		Matrix matrix = null;
		try
		{
			FlattenArgs flat = new FlattenArgs(flatMatrix, num2);
			matrix = new Matrix();
			float dy = -bounds.Y;
			// Flattening runs with the bounds' top-left corner at the origin, and the translation
			// after the finally block moves the path back by the same offset.
			matrix.Translate(-bounds.X, dy, MatrixOrder.Prepend);
			gp.Transform(matrix);
			gp.Flatten(flat);
		}
		finally
		{
			((IDisposable)flatMatrix).Dispose();
			if (matrix != null)
			{
				((IDisposable)matrix).Dispose();
			}
		}
		matrix = new Matrix();
		matrix.Translate(bounds.X, bounds.Y, MatrixOrder.Prepend);
		gp.Transform(matrix);
		if (matrix != null)
		{
			((IDisposable)matrix).Dispose();
		}
		return gp;
	}
}
