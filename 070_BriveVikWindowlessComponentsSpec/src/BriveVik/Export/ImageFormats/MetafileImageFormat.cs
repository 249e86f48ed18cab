using System;
using System.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Text;
using BriveVik.Common.TypeConverter;
using FormatResources = BriveVik.WindowlessComponents.Special.ImportExport.Resources;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// Vector export into an enhanced metafile (EMF). The metafile is recorded in pixel units of
	/// <see cref="BaseImageFormat.Size"/>.
	/// </summary>
	public class MetafileImageFormat : BaseImageFormat
	{
		/// <summary>
		/// The device whose resolution and fonts the metafile is recorded against.
		/// </summary>
		public enum ReferenceDeviceModes
		{
			Screen,
			XpsPrinter,
		}

		public class ReferenceDeviceModesConverter : KlartextTypeConverter
		{
			public ReferenceDeviceModesConverter()
				: base(new object[] { ReferenceDeviceModes.Screen, ReferenceDeviceModes.XpsPrinter },
					   new string[] { FormatResources.ReferenceDeviceModes_Screen, FormatResources.ReferenceDeviceModes_XpsPrinter })
			{
			}
		}

		/// <summary>Reference device of new metafile exports (a program setting).</summary>
		public static ReferenceDeviceModes DefaultReferenceDeviceMode { get; set; } = ReferenceDeviceModes.Screen;

		private const string XpsPrinterName = "Microsoft XPS Document Writer";

		/// <summary>Whether the reference device is available here (the XPS printer must be installed).</summary>
		public static bool CanUseMode(ReferenceDeviceModes mode)
		{
			if (mode != ReferenceDeviceModes.XpsPrinter)
				return true;
			try
			{
				return new System.Drawing.Printing.PrinterSettings { PrinterName = XpsPrinterName }.IsValid;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public MetafileImageFormat(IDrawingFactory fact)
			: this(fact, FormatResources.EMFFormat, ".emf")
		{
		}

		protected MetafileImageFormat(IDrawingFactory fact, string caption, string defaultExtension)
			: base(fact, caption, ImageFormat.Emf, defaultExtension)
		{
		}

		public EmfType EmfType { get; set; } = EmfType.EmfOnly;

		public TextRenderingHint TextRenderingHint { get; set; } = TextRenderingHint.AntiAlias;

		public override bool GetUseMetafileComments() => true;

		protected override void InternalCreateImage(DrawImageEventArgs e)
		{
			using (IGraphics reference = CreateReferenceGraphics())
			{
				e.Image = DrawingFactory.CreateMetafile(reference, new RectangleF(0, 0, Math.Max(1, Width), Math.Max(1, Height)), MetafileFrameUnit.Pixel, EmfType);
			}
		}

		/// <summary>
		/// The graphics of the reference device; the XPS printer when chosen and installed,
		/// otherwise the screen.
		/// </summary>
		private IGraphics CreateReferenceGraphics()
		{
			if (DefaultReferenceDeviceMode == ReferenceDeviceModes.XpsPrinter && CanUseMode(ReferenceDeviceModes.XpsPrinter))
			{
				var ps = new System.Drawing.Printing.PrinterSettings { PrinterName = XpsPrinterName };
				return new BriveVik.Drawing.Winforms.WFGraphics(ps.CreateMeasurementGraphics());
			}
			return DrawingFactory.CreateGraphics();
		}

		protected override void InternalCreateGraphics(DrawImageEventArgs e)
		{
			e.Graphics = DrawingFactory.CreateGraphics(e.Image);
			e.Graphics.PageUnit = GraphicsUnit.Pixel;
			e.Graphics.TextRenderingHint = TextRenderingHint;
			e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
		}

		protected override void InternalInitTransform(DrawImageEventArgs e)
		{
			if (e.SrcBounds == null)
				return;
			var dest = new ParallelogramF(new RectangleF(0, 0, Width, Height));
			Matrix mtx = e.SrcBounds.GetTransformation(dest);
			e.Graphics.MultiplyTransform(mtx, MatrixOrder.Prepend);
		}

		protected override void InternalSaveImage(DrawImageEventArgs e)
		{
			// The recording ends when the graphics is released; only then can the metafile be written.
			if (e.Graphics != null)
			{
				e.Graphics.Dispose();
				e.Graphics = null;
			}
			if (e.Stream == null)
				return;
			var mf = e.Image as IMetafile;
			if (mf == null || !mf.SaveEnhMetafileToStream(e.Stream))
				throw new IOException("Die Metadatei konnte nicht geschrieben werden.");
		}
	}

	/// <summary>EMF+ (dual) metafile export.</summary>
	public class EMFPlusImageFormat : MetafileImageFormat
	{
		public EMFPlusImageFormat(IDrawingFactory fact)
			: base(fact, FormatResources.EMFPlusMetafile, ".emf")
		{
			EmfType = EmfType.EmfPlusDual;
		}
	}
}
