/*
 * Exception that records which drawing backend failed. The two factory methods turn a native
 * technology code into DrawingTechnologies and pass it, with either an inner exception or a
 * message, to an internal constructor that stores it for the Technology property.
 */
using System;
using BriveVik.Drawing.Interop.Internal;

namespace BriveVik.Drawing.Interop
{
	public class GraphicsException : InvalidOperationException
	{
		/// <summary>
		/// Typed as a plain Enum, so callers receive the boxed DrawingTechnologies value and must
		/// cast it back.
		/// </summary>
		public Enum Technology => _technology;

		public static Exception CreateException(Exception innerException, BriteRo.IGraphics.Technologies technology)
		{
			DrawingTechnologies theTech;
			// Technologies.None maps to Gdi, and any code not listed here becomes Invalid instead
			// of throwing.
			switch (technology)
			{
				case BriteRo.IGraphics.Technologies.None: theTech = DrawingTechnologies.Gdi; break;
				case BriteRo.IGraphics.Technologies.GdiPlus: theTech = DrawingTechnologies.GdiPlus; break;
				case BriteRo.IGraphics.Technologies.Direct2D_Software: theTech = DrawingTechnologies.D2DSoftware; break;
				case BriteRo.IGraphics.Technologies.WriteThrough: theTech = DrawingTechnologies.WriteThrough; break;
				default: theTech = DrawingTechnologies.Invalid; break;
			}
			return new GraphicsException(innerException, theTech);
		}

		public static Exception CreateException(string message, BriteRo.IGraphics.Technologies technology)
		{
			DrawingTechnologies theTech;
			switch (technology)
			{
				case BriteRo.IGraphics.Technologies.None: theTech = DrawingTechnologies.Gdi; break;
				case BriteRo.IGraphics.Technologies.GdiPlus: theTech = DrawingTechnologies.GdiPlus; break;
				case BriteRo.IGraphics.Technologies.Direct2D_Software: theTech = DrawingTechnologies.D2DSoftware; break;
				case BriteRo.IGraphics.Technologies.WriteThrough: theTech = DrawingTechnologies.WriteThrough; break;
				default: theTech = DrawingTechnologies.Invalid; break;
			}
			return new GraphicsException(message, theTech);
		}

		/// <summary>
		/// The message is read from innerExc, so innerExc must not be null.
		/// </summary>
		internal GraphicsException(Exception innerExc, DrawingTechnologies technology)
			: base(innerExc.Message, innerExc)            // Call the parent class constructor
		{
			_technology = technology;
		}

		internal GraphicsException(string s, DrawingTechnologies technology) : base(s)
		{
			_technology = technology;
		}
		/// <summary>
		/// Both constructors overwrite this default.
		/// </summary>
		private DrawingTechnologies _technology = DrawingTechnologies.Invalid;
	}
}
