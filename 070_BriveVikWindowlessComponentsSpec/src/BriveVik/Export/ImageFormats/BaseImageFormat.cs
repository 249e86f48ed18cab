using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// Base of all export formats. An export runs in fixed steps: the format creates its target
	/// (<see cref="InternalCreateImage"/>), a graphics on it (<see cref="InternalCreateGraphics"/>)
	/// and the transform from <see cref="Viewport"/> onto the target
	/// (<see cref="InternalInitTransform"/>); then the <see cref="BeforeDraw"/>, <see cref="Draw"/>
	/// and <see cref="AfterDraw"/> handlers paint, and the format writes the result
	/// (<see cref="InternalSaveImage"/>) between <see cref="BeforeSaveImage"/> and
	/// <see cref="AfterSaveImage"/>.
	/// </summary>
	public abstract class BaseImageFormat : IDisposable, System.Xml.Serialization.IXmlSerializable
	{
		#region Nested types

		/// <summary>
		/// What a format can produce. The older names (SupportsSaveToFileLarge,
		/// SupportsAppendToFile) stand for the same flags as LargeFileOutput and
		/// MultipleDrawingsPerFile.
		/// </summary>
		[Flags]
		public enum ProductionCapabilitiesFlags
		{
			None = 0,
			FileOutput = 1,
			SingleFile = 2,
			LargeFileOutput = 4,
			MultipleDrawingsPerFile = 8,
			SupportsSaveToFileLarge = LargeFileOutput,
			SupportsAppendToFile = MultipleDrawingsPerFile,
		}

		public delegate void DrawEventHandler(object sender, DrawImageEventArgs e);

		public delegate void ImageMetaInformationEventHandler(object sender, ImageMetaInformationEventArgs e);

		#endregion

		#region Constructors

		protected BaseImageFormat(IDrawingFactory fact, string caption, ImageFormat imageFormat = null, string DefaultExtension = null, string filter = null)
		{
			DrawingFactory = fact ?? Factories.Instance;
			Caption = caption;
			m_imageFormat = imageFormat;
			this.DefaultExtension = DefaultExtension;
			Filter = filter ?? (DefaultExtension == null ? null : string.Format("{0} (*{1})|*{1}", caption, DefaultExtension));
		}

		#endregion

		#region Properties

		/// <summary>Formats registered by plug-ins in addition to the built-in ones.</summary>
		public static List<BaseImageFormat> AdditionalFormats { get; } = new List<BaseImageFormat>();

		protected ImageFormat m_imageFormat;

		[Browsable(false)]
		public IDrawingFactory DrawingFactory { get; protected set; }

		[Browsable(false)]
		public string Caption { get; set; }

		[Browsable(false)]
		public string DefaultExtension { get; protected set; }

		[Browsable(false)]
		public string Filter { get; set; }

		/// <summary>Whether the format can be used on this machine.</summary>
		[Browsable(false)]
		public virtual bool Available => true;

		[Browsable(false)]
		public virtual ProductionCapabilitiesFlags ProductionCapabilities => ProductionCapabilitiesFlags.FileOutput | ProductionCapabilitiesFlags.SingleFile;

		private Size m_size = new Size(800, 600);

		/// <summary>Size of the produced image in pixels.</summary>
		[Browsable(false)]
		public virtual Size Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		[Browsable(false)]
		public int Width
		{
			get { return Size.Width; }
			set { Size = new Size(value, Size.Height); }
		}

		[Browsable(false)]
		public int Height
		{
			get { return Size.Height; }
			set { Size = new Size(Size.Width, value); }
		}

		/// <summary>The area of the drawing (in the coordinates the handlers paint in) that is mapped onto the image.</summary>
		[Browsable(false)]
		public ParallelogramF Viewport { get; set; }

		/// <summary>Keeps the produced image after an export (see <see cref="IsProduced"/>).</summary>
		[Browsable(false)]
		public bool PreserveImage { get; set; }

		[Browsable(false)]
		public IServiceProvider ServiceProvider { get; set; }

		[Browsable(false)]
		public PerformanceMonitor PerformanceMonitor { get; set; }

		#endregion

		#region Events

		public event DrawEventHandler BeforeDraw;
		public event DrawEventHandler Draw;
		public event DrawEventHandler AfterDraw;
		public event DrawEventHandler BeforeSaveImage;
		public event DrawEventHandler AfterSaveImage;
		public event ImageMetaInformationEventHandler ImageMetaInformationRequested;

		protected virtual void OnBeforeDraw(DrawImageEventArgs e)
		{
			BeforeDraw?.Invoke(this, e);
		}

		protected virtual void OnDraw(DrawImageEventArgs e)
		{
			Draw?.Invoke(this, e);
		}

		protected virtual void OnAfterDraw(DrawImageEventArgs e)
		{
			AfterDraw?.Invoke(this, e);
		}

		protected virtual void OnBeforeSaveImage(DrawImageEventArgs e)
		{
			BeforeSaveImage?.Invoke(this, e);
		}

		protected virtual void OnAfterSaveImage(DrawImageEventArgs e)
		{
			AfterSaveImage?.Invoke(this, e);
		}

		/// <summary>
		/// Asks the <see cref="ImageMetaInformationRequested"/> handlers for a document property
		/// (title, author...); null when nobody answers.
		/// </summary>
		public object RequestMetaInformation(ImageMetaInformationEventArgs.ImageMetaInformationTypes imageMetaInformationType)
		{
			var handler = ImageMetaInformationRequested;
			if (handler == null)
				return null;
			var args = new ImageMetaInformationEventArgs(imageMetaInformationType);
			handler(this, args);
			return args.Value;
		}

		/// <summary>Whether the painting components should mark their begin and end in the output.</summary>
		public virtual bool GetUseMetafileComments() => false;

		#endregion

		#region Production steps

		protected abstract void InternalCreateImage(DrawImageEventArgs e);
		protected abstract void InternalCreateGraphics(DrawImageEventArgs e);
		protected abstract void InternalInitTransform(DrawImageEventArgs e);
		protected abstract void InternalSaveImage(DrawImageEventArgs e);

		protected virtual DrawImageEventArgs CreateDrawEventArgs(Stream stream, ParallelogramF srcBounds)
		{
			return new DrawImageEventArgs(stream, srcBounds, new Rectangle(Point.Empty, Size));
		}

		private IImage m_producedImage;

		[Browsable(false)]
		public virtual bool IsProduced => m_producedImage != null;

		/// <summary>Releases the image kept by <see cref="PreserveImage"/>.</summary>
		public virtual void UnproduceImage()
		{
			if (m_producedImage != null)
			{
				m_producedImage.Dispose();
				m_producedImage = null;
			}
		}

		/// <summary>
		/// Runs all steps. With <paramref name="stream"/> null the image is only drawn, not
		/// written. Returns the image when <paramref name="keepImage"/> is set (the caller owns it).
		/// </summary>
		protected IImage Produce(Stream stream, bool keepImage)
		{
			UnproduceImage();
			var e = CreateDrawEventArgs(stream, Viewport);
			e.PreserveImage = keepImage || PreserveImage;
			try
			{
				InternalCreateImage(e);
				InternalCreateGraphics(e);
				InternalInitTransform(e);

				OnBeforeDraw(e);
				try
				{
					if (!e.Cancel)
						OnDraw(e);
				}
				finally
				{
					OnAfterDraw(e);
				}
				if (e.Cancel)
					return null;

				OnBeforeSaveImage(e);
				InternalSaveImage(e);
				OnAfterSaveImage(e);

				if (PreserveImage && !keepImage)
				{
					m_producedImage = e.Image;
				}
				return keepImage ? e.Image : null;
			}
			finally
			{
				// The stream belongs to the caller; only graphics (and the image unless kept) go.
				e.Stream = null;
				e.DisposeObjects();
			}
		}

		/// <summary>Draws the image and returns it; the caller disposes it.</summary>
		public virtual IImage GetAsImage()
		{
			return Produce(null, true);
		}

		public virtual void SaveToStream(Stream s)
		{
			if (s == null)
				throw new ArgumentNullException(nameof(s));
			Produce(s, false);
		}

		public virtual void SaveToFile(SaveImageToFileEventArgs e)
		{
			if (e == null)
				throw new ArgumentNullException(nameof(e));
			using (var fs = new FileStream(e.Filename, FileMode.Create, FileAccess.Write))
			{
				SaveToStream(fs);
			}
		}

		/// <summary>Saving images too large for memory; formats that cannot do better save normally.</summary>
		public virtual void SaveToFileLarge(SaveImageToFileEventArgs e)
		{
			SaveToFile(e);
		}

		/// <summary>Adds one more drawing to an existing file (formats with MultipleDrawingsPerFile).</summary>
		public virtual void AppendToFile(SaveImageToFileEventArgs e)
		{
			throw new NotSupportedException(string.Format("{0} kann keine Zeichnung an eine Datei anhängen.", GetType().Name));
		}

		#endregion

		public virtual void Dispose()
		{
			UnproduceImage();
			BeforeDraw = null;
			Draw = null;
			AfterDraw = null;
			BeforeSaveImage = null;
			AfterSaveImage = null;
			ImageMetaInformationRequested = null;
		}

		#region IXmlSerializable

		/// <summary>
		/// The settings of the format as attributes: size, and where the format has them the
		/// resolution and the transparency, so export settings can store and copy them.
		/// </summary>
		public virtual System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void WriteXml(System.Xml.XmlWriter writer)
		{
			System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
			writer.WriteAttributeString("Width", Width.ToString(inv));
			writer.WriteAttributeString("Height", Height.ToString(inv));
			IFormatWithResolution withResolution = this as IFormatWithResolution;
			if (withResolution != null)
			{
				writer.WriteAttributeString("ResolutionX", withResolution.Resolution.Width.ToString(inv));
				writer.WriteAttributeString("ResolutionY", withResolution.Resolution.Height.ToString(inv));
			}
			IUseTransparency transparency = this as IUseTransparency;
			if (transparency != null)
			{
				writer.WriteAttributeString("UseTransparency", transparency.UseTransparency ? "true" : "false");
			}
		}

		public virtual void ReadXml(System.Xml.XmlReader reader)
		{
			System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
			int width, height;
			if (int.TryParse(reader.GetAttribute("Width"), System.Globalization.NumberStyles.Integer, inv, out width)
				&& int.TryParse(reader.GetAttribute("Height"), System.Globalization.NumberStyles.Integer, inv, out height))
			{
				Size = new Size(width, height);
			}
			IFormatWithResolution withResolution = this as IFormatWithResolution;
			int resX, resY;
			if (withResolution != null
				&& int.TryParse(reader.GetAttribute("ResolutionX"), System.Globalization.NumberStyles.Integer, inv, out resX)
				&& int.TryParse(reader.GetAttribute("ResolutionY"), System.Globalization.NumberStyles.Integer, inv, out resY))
			{
				withResolution.Resolution = new Size(resX, resY);
			}
			IUseTransparency transparency = this as IUseTransparency;
			string useTransparency = reader.GetAttribute("UseTransparency");
			if (transparency != null && useTransparency != null)
			{
				transparency.UseTransparency = string.Equals(useTransparency, "true", StringComparison.OrdinalIgnoreCase);
			}
			// The element, with anything below it, is consumed whole.
			reader.Skip();
		}

		#endregion

		public override string ToString()
		{
			return Caption ?? GetType().Name;
		}
	}
}
