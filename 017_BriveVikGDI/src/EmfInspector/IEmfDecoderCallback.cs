/*
 * Declares the callbacks invoked while an EmfPlus file is decoded: one method announces each
 * record type, others report transforms, drawing primitives such as ellipses, paths, text and
 * images, saved states, containers, clipping and comments. Errors arrive through OnError with an
 * ErrorInfo.
 */
namespace BriveVik.GDI.EmfInspector
{
	using BriveVik.Drawing;
	using BriveVik.Drawing.Drawing2D;
	using BriveVik.Drawing.Imaging;
	using System;
	using System.Runtime.InteropServices;


	/// <summary>
	/// Callbacks, die während des Dekodierens der EmfPlus Datei aufgerufen werden.
	/// </summary>
	public interface IEmfDecoderCallback
	{
#pragma warning disable 1591

		void OnBegin(RectangleF contentRectanglePixel, RectangleF outputRectangleMm);
		void OnEnd();
		void OnNewRecord(EmfPlusRecordType recType);
		void OnSetTransform(Matrix m);
		void OnMultiplyTransform(Matrix m, MatrixOrder mo);
		void OnEllipse(Pen p, Brush b, RectangleF frt);
		void OnPie(Pen p, Brush b, RectangleF frt, float startAngle, float sweep);
		void OnRectangle(Pen p, Brush b, RectangleF frt);
		void OnPolyline(Pen p, PointF[] points);
		void OnBezier(Pen p, PointF[] points);
		void OnPolygon(Pen p, Brush b, PointF[] points);
		void OnPath(Pen p, Brush b, IGraphicsPath path);
		void OnText(Brush b, Font f, StringFormat sf, RectangleF frt, string text);
		void OnImage(IImage img, PointF[] dstPoints, RectangleF srcPoints, ImageAttributes attribs);
		void OnSaveState(int saveIndex);
		void OnRestoreState(int saveIndex);

		void OnBeginContainer(int stackIndex, RectangleF srcRect, RectangleF destRect, GraphicsUnit pageUnit);
		void OnEndContainer(int stackIndex);

		void OnSetClip(IRegion rgn, int rgnId, CombineMode cm);

		void OnComment(string s);

		/// <summary>
		/// Marshalled as a single byte, so the returned Boolean crosses interop as a one-byte value
		/// instead of the default four-byte Win32 BOOL.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		Boolean OnError(EmfPlusRecordType recType, ErrorInfo errorInfo);

#pragma warning restore 1591
	}
}
