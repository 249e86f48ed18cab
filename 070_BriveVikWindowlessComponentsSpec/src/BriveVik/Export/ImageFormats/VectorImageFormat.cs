using System;
using System.Collections.Generic;
using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.MetafileSupport;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// Base of formats that do not keep pixels but receive every drawing call (lines, polygons,
	/// text, clips, component begin and end) and write their own vector output, e.g. vector
	/// tiles. The drawing runs through an inner format (<see cref="CreateBaseImageFormat"/>)
	/// whose graphics hands each call to a <see cref="DecoderCallback"/>, which forwards it to
	/// the On... methods here with the current transform and clip.
	/// </summary>
	public abstract class VectorImageFormat : BaseImageFormat
	{
		#region Nested types

		/// <summary>
		/// Begin or end of a painted component, read from the metafile comment the component
		/// writes ("Action=BeginDraw;Name=..;Caption=..;Type=..;Class=..").
		/// </summary>
		public class ComponentArgs : EventArgs
		{
			public ComponentArgs(string action, string name, string caption, string type, string @class)
			{
				Action = action;
				Name = name;
				Caption = caption;
				Type = type;
				Class = @class;
			}

			public string Action { get; private set; }
			public string Name { get; private set; }
			public string Caption { get; private set; }
			public string Type { get; private set; }
			public string Class { get; private set; }

			/// <summary>Parses a component comment; null when the text is no component comment.</summary>
			public static ComponentArgs Parse(string comment)
			{
				if (string.IsNullOrEmpty(comment))
					return null;
				var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				foreach (var part in comment.Split(';'))
				{
					int ix = part.IndexOf('=');
					if (ix <= 0)
						continue;
					values[part.Substring(0, ix)] = part.Substring(ix + 1);
				}
				if (!values.TryGetValue("Action", out var action))
					return null;
				values.TryGetValue("Name", out var name);
				values.TryGetValue("Caption", out var caption);
				values.TryGetValue("Type", out var type);
				values.TryGetValue("Class", out var cls);
				return new ComponentArgs(action, name, caption, type, cls);
			}
		}

		/// <summary>
		/// Receives the drawing calls of the inner format and hands them to the owning format,
		/// keeping the current transform and the saved transforms.
		/// </summary>
		public class DecoderCallback : IEmfDecoderCallback
		{
			private readonly VectorImageFormat _owner;
			private readonly Dictionary<int, Matrix> _savedTransforms = new Dictionary<int, Matrix>();
			private int _clipId;

			public DecoderCallback(VectorImageFormat owner)
			{
				_owner = owner ?? throw new ArgumentNullException(nameof(owner));
			}

			public void OnBegin(RectangleF contentRectanglePixel, RectangleF outputRectangleMm)
			{
				_owner.CurrentTransform = new Matrix();
				_owner._currentClipPath = null;
				_savedTransforms.Clear();
				_clipId = 0;
				_owner.OnBegin(contentRectanglePixel, outputRectangleMm);
			}

			public void OnEnd() => _owner.OnEnd();

			public void OnNewRecord(EmfPlusRecordType recType)
			{
			}

			public void OnSetTransform(Matrix m)
			{
				_owner.CurrentTransform = m == null ? new Matrix() : m.Clone();
			}

			public void OnMultiplyTransform(Matrix m, MatrixOrder mo)
			{
				if (m == null)
					return;
				var t = _owner.CurrentTransform.Clone();
				t.Multiply(m, mo);
				_owner.CurrentTransform = t;
			}

			public void OnEllipse(Pen p, Brush b, RectangleF frt) => _owner.OnEllipse(p, b, frt);
			public void OnPie(Pen p, Brush b, RectangleF frt, float startAngle, float sweep) => _owner.OnPie(p, b, frt, startAngle, sweep);
			public void OnRectangle(Pen p, Brush b, RectangleF frt) => _owner.OnRectangle(p, b, frt);
			public void OnPolyline(Pen p, PointF[] points) => _owner.OnPolyline(p, points);
			public void OnBezier(Pen p, PointF[] points) => _owner.OnBezier(p, points);
			public void OnPolygon(Pen p, Brush b, PointF[] points) => _owner.OnPolygon(p, b, points);
			public void OnPath(Pen p, Brush b, IGraphicsPath path) => _owner.OnPath(p, b, path);
			public void OnText(Brush b, Font f, StringFormat sf, RectangleF frt, string text) => _owner.OnText(b, f, sf, frt, text);

			public void OnChars(Brush b, Font f, GlyphPosition[] glyphPositions, Matrix matrix)
			{
			}

			public void OnImage(IImage img, PointF[] dstPoints, RectangleF srcPoints, ImageAttributes attribs) => _owner.OnImage(img, dstPoints, srcPoints, attribs);

			public void OnSaveState(int saveIndex)
			{
				_savedTransforms[saveIndex] = _owner.CurrentTransform.Clone();
			}

			public void OnRestoreState(int saveIndex)
			{
				if (_savedTransforms.TryGetValue(saveIndex, out var m))
				{
					_owner.CurrentTransform = m;
					_savedTransforms.Remove(saveIndex);
				}
			}

			public void OnBeginContainer(int stackIndex, RectangleF srcRect, RectangleF destRect, GraphicsUnit pageUnit)
			{
				OnSaveState(stackIndex);
			}

			public void OnEndContainer(int stackIndex)
			{
				OnRestoreState(stackIndex);
			}

			public void OnSetClip(IRegion rgn, int rgnId, CombineMode cm)
			{
				_owner.OnSetClip(rgn, rgnId < 0 ? ++_clipId : rgnId, cm);
			}

			public void OnComment(string s)
			{
				if (!_owner.WantsMetafileComments())
					return;
				var args = ComponentArgs.Parse(s);
				if (args == null)
					return;
				if (string.Equals(args.Action, "BeginDraw", StringComparison.OrdinalIgnoreCase))
					_owner.OnBeginComponent(args);
				else if (string.Equals(args.Action, "EndDraw", StringComparison.OrdinalIgnoreCase))
					_owner.OnEndComponent(args);
			}

			public bool OnError(EmfPlusRecordType recType, ErrorInfo errorInfo)
			{
				// Unknown records are skipped; the rest of the drawing is still written.
				return true;
			}
		}

		#endregion

		protected VectorImageFormat(IDrawingFactory fact, string caption, ImageFormat imageFormat, string defaultExtension)
			: base(fact, caption, imageFormat, defaultExtension)
		{
		}

		/// <summary>The stream the current <see cref="BaseImageFormat.SaveToStream"/> writes to.</summary>
		protected Stream m_stream;

		protected Stream OutputStream => m_stream;

		/// <summary>The transform in force for the current drawing call.</summary>
		protected Matrix CurrentTransform { get; private set; } = new Matrix();

		/// <summary>Name of the clip in force (built from the clip operations).</summary>
		protected string _currentClipPath;

		public override bool GetUseMetafileComments() => WantsMetafileComments();

		/// <summary>The format that draws and hands its drawing calls to <paramref name="decoderCallback"/>.</summary>
		protected abstract BaseImageFormat CreateBaseImageFormat(IDrawingFactory factory, IEmfDecoderCallback decoderCallback);

		/// <summary>
		/// Lets the inner format draw (with this format's size, viewport and handlers); every
		/// drawing call arrives at <paramref name="callback"/>.
		/// </summary>
		protected void GetMetafile(DecoderCallback callback)
		{
			using (var inner = CreateBaseImageFormat(DrawingFactory, callback))
			{
				inner.Size = Size;
				inner.Viewport = Viewport;
				inner.ServiceProvider = ServiceProvider;
				inner.BeforeDraw += (s, e) => OnBeforeDraw(e);
				inner.Draw += (s, e) => OnDraw(e);
				inner.AfterDraw += (s, e) => OnAfterDraw(e);
				inner.ImageMetaInformationRequested += (s, e) => e.Value = RequestMetaInformation(e.ImageMetaInformationType);
				using (var img = inner.GetAsImage())
				{
				}
			}
		}

		public override IImage GetAsImage()
		{
			throw new NotSupportedException(string.Format("{0} erzeugt kein Bild.", GetType().Name));
		}

		protected override void InternalCreateImage(DrawImageEventArgs e) => throw new NotSupportedException();
		protected override void InternalCreateGraphics(DrawImageEventArgs e) => throw new NotSupportedException();
		protected override void InternalInitTransform(DrawImageEventArgs e) => throw new NotSupportedException();
		protected override void InternalSaveImage(DrawImageEventArgs e) => throw new NotSupportedException();

		#region Drawing calls

		protected virtual bool WantsMetafileComments() => false;

		protected virtual void OnBegin(RectangleF contentRectanglePixel, RectangleF outputRectangleMm)
		{
		}

		protected virtual void OnEnd()
		{
		}

		protected virtual void OnBezier(Pen p, PointF[] points)
		{
		}

		protected virtual void OnEllipse(Pen p, Brush b, RectangleF frt)
		{
		}

		protected virtual void OnImage(IImage img, PointF[] pts, RectangleF srcPoints, ImageAttributes attribs)
		{
		}

		protected virtual void OnPath(Pen p, Brush b, IGraphicsPath path)
		{
		}

		protected virtual void OnPie(Pen p, Brush b, RectangleF frt, float startAngle, float sweep)
		{
		}

		protected virtual void OnPolygon(Pen p, Brush b, PointF[] points)
		{
		}

		protected virtual void OnPolyline(Pen p, PointF[] points)
		{
		}

		protected virtual void OnRectangle(Pen p, Brush b, RectangleF frt)
		{
		}

		protected virtual void OnText(Brush b, Font f, StringFormat sf, RectangleF frt, string text)
		{
		}

		protected virtual void OnSetClip(IRegion rgn, int rgnId, CombineMode cm)
		{
		}

		protected virtual void OnNewClip(IRegion rgn, string newClipName)
		{
		}

		protected virtual void OnBeginComponent(ComponentArgs e)
		{
		}

		protected virtual void OnEndComponent(ComponentArgs e)
		{
		}

		#endregion
	}
}
