/*
 * Turns the EMF+ records of a metafile into calls on a drawing callback. Start reports the header
 * bounds, then Graphics.EnumerateMetafile feeds each record through EnumerateRecord and PlayRecord
 * into DecodeRecord, and OnEnd closes the run. Object records fill a table keyed by the low flag
 * byte, and drawing records look up their pens, brushes, paths, regions, images and fonts there,
 * so an object must be defined before the records that use it. World and page transforms are
 * tracked here and combined for each OnSetTransform, with snapshots taken under the index of Save
 * and BeginContainer. A record error goes to OnError, whose answer decides whether decoding
 * continues.
 */
namespace BriveVik.GDI.EmfInspector
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using System.Text;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Drawing2D;
	using BriveVik.Drawing.Imaging;
	using BriveVik.Drawing.Text;
	using Callback = BriveVik.Drawing.MetafileSupport.IEmfDecoderCallback;
	using DecoderErrorInfo = BriveVik.Drawing.MetafileSupport.ErrorInfo;
	using GlyphPosition = BriveVik.Drawing.MetafileSupport.GlyphPosition;
	using SD = System.Drawing;

	/// <summary>
	/// Decodes the EMF+ records of a metafile and reports them to the callback: objects (pens,
	/// brushes, paths, regions, images, fonts, string formats) are kept in the object table, the
	/// drawing, transform, state and clip records are handed on with those objects. The records
	/// are read through Graphics.EnumerateMetafile; plain EMF records are only announced
	/// (OnNewRecord).
	/// </summary>
	public class EmfDecoder
	{
		#region Members
		/// <summary>
		/// The metafile being decoded; its header supplies the bounds and the starting resolution
		/// in Start.
		/// </summary>
		private readonly SD.Imaging.Metafile m_metafile;
		/// <summary>
		/// Receives every decoded record; its OnError result decides whether a failed record stops
		/// decoding.
		/// </summary>
		private readonly Callback m_callback;
		/// <summary>
		/// Builds the paths, regions and bitmaps made from record data.
		/// </summary>
		private readonly IDrawingFactory m_factory;
		/// <summary>
		/// Only used as the target of EnumerateMetafile, which drives the record loop.
		/// </summary>
		private readonly SD.Graphics m_graphics;

		/// <summary>EMF+ object table (ids 0 to 63).</summary>
		private readonly Dictionary<int, object> m_objects = new Dictionary<int, object>();

		/// <summary>Object split over several EmfPlusObject records (continue bit).</summary>
		private MemoryStream m_continuedObject;
		/// <summary>
		/// Size announced by the first chunk; the buffer is complete once its length reaches this
		/// value.
		/// </summary>
		private int m_continuedObjectTotal;

		/// <summary>World transform of the records and the page transform (unit, scale).</summary>
		private Matrix m_world = new Matrix();
		/// <summary>
		/// The page transform starts as one pixel per unit, which gives an identity scale in
		/// ReportTransform.
		/// </summary>
		private GraphicsUnit m_pageUnit = GraphicsUnit.Pixel;
		private float m_pageScale = 1f;
		/// <summary>
		/// 96 dpi until the metafile header or an EMF+ header record supplies a positive value.
		/// </summary>
		private float m_dpiX = 96f;
		private float m_dpiY = 96f;

		/// <summary>
		/// Snapshots keyed by the index of Save and BeginContainer; reusing an index overwrites the
		/// earlier snapshot.
		/// </summary>
		private readonly Dictionary<int, SavedTransform> m_savedTransforms = new Dictionary<int, SavedTransform>();

		/// <summary>An error the callback did not handle; thrown once the enumeration stopped.</summary>
		private Exception m_unhandledError;
		#endregion

		/// <summary>
		/// Holds only the transform part of a saved state; the clip and all other state are left to
		/// the callback.
		/// </summary>
		private class SavedTransform
		{
			public Matrix World;
			public GraphicsUnit PageUnit;
			public float PageScale;
		}

		#region Record flags
		/// <summary>
		/// These masks apply to the 16-bit record flags; 0x2000 and 0x8000 each mean different
		/// things depending on the record type, so only the case handling that record decides which
		/// constant applies.
		/// </summary>
		private const int FlagCompressed = 0x4000;   // 'C': int16 coordinates
		private const int FlagRelative = 0x0800;     // 'P': relative points
		private const int FlagSolidColor = 0x8000;   // 'S': brush given as colour
		private const int FlagClosed = 0x2000;       // 'L' of DrawLines
		private const int FlagWinding = 0x2000;      // 'W' of FillClosedCurve
		private const int FlagAppend = 0x2000;       // 'A' of the transform records
		private const int FlagContinue = 0x8000;     // continue bit of EmfPlusObject
		#endregion

		/// <summary>
		/// Every argument is required, so a null one fails here rather than at the first record.
		/// </summary>
		public EmfDecoder(SD.Imaging.Metafile metafile, Callback callback, IDrawingFactory drawingFactory, SD.Graphics graphics)
		{
			if (metafile == null)
			{
				throw new ArgumentNullException(nameof(metafile));
			}
			if (callback == null)
			{
				throw new ArgumentNullException(nameof(callback));
			}
			if (drawingFactory == null)
			{
				throw new ArgumentNullException(nameof(drawingFactory));
			}
			if (graphics == null)
			{
				throw new ArgumentNullException(nameof(graphics));
			}
			m_metafile = metafile;
			m_callback = callback;
			m_factory = drawingFactory;
			m_graphics = graphics;
		}

		/// <summary>
		/// Decodes the whole metafile: OnBegin, the records, OnEnd. An error the callback does not
		/// handle (OnError returns false) stops the decoding and is thrown.
		/// </summary>
		public void Start()
		{
			SD.Imaging.MetafileHeader header = m_metafile.GetMetafileHeader();
			// Resolutions of zero or less are ignored, so the conversions below and in
			// GetUnitFactor divide only by positive values.
			if (header.DpiX > 0) m_dpiX = header.DpiX;
			if (header.DpiY > 0) m_dpiY = header.DpiY;
			SD.Rectangle bounds = header.Bounds;
			var contentPixel = new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height);
			// Pixel bounds become millimetres at 25.4 mm per inch divided by dots per inch, e.g. a
			// width of 960 pixels at 96 dpi gives 254 mm.
			var outputMm = new RectangleF(
				(float)(bounds.X * 25.4 / m_dpiX), (float)(bounds.Y * 25.4 / m_dpiY),
				(float)(bounds.Width * 25.4 / m_dpiX), (float)(bounds.Height * 25.4 / m_dpiY));

			m_callback.OnBegin(contentPixel, outputMm);

			// The delegate is held in a local so GC.KeepAlive below can keep it reachable while
			// native enumeration calls back into it.
			SD.Graphics.EnumerateMetafileProc proc = EnumerateRecord;
			try
			{
				// Records reach EnumerateRecord in file order; a false return from it ends the
				// enumeration.
				m_graphics.EnumerateMetafile(m_metafile, new SD.Point(0, 0), proc);
			}
			catch (Exception ex) when (ex is NotImplementedException || ex is NotSupportedException)
			{
				// The runtime cannot enumerate metafile records (Mono's System.Drawing/libgdiplus).
				var info = new DecoderErrorInfo { Error = ex };
				// When the callback accepts this error, decoding goes on to OnEnd without any
				// records having been decoded.
				if (!m_callback.OnError(EmfPlusRecordType.Header, info))
				{
					throw;
				}
			}
			GC.KeepAlive(proc);

			// A record error the callback refused is rethrown with its original stack trace once
			// enumeration has unwound; OnEnd is then skipped.
			if (m_unhandledError != null)
			{
				ExceptionDispatchInfo.Capture(m_unhandledError).Throw();
			}
			m_callback.OnEnd();
		}

		private bool EnumerateRecord(SD.Imaging.EmfPlusRecordType recordType, int flags, int dataSize, IntPtr data, SD.Imaging.PlayRecordCallback callbackData)
		{
			// A negative size gives an empty array; the record is copied into managed memory, and
			// a null pointer leaves the array zero-filled.
			byte[] bytes = new byte[Math.Max(0, dataSize)];
			if (dataSize > 0 && data != IntPtr.Zero)
			{
				Marshal.Copy(data, bytes, 0, dataSize);
			}
			// The two record type enums are matched by numeric value.
			return PlayRecord((EmfPlusRecordType)(int)recordType, flags, bytes);
		}

		/// <summary>
		/// Decodes one record (type, flags and data without the record header). Returns false when
		/// decoding is to stop.
		/// </summary>
		internal bool PlayRecord(EmfPlusRecordType recType, int flags, byte[] data)
		{
			// Announced before decoding, so the callback also sees records that then fail.
			m_callback.OnNewRecord(recType);
			try
			{
				using (var r = new BinaryReader(new MemoryStream(data, false)))
				{
					// Only the low 16 bits are record flags; DecodeRecord and the readers test
					// their masks within them.
					DecodeRecord(recType, flags & 0xFFFF, r, data);
				}
				return true;
			}
			catch (Exception ex)
			{
				// The info carries the raw record bytes so the callback can inspect the failed
				// record.
				var info = new DecoderErrorInfo
				{
					Error = ex,
					Flags = flags,
					DataSize = data.Length,
					Data = new MemoryStream(data, false),
				};
				if (m_callback.OnError(recType, info))
				{
					return true;
				}
				// Kept for Start to rethrow; returning false stops the enumeration.
				m_unhandledError = ex;
				return false;
			}
		}

		#region Records
		private void DecodeRecord(EmfPlusRecordType recType, int flags, BinaryReader r, byte[] data)
		{
			// In most records the low flag byte is the id of the object, such as a pen, path,
			// region, image or font, that the record uses.
			int objectId = flags & 0xFF;
			switch (recType)
			{
				case EmfPlusRecordType.Header:
					{
						r.ReadUInt32(); // version
						r.ReadUInt32(); // EmfPlusFlags
						uint dpiX = r.ReadUInt32();
						uint dpiY = r.ReadUInt32();
						// The EMF+ header resolution replaces the metafile header value when
						// positive, and affects every transform reported afterwards.
						if (dpiX > 0) m_dpiX = dpiX;
						if (dpiY > 0) m_dpiY = dpiY;
					}
					break;

				case EmfPlusRecordType.Object:
					DecodeObjectRecord(flags, data);
					break;

				case EmfPlusRecordType.Comment:
					// Comment data is read as UTF-8 text with trailing NUL padding removed.
					m_callback.OnComment(Encoding.UTF8.GetString(data).TrimEnd('\0'));
					break;

				case EmfPlusRecordType.FillRects:
					{
						// The brush field comes first and holds either a colour or an object id,
						// depending on the solid-colour flag.
						Brush b = ReadBrush(flags, r);
						int count = r.ReadInt32();
						for (int i = 0; i < count; i++)
						{
							// Each rectangle is reported separately, read as int16 values when the
							// compressed flag is set.
							m_callback.OnRectangle(null, b, ReadRect(flags, r));
						}
					}
					break;

				case EmfPlusRecordType.DrawRects:
					{
						Pen p = GetObject<Pen>(objectId);
						int count = r.ReadInt32();
						for (int i = 0; i < count; i++)
						{
							m_callback.OnRectangle(p, null, ReadRect(flags, r));
						}
					}
					break;

				case EmfPlusRecordType.FillPolygon:
					{
						Brush b = ReadBrush(flags, r);
						int count = r.ReadInt32();
						m_callback.OnPolygon(null, b, ReadPoints(flags, r, count));
					}
					break;

				case EmfPlusRecordType.DrawLines:
					{
						Pen p = GetObject<Pen>(objectId);
						int count = r.ReadInt32();
						PointF[] pts = ReadPoints(flags, r, count);
						// With the closed flag the line list is reported as an outlined polygon
						// instead of a polyline.
						if ((flags & FlagClosed) != 0)
							m_callback.OnPolygon(p, null, pts);
						else
							m_callback.OnPolyline(p, pts);
					}
					break;

				case EmfPlusRecordType.FillEllipse:
					{
						Brush b = ReadBrush(flags, r);
						m_callback.OnEllipse(null, b, ReadRect(flags, r));
					}
					break;

				case EmfPlusRecordType.DrawEllipse:
					m_callback.OnEllipse(GetObject<Pen>(objectId), null, ReadRect(flags, r));
					break;

				case EmfPlusRecordType.FillPie:
					{
						Brush b = ReadBrush(flags, r);
						float start = r.ReadSingle();
						float sweep = r.ReadSingle();
						m_callback.OnPie(null, b, ReadRect(flags, r), start, sweep);
					}
					break;

				case EmfPlusRecordType.DrawPie:
					{
						float start = r.ReadSingle();
						float sweep = r.ReadSingle();
						m_callback.OnPie(GetObject<Pen>(objectId), null, ReadRect(flags, r), start, sweep);
					}
					break;

				case EmfPlusRecordType.DrawArc:
					{
						float start = r.ReadSingle();
						float sweep = r.ReadSingle();
						// An arc has no callback of its own, so it is sent as a path holding one
						// arc.
						IGraphicsPath path = m_factory.CreateGraphicsPath();
						path.AddArc(ReadRect(flags, r), start, sweep);
						m_callback.OnPath(GetObject<Pen>(objectId), null, path);
					}
					break;

				case EmfPlusRecordType.FillRegion:
					{
						// No fill-region callback: the region becomes the clip of a filled
						// rectangle far larger than any content, inside a saved state.
						Brush b = ReadBrush(flags, r);
						IRegion rgn = GetObject<IRegion>(objectId);
						// A fixed index for the temporary state, so the restore below undoes
						// exactly this save.
						const int stateIndex = int.MinValue;
						m_callback.OnSaveState(stateIndex);
						m_callback.OnSetClip(rgn, objectId, CombineMode.Intersect);
						// The rectangle spans -1e6 to 1e6 on both axes, so the clip alone decides
						// what gets filled.
						m_callback.OnRectangle(null, b, new RectangleF(-1e6f, -1e6f, 2e6f, 2e6f));
						m_callback.OnRestoreState(stateIndex);
					}
					break;

				case EmfPlusRecordType.FillPath:
					{
						Brush b = ReadBrush(flags, r);
						m_callback.OnPath(null, b, GetObject<IGraphicsPath>(objectId));
					}
					break;

				case EmfPlusRecordType.DrawPath:
					{
						// The pen id comes from the record data, while the path id comes from the
						// flags.
						int penId = r.ReadInt32();
						m_callback.OnPath(GetObject<Pen>(penId), null, GetObject<IGraphicsPath>(objectId));
					}
					break;

				case EmfPlusRecordType.FillClosedCurve:
					{
						Brush b = ReadBrush(flags, r);
						float tension = r.ReadSingle();
						int count = r.ReadInt32();
						// The winding flag selects the fill mode of the curve's path; without it
						// the alternate rule applies.
						IGraphicsPath path = m_factory.CreateGraphicsPath((flags & FlagWinding) != 0 ? FillMode.Winding : FillMode.Alternate);
						path.AddClosedCurve(ReadPoints(flags, r, count), tension);
						m_callback.OnPath(null, b, path);
					}
					break;

				case EmfPlusRecordType.DrawClosedCurve:
					{
						float tension = r.ReadSingle();
						int count = r.ReadInt32();
						IGraphicsPath path = m_factory.CreateGraphicsPath();
						path.AddClosedCurve(ReadPoints(flags, r, count), tension);
						m_callback.OnPath(GetObject<Pen>(objectId), null, path);
					}
					break;

				case EmfPlusRecordType.DrawCurve:
					{
						float tension = r.ReadSingle();
						int offset = r.ReadInt32();
						int segments = r.ReadInt32();
						int count = r.ReadInt32();
						IGraphicsPath path = m_factory.CreateGraphicsPath();
						// Offset and segments select the part of the point list that the curve
						// runs through.
						path.AddCurve(ReadPoints(flags, r, count), offset, segments, tension);
						m_callback.OnPath(GetObject<Pen>(objectId), null, path);
					}
					break;

				case EmfPlusRecordType.DrawBeziers:
					{
						int count = r.ReadInt32();
						m_callback.OnBezier(GetObject<Pen>(objectId), ReadPoints(flags, r, count));
					}
					break;

				case EmfPlusRecordType.DrawImage:
					{
						// An attributes id that is not in the table yields null, meaning no
						// attributes.
						ImageAttributes attribs = GetObjectOrNull<ImageAttributes>(r.ReadInt32());
						r.ReadInt32(); // source unit (pixels)
						RectangleF src = ReadRectF(r);
						RectangleF dst = ReadRect(flags, r);
						// The destination rectangle becomes three corners (upper-left,
						// upper-right, lower-left), the same parallelogram form that
						// DrawImagePoints supplies.
						var dstPoints = new[]
						{
							new PointF(dst.Left, dst.Top),
							new PointF(dst.Right, dst.Top),
							new PointF(dst.Left, dst.Bottom),
						};
						m_callback.OnImage(GetObject<IImage>(objectId), dstPoints, src, attribs);
					}
					break;

				case EmfPlusRecordType.DrawImagePoints:
					{
						ImageAttributes attribs = GetObjectOrNull<ImageAttributes>(r.ReadInt32());
						r.ReadInt32(); // source unit (pixels)
						RectangleF src = ReadRectF(r);
						int count = r.ReadInt32();
						m_callback.OnImage(GetObject<IImage>(objectId), ReadPoints(flags, r, count), src, attribs);
					}
					break;

				case EmfPlusRecordType.DrawString:
					{
						Brush b = ReadBrush(flags, r);
						StringFormat sf = GetObjectOrNull<StringFormat>(r.ReadInt32());
						int length = r.ReadInt32();
						RectangleF layout = ReadRectF(r);
						// The length counts UTF-16 characters, so 5 characters read 10 bytes.
						string text = Encoding.Unicode.GetString(r.ReadBytes(length * 2));
						m_callback.OnText(b, GetObject<Font>(objectId), sf, layout, text);
					}
					break;

				case EmfPlusRecordType.DrawDriverString:
					{
						Brush b = ReadBrush(flags, r);
						int options = r.ReadInt32();
						int matrixPresent = r.ReadInt32();
						int count = r.ReadInt32();
						// All glyph values come first, then all positions as float pairs, then the
						// optional matrix.
						var glyphs = new ushort[count];
						for (int i = 0; i < count; i++)
						{
							glyphs[i] = r.ReadUInt16();
						}
						var positions = new GlyphPosition[count];
						for (int i = 0; i < count; i++)
						{
							var pos = new PointF(r.ReadSingle(), r.ReadSingle());
							// CmapLookup (1): the values are characters, not glyph indices.
							positions[i] = (options & 1) != 0
								? new GlyphPosition { Char = (char)glyphs[i], Glyph = 0, Position = pos }
								: new GlyphPosition { Char = '\0', Glyph = glyphs[i], Position = pos };
						}
						// The matrix is present only when its field is non-zero; otherwise null is
						// passed on.
						Matrix m = matrixPresent != 0 ? ReadMatrix(r) : null;
						m_callback.OnChars(b, GetObject<Font>(objectId), positions, m);
					}
					break;

				case EmfPlusRecordType.Save:
					{
						int index = r.ReadInt32();
						// The local transform is saved under the same index as the callback's
						// state, so the matching restore can find both.
						PushTransform(index);
						m_callback.OnSaveState(index);
					}
					break;

				case EmfPlusRecordType.Restore:
					{
						int index = r.ReadInt32();
						m_callback.OnRestoreState(index);
						// Brings back the world and page transform; an index without a snapshot
						// leaves them unchanged.
						PopTransform(index);
					}
					break;

				case EmfPlusRecordType.BeginContainer:
					{
						// The container's page unit is stored in bits 8 to 15 of the flags.
						var unit = (GraphicsUnit)((flags >> 8) & 0xFF);
						RectangleF dest = ReadRectF(r);
						RectangleF src = ReadRectF(r);
						int index = r.ReadInt32();
						PushTransform(index);
						m_callback.OnBeginContainer(index, src, dest, unit);
						// A new container starts with the identity world transform.
						m_world = new Matrix();
					}
					break;

				case EmfPlusRecordType.BeginContainerNoParams:
					{
						int index = r.ReadInt32();
						PushTransform(index);
						m_callback.OnBeginContainer(index, RectangleF.Empty, RectangleF.Empty, GraphicsUnit.Pixel);
						m_world = new Matrix();
					}
					break;

				case EmfPlusRecordType.EndContainer:
					{
						int index = r.ReadInt32();
						m_callback.OnEndContainer(index);
						PopTransform(index);
					}
					break;

				case EmfPlusRecordType.SetWorldTransform:
					// The new matrix replaces the world transform; every transform change is
					// reported combined with the page transform.
					m_world = ReadMatrix(r);
					ReportTransform();
					break;

				case EmfPlusRecordType.ResetWorldTransform:
					m_world = new Matrix();
					ReportTransform();
					break;

				case EmfPlusRecordType.MultiplyWorldTransform:
					// The multiply, translate, scale and rotate records all go through
					// MultiplyWorld, where the append flag sets the order of operations.
					MultiplyWorld(ReadMatrix(r), flags);
					break;

				case EmfPlusRecordType.TranslateWorldTransform:
					{
						float dx = r.ReadSingle();
						float dy = r.ReadSingle();
						MultiplyWorld(Matrix.Translation(dx, dy), flags);
					}
					break;

				case EmfPlusRecordType.ScaleWorldTransform:
					{
						float sx = r.ReadSingle();
						float sy = r.ReadSingle();
						MultiplyWorld(Matrix.Scaling(sx, sy), flags);
					}
					break;

				case EmfPlusRecordType.RotateWorldTransform:
					MultiplyWorld(Matrix.Rotation(r.ReadSingle()), flags);
					break;

				case EmfPlusRecordType.SetPageTransform:
					// The page unit comes from the low flag byte and the scale from the data.
					m_pageUnit = (GraphicsUnit)(flags & 0xFF);
					m_pageScale = r.ReadSingle();
					ReportTransform();
					break;

				case EmfPlusRecordType.ResetClip:
					// A region created without arguments, as for the infinite region node,
					// replaces the clip; -1 marks a clip that did not come from the object table.
					m_callback.OnSetClip(m_factory.CreateRegion(), -1, CombineMode.Replace);
					break;

				case EmfPlusRecordType.SetClipRect:
					// Bits 8 to 11 of the flags give the mode for combining with the current clip.
					m_callback.OnSetClip(m_factory.CreateRegion(ReadRectF(r)), -1, (CombineMode)((flags >> 8) & 0xF));
					break;

				case EmfPlusRecordType.SetClipPath:
					m_callback.OnSetClip(m_factory.CreateRegion(GetObject<IGraphicsPath>(objectId)), -1, (CombineMode)((flags >> 8) & 0xF));
					break;

				case EmfPlusRecordType.SetClipRegion:
					// Only a region taken from the table passes its object id on.
					m_callback.OnSetClip(GetObject<IRegion>(objectId), objectId, (CombineMode)((flags >> 8) & 0xF));
					break;

				default:
					// Rendering hints, quality settings and the plain EMF records change nothing
					// the callback draws.
					break;
			}
		}
		#endregion

		#region Transform
		/// <summary>
		/// The transform handed to the callback maps world coordinates to device pixels: the
		/// world transform followed by the page transform.
		/// </summary>
		private void ReportTransform()
		{
			// Cloned so that appending the page scale leaves the stored world transform untouched.
			Matrix m = m_world.Clone();
			// Pixels per page unit times the page scale, e.g. millimetres with scale 2 at 96 dpi
			// give 96 / 25.4 * 2 ≈ 7.56 pixels per unit.
			float unitToPixelX = GetUnitFactor(m_pageUnit, m_dpiX) * m_pageScale;
			float unitToPixelY = GetUnitFactor(m_pageUnit, m_dpiY) * m_pageScale;
			// Appending applies the page scale to each point after the world transform.
			m.Multiply(Matrix.Scaling(unitToPixelX, unitToPixelY), MatrixOrder.Append);
			m_callback.OnSetTransform(m);
		}

		private static float GetUnitFactor(GraphicsUnit unit, float dpi)
		{
			switch (unit)
			{
				// Pixels per unit at 72 points, 300 document units or 25.4 mm per inch, e.g. one
				// point at 96 dpi is about 1.333 pixels.
				case GraphicsUnit.Point: return dpi / 72f;
				case GraphicsUnit.Inch: return dpi;
				case GraphicsUnit.Document: return dpi / 300f;
				case GraphicsUnit.Millimeter: return dpi / 25.4f;
				// These units are treated as pixels and need no scaling.
				default: return 1f; // World, Display, Pixel
			}
		}

		private void MultiplyWorld(Matrix m, int flags)
		{
			// The matrix is changed in place; with the append flag the new operation acts after
			// the current world transform, otherwise before it.
			m_world.Multiply(m, (flags & FlagAppend) != 0 ? MatrixOrder.Append : MatrixOrder.Prepend);
			ReportTransform();
		}

		private void PushTransform(int index)
		{
			// The clone keeps the snapshot apart from later in-place multiplications of m_world.
			m_savedTransforms[index] = new SavedTransform { World = m_world.Clone(), PageUnit = m_pageUnit, PageScale = m_pageScale };
		}

		private void PopTransform(int index)
		{
			SavedTransform saved;
			if (m_savedTransforms.TryGetValue(index, out saved))
			{
				m_world = saved.World;
				m_pageUnit = saved.PageUnit;
				m_pageScale = saved.PageScale;
				// Removed after use, so a second restore of the same index changes nothing.
				m_savedTransforms.Remove(index);
			}
		}
		#endregion

		#region Object table
		private T GetObject<T>(int id) where T : class
		{
			object o;
			if (!m_objects.TryGetValue(id, out o))
			{
				// The InvalidDataException propagates to PlayRecord, which passes it to OnError.
				throw new InvalidDataException(string.Format("EMF+ object {0} is not defined.", id));
			}
			// An id stored with null (an unknown object type) or with an object of another type
			// also ends up here.
			T t = o as T;
			if (t == null)
			{
				throw new InvalidDataException(string.Format("EMF+ object {0} is not a {1}.", id, typeof(T).Name));
			}
			return t;
		}

		/// <summary>
		/// The object, or null when the id is not in the table (e.g. 0xFFFFFFFF for "none").
		/// </summary>
		private T GetObjectOrNull<T>(int id) where T : class
		{
			object o;
			// An object of another type also yields null.
			return m_objects.TryGetValue(id, out o) ? o as T : null;
		}

		private void DecodeObjectRecord(int flags, byte[] data)
		{
			// Object id in the low byte, object type in bits 8 to 14; bit 15 is the continue flag,
			// which the mask leaves out.
			int id = flags & 0xFF;
			int type = (flags >> 8) & 0x7F;
			byte[] objectData = data;

			if ((flags & FlagContinue) != 0)
			{
				// The first 4 bytes give the total size; the rest is one chunk.
				int total = BitConverter.ToInt32(data, 0);
				if (m_continuedObject == null)
				{
					m_continuedObject = new MemoryStream();
					m_continuedObjectTotal = total;
				}
				m_continuedObject.Write(data, 4, data.Length - 4);
				// Waits until the gathered payload reaches the total, e.g. a 10000-byte object
				// sent in chunks of 4000, 4000 and 2000 completes on the third.
				if (m_continuedObject.Length < m_continuedObjectTotal)
				{
					return;
				}
				objectData = m_continuedObject.ToArray();
				// Cleared so the next object record starts a fresh buffer.
				m_continuedObject = null;
			}
			else if (m_continuedObject != null)
			{
				// The last chunk comes without the continue bit.
				m_continuedObject.Write(data, 0, data.Length);
				objectData = m_continuedObject.ToArray();
				m_continuedObject = null;
			}

			using (var r = new BinaryReader(new MemoryStream(objectData, false)))
			{
				// A new object with an id already in use replaces the old one.
				m_objects[id] = ReadObject(type, r);
			}
		}

		private object ReadObject(int type, BinaryReader r)
		{
			switch (type)
			{
				case 1: return ReadBrushObject(r);
				case 2: return ReadPenObject(r);
				case 3: return ReadPathObject(r);
				case 4: return ReadRegionObject(r);
				case 5: return ReadImageObject(r);
				case 6: return ReadFontObject(r);
				case 7: return ReadStringFormatObject(r);
				case 8: return ReadImageAttributesObject(r);
				default: return null; // custom line caps and unknown objects are not used on their own
			}
		}

		private Brush ReadBrushObject(BinaryReader r)
		{
			r.ReadUInt32(); // version
			int brushType = r.ReadInt32();
			switch (brushType)
			{
				case 0: // solid
					return new SolidBrush(ReadColor(r));

				case 1: // hatch
					{
						var style = (HatchStyle)r.ReadInt32();
						Color fore = ReadColor(r);
						Color back = ReadColor(r);
						return new HatchBrush(style, fore, back);
					}

				case 2: // texture
					{
						int brushFlags = r.ReadInt32();
						var wrap = (WrapMode)r.ReadInt32();
						// Texture data is laid out as flags, wrap mode, the transform when flag
						// 0x02 is set, and then the image object itself.
						Matrix transform = (brushFlags & 0x02) != 0 ? ReadMatrix(r) : null;
						IImage img = (IImage)ReadImageObject(r);
						var tb = new TextureBrush(img, wrap);
						if (transform != null)
						{
							tb.Transform = transform;
						}
						return tb;
					}

				case 4: // linear gradient
					{
						int brushFlags = r.ReadInt32();
						var wrap = (WrapMode)r.ReadInt32();
						RectangleF rect = ReadRectF(r);
						Color start = ReadColor(r);
						Color end = ReadColor(r);
						// Two further 32-bit fields after the colours are skipped.
						r.ReadInt32();
						r.ReadInt32();
						// The gradient runs horizontally across the rectangle from the start
						// colour to the end colour before any transform, blend or colour list is
						// applied.
						var lgb = new LinearGradientBrush(rect, start, end, LinearGradientMode.Horizontal);
						lgb.WrapMode = wrap;
						if ((brushFlags & 0x02) != 0)
						{
							lgb.Transform = ReadMatrix(r);
						}
						// A preset colour list (0x04) takes precedence over blend factors (0x08);
						// each stores all positions before its values.
						if ((brushFlags & 0x04) != 0)
						{
							int count = r.ReadInt32();
							var cb = new ColorBlend(count);
							for (int i = 0; i < count; i++) cb.Positions[i] = r.ReadSingle();
							for (int i = 0; i < count; i++) cb.Colors[i] = ReadColor(r);
							lgb.InterpolationColors = cb;
						}
						else if ((brushFlags & 0x08) != 0)
						{
							int count = r.ReadInt32();
							var blend = new Blend(count);
							for (int i = 0; i < count; i++) blend.Positions[i] = r.ReadSingle();
							for (int i = 0; i < count; i++) blend.Factors[i] = r.ReadSingle();
							lgb.Blend = blend;
						}
						return lgb;
					}

				case 3: // path gradient: drawn with its centre colour
					{
						r.ReadInt32(); // flags
						r.ReadInt32(); // wrap mode
						// Only the centre colour is read; the rest of the path gradient data stays
						// unread.
						return new SolidBrush(ReadColor(r));
					}

				default:
					throw new InvalidDataException("Unknown EMF+ brush type " + brushType);
			}
		}

		private Pen ReadPenObject(BinaryReader r)
		{
			r.ReadUInt32(); // version
			r.ReadInt32();  // type (0)
			int penFlags = r.ReadInt32();
			r.ReadInt32();  // unit
			float width = r.ReadSingle();

			Matrix transform = null;
			LineCap? startCap = null, endCap = null;
			LineJoin? join = null;
			float? miterLimit = null, dashOffset = null;
			DashStyle? dashStyle = null;
			DashCap? dashCap = null;
			float[] dashPattern = null, compound = null;
			PenAlignment? alignment = null;

			// Optional fields appear in ascending flag-bit order, so these checks must keep this
			// order to stay aligned with the data.
			if ((penFlags & 0x0001) != 0) transform = ReadMatrix(r);
			if ((penFlags & 0x0002) != 0) startCap = (LineCap)r.ReadInt32();
			if ((penFlags & 0x0004) != 0) endCap = (LineCap)r.ReadInt32();
			if ((penFlags & 0x0008) != 0) join = (LineJoin)r.ReadInt32();
			if ((penFlags & 0x0010) != 0) miterLimit = r.ReadSingle();
			if ((penFlags & 0x0020) != 0) dashStyle = (DashStyle)r.ReadInt32();
			if ((penFlags & 0x0040) != 0) dashCap = (DashCap)r.ReadInt32();
			if ((penFlags & 0x0080) != 0) dashOffset = r.ReadSingle();
			if ((penFlags & 0x0100) != 0) dashPattern = ReadFloats(r, r.ReadInt32());
			if ((penFlags & 0x0200) != 0) alignment = (PenAlignment)r.ReadInt32();
			if ((penFlags & 0x0400) != 0) compound = ReadFloats(r, r.ReadInt32());
			// Custom caps are skipped by their byte length and not applied.
			if ((penFlags & 0x0800) != 0) r.ReadBytes(r.ReadInt32()); // custom start cap
			if ((penFlags & 0x1000) != 0) r.ReadBytes(r.ReadInt32()); // custom end cap

			// The pen's brush follows the optional fields; a solid brush becomes a colour pen.
			Brush brush = ReadBrushObject(r);
			var solid = brush as SolidBrush;
			Pen p = solid != null ? new Pen(solid.Color, width) : new Pen(brush, width);
			if (transform != null) p.Transform = transform;
			if (startCap.HasValue) p.StartCap = startCap.Value;
			if (endCap.HasValue) p.EndCap = endCap.Value;
			if (join.HasValue) p.LineJoin = join.Value;
			if (miterLimit.HasValue) p.MiterLimit = miterLimit.Value;
			if (dashCap.HasValue) p.DashCap = dashCap.Value;
			// A custom dash pattern wins over the dash style when both are given.
			if (dashPattern != null)
				p.DashPattern = dashPattern;
			else if (dashStyle.HasValue)
				p.DashStyle = dashStyle.Value;
			if (dashOffset.HasValue) p.DashOffset = dashOffset.Value;
			if (alignment.HasValue) p.Alignment = alignment.Value;
			// An empty compound array is not applied.
			if (compound != null && compound.Length > 0) p.CompoundArray = compound;
			return p;
		}

		private IGraphicsPath ReadPathObject(BinaryReader r)
		{
			r.ReadUInt32(); // version
			int count = r.ReadInt32();
			int pathFlags = r.ReadInt32();
			// Path points use the same compressed and relative bits as record flags.
			PointF[] points = ReadPoints(pathFlags, r, count);
			var types = new byte[count];
			if ((pathFlags & 0x1000) != 0)
			{
				// Run-length encoded types: run count (low 6 bits) and type.
				int i = 0;
				while (i < count)
				{
					// For example, the bytes 0x03 0x01 set three types to 1; a run longer than the
					// remaining points is cut off at count.
					int run = r.ReadByte() & 0x3F;
					byte t = r.ReadByte();
					for (int k = 0; k < run && i < count; k++)
					{
						types[i++] = t;
					}
				}
			}
			else
			{
				types = r.ReadBytes(count);
			}
			// The factory builds the path from the points and their types together.
			return m_factory.CreateGraphicsPath(points, types);
		}

		private IRegion ReadRegionObject(BinaryReader r)
		{
			r.ReadUInt32(); // version
			// The node count is not needed, since the node tree is read recursively.
			r.ReadInt32();  // node count
			return ReadRegionNode(r);
		}

		private IRegion ReadRegionNode(BinaryReader r)
		{
			// Leaf nodes are 0x10000000 to 0x10000003; any other value is a combine node followed
			// by its left and then its right child.
			uint nodeType = r.ReadUInt32();
			switch (nodeType)
			{
				case 0x10000000: // rectangle
					return m_factory.CreateRegion(ReadRectF(r));
				case 0x10000001: // path
					r.ReadInt32(); // path length
					return m_factory.CreateRegion(ReadPathObject(r));
				case 0x10000002: // empty
					{
						IRegion empty = m_factory.CreateRegion();
						// An empty node gives a region made empty, while an infinite node gives
						// the region as created without arguments.
						empty.MakeEmpty();
						return empty;
					}
				case 0x10000003: // infinite
					return m_factory.CreateRegion();
				default:
					{
						// 1 And, 2 Union, 3 Xor, 4 Exclude, 5 Complement
						IRegion left = ReadRegionNode(r);
						IRegion right = ReadRegionNode(r);
						CombineMode cm;
						switch (nodeType)
						{
							case 1: cm = CombineMode.Intersect; break;
							case 2: cm = CombineMode.Union; break;
							case 3: cm = CombineMode.Xor; break;
							case 4: cm = CombineMode.Exclude; break;
							case 5: cm = CombineMode.Complement; break;
							default: throw new InvalidDataException("Unknown EMF+ region node " + nodeType);
						}
						// The left region is combined in place with the right one, e.g. node 2
						// with two rectangle children gives their union.
						left.Combine(right, cm);
						return left;
					}
			}
		}

		private object ReadImageObject(BinaryReader r)
		{
			r.ReadUInt32(); // version
			int imageType = r.ReadInt32();
			if (imageType == 1)
			{
				int width = r.ReadInt32();
				int height = r.ReadInt32();
				int stride = r.ReadInt32();
				var format = (PixelFormat)r.ReadInt32();
				int bitmapType = r.ReadInt32();
				// The pixel data is everything left in the object's stream.
				byte[] bits = r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position));
				if (bitmapType == 1)
				{
					// Compressed (PNG, JPEG, ...): the bitmap is read from the bytes.
					return m_factory.CreateBitmap(new MemoryStream(bits, false));
				}
				// Raw pixels; the factory's copy keeps them once the buffer is gone.
				GCHandle h = GCHandle.Alloc(bits, GCHandleType.Pinned);
				// The pinned address stays fixed while the view uses it; the view is disposed
				// before the pin is freed in finally.
				try
				{
					using (IBitmap view = m_factory.CreateBitmap(width, height, stride, format, h.AddrOfPinnedObject()))
					{
						return m_factory.CreateBitmap(view);
					}
				}
				finally
				{
					h.Free();
				}
			}
			if (imageType == 2)
			{
				// The metafile type is skipped, then its byte size is read and that many bytes
				// follow.
				r.ReadInt32(); // metafile type
				int size = r.ReadInt32();
				return m_factory.CreateMetafile(r.ReadBytes(size));
			}
			throw new InvalidDataException("Unknown EMF+ image type " + imageType);
		}

		private Font ReadFontObject(BinaryReader r)
		{
			r.ReadUInt32(); // version
			float emSize = r.ReadSingle();
			var unit = (GraphicsUnit)r.ReadInt32();
			var style = (FontStyle)r.ReadInt32();
			r.ReadInt32(); // reserved
			int length = r.ReadInt32();
			// The family name length counts UTF-16 characters.
			string family = Encoding.Unicode.GetString(r.ReadBytes(length * 2));
			return new Font(family, emSize, style, unit);
		}

		private StringFormat ReadStringFormatObject(BinaryReader r)
		{
			r.ReadUInt32(); // version
			// Fields that StringFormat does not keep are still read, so that the stream reaches
			// the tab stops at the end.
			var sf = new StringFormat((StringFormatFlags)r.ReadInt32());
			r.ReadInt32(); // language
			sf.Alignment = (StringAlignment)r.ReadInt32();
			sf.LineAlignment = (StringAlignment)r.ReadInt32();
			r.ReadInt32(); // digit substitution
			r.ReadInt32(); // digit language
			float firstTabOffset = r.ReadSingle();
			sf.HotkeyPrefix = (HotkeyPrefix)r.ReadInt32();
			r.ReadSingle(); // leading margin
			r.ReadSingle(); // trailing margin
			r.ReadSingle(); // tracking
			sf.Trimming = (StringTrimming)r.ReadInt32();
			int tabStopCount = r.ReadInt32();
			r.ReadInt32(); // range count
			// Tab stops are set only when there are any, using the first tab offset read earlier.
			if (tabStopCount > 0)
			{
				sf.SetTabStops(firstTabOffset, ReadFloats(r, tabStopCount));
			}
			return sf;
		}

		private ImageAttributes ReadImageAttributesObject(BinaryReader r)
		{
			r.ReadUInt32(); // version
			r.ReadInt32();  // reserved
			var wrap = (WrapMode)r.ReadInt32();
			Color clamp = ReadColor(r);
			var ia = new ImageAttributes();
			// Only the wrap mode and the clamp colour are taken over.
			ia.SetWrapMode(wrap, clamp);
			return ia;
		}
		#endregion

		#region Readers
		private Brush ReadBrush(int flags, BinaryReader r)
		{
			int value = r.ReadInt32();
			// With the solid-colour flag the value is an ARGB colour, e.g. 0xFF0000FF is opaque
			// blue; otherwise it is a brush id in the object table.
			if ((flags & FlagSolidColor) != 0)
			{
				return new SolidBrush(Color.FromArgb(value));
			}
			return GetObject<Brush>(value);
		}

		private static Color ReadColor(BinaryReader r)
		{
			return Color.FromArgb(r.ReadInt32());
		}

		private static float[] ReadFloats(BinaryReader r, int count)
		{
			var f = new float[count];
			for (int i = 0; i < count; i++)
			{
				f[i] = r.ReadSingle();
			}
			return f;
		}

		private static RectangleF ReadRectF(BinaryReader r)
		{
			return new RectangleF(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		}

		private static RectangleF ReadRect(int flags, BinaryReader r)
		{
			if ((flags & FlagCompressed) != 0)
			{
				// Compressed rectangles store x, y, width and height as int16.
				return new RectangleF(r.ReadInt16(), r.ReadInt16(), r.ReadInt16(), r.ReadInt16());
			}
			return ReadRectF(r);
		}

		private static Matrix ReadMatrix(BinaryReader r)
		{
			// Six floats in the order m11, m12, m21, m22, dx, dy.
			return new Matrix(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		}

		private static PointF[] ReadPoints(int flags, BinaryReader r, int count)
		{
			var pts = new PointF[count];
			// Relative coding is checked first and takes precedence over the compressed flag.
			if ((flags & FlagRelative) != 0)
			{
				// Each point is an offset to the previous one, 7 or 15 bit signed integers.
				float x = 0, y = 0;
				for (int i = 0; i < count; i++)
				{
					// Offsets add up from (0, 0): the offsets (10, 5) and (-3, 2) give the points
					// (10, 5) and (7, 7).
					x += ReadCompressedInt(r);
					y += ReadCompressedInt(r);
					pts[i] = new PointF(x, y);
				}
			}
			else if ((flags & FlagCompressed) != 0)
			{
				for (int i = 0; i < count; i++)
				{
					pts[i] = new PointF(r.ReadInt16(), r.ReadInt16());
				}
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					pts[i] = new PointF(r.ReadSingle(), r.ReadSingle());
				}
			}
			return pts;
		}

		private static int ReadCompressedInt(BinaryReader r)
		{
			byte b0 = r.ReadByte();
			// One byte when bit 7 is clear, with bit 6 as the sign, e.g. 0x45 gives 0x45 - 0x80 =
			// -59.
			if ((b0 & 0x80) == 0)
			{
				// 7 bit value, sign in bit 6
				return (b0 & 0x40) != 0 ? b0 - 0x80 : b0;
			}
			byte b1 = r.ReadByte();
			// Otherwise two bytes give 15 bits with the sign in bit 14, e.g. 0xC0 0x01 gives
			// 0x4001 - 0x8000 = -16383 and 0x81 0x00 gives 256.
			int v = ((b0 & 0x7F) << 8) | b1;
			return (v & 0x4000) != 0 ? v - 0x8000 : v;
		}
		#endregion
	}
}
