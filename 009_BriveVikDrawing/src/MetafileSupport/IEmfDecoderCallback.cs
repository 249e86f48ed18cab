/*
 * Receives a played metafile's content as a series of calls: the start and end of playback, a
 * notice for each new record, and then transform changes, shape, path, text and image drawing,
 * saved states and containers keyed by index, clipping, comments and errors.
 */
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing.MetafileSupport
{
    public interface IEmfDecoderCallback
    {
        /// <summary>
        /// Content bounds come in pixels and the output area in millimetres, as the parameter names
        /// mark.
        /// </summary>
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
        void OnChars(Brush b, Font f, GlyphPosition[] glyphPositions, Matrix matrix);
        void OnImage(IImage img, PointF[] dstPoints,
                     RectangleF srcPoints,
                     ImageAttributes attribs);
        void OnSaveState(int saveIndex);
        void OnRestoreState(int saveIndex);
        void OnBeginContainer(int stackIndex, RectangleF srcRect, RectangleF destRect, GraphicsUnit pageUnit);
        void OnEndContainer(int stackIndex);
        void OnSetClip(IRegion rgn, int rgnId, CombineMode cm);
        void OnComment(string s);
        /// <summary>
        /// The only callback that returns a value; its bool result goes back to the caller for the
        /// record type that failed.
        /// </summary>
        bool OnError(EmfPlusRecordType recType, ErrorInfo errorInfo);
    }
}
