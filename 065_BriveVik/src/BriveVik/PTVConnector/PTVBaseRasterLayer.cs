/*
 * Abstract raster layer that fetches its picture through a raster provider, which the subclass
 * creates in CreateProvider, and exposes that provider's tile grid as editable properties. Each
 * property reads and writes through the RasterProvider cast of ImageProvider. Before each draw,
 * internalDrawContent gives the provider the request bitmap size, the output device size and the
 * target projection, and only then calls the base draw. Property setters and Invalidate drop the
 * provider's cached image, so the next paint fetches a new one.
 */
namespace BriveVik.PTVConnector {
	using System;
	using System.ComponentModel;
	using System.Xml;

	using BriveVik.Drawing;
	using BriveVik.Projection;
	using BriveVik.Common;
	using BriveVik.Common.PropertyGrid;
	using BriveVik.Common.Interfaces.ControlBehaviour;
	using BriveVik.Common.Xml;
	using BriveVik.Common.TypeConverter;
	using BriveVik.WindowlessComponents;
	using BriveVik.WindowlessComponents.Special.Predefined.Raster;

	[DefaultResourceClass(typeof(BriveVik.PTVConnector.PTVBaseRasterLayer_Resources))]
	public abstract class PTVBaseRasterLayer : RasterLayer {
		/// <summary>
		/// Upper bound for tiles on either axis: the underscore setters throw above it, while
		/// TilesX and TilesY clamp to it.
		/// </summary>
		private const int MaxKachelnPerRow = 50;

		protected abstract PTVRasterProvider CreateProvider();

		/// <summary>
		/// Cap in pixels for the request bitmap; CalcBitmapExtends shrinks the drawn extent to fit
		/// while keeping its aspect ratio.
		/// </summary>
		private BriveVik.Drawing.Size m_sizeMaxBitmapSize = new Drawing.Size(1023, 1023);

		public PTVBaseRasterLayer() {
			// The abstract CreateProvider runs from this base constructor, so the override
			// executes before the subclass constructor body.
			this.ImageProvider =  this.CreateProvider();
		}

		static PTVBaseRasterLayer() {
			Initializer.Initialize();
		}

		public override void Dispose() {
			base.Dispose();
		}

		protected override void CreateCustomSignatureScalingController() {
		}

		private PTVRasterProvider RasterProvider {get {return this.ImageProvider as PTVRasterProvider;}}

		[CategoryRes("Kachelung")]
		[LTPropertyRes("KachelnProZeile", Condition="UseManualTiles")]
		public int _TilesX {
			get {return this.TilesX;}
			set {
				if (value < 0 || value > MaxKachelnPerRow) {
					throw new ArgumentOutOfRangeException();
				}
				this.TilesX = value;
			}
		}

		/// <summary>
		/// Column count of the provider's tile grid. An unchanged value returns at once and a
		/// negative one throws. The change notification carries the old and new values and is
		/// raised before the provider is updated; the layer then repaints.
		/// </summary>
		public int TilesX {
			get {return this.RasterProvider.Columns;}
			set {
				if (value == this.RasterProvider.Columns) { return; }
				if (value < 0) {
					throw new ArgumentOutOfRangeException();
				}
				value = Math.Min(value, MaxKachelnPerRow);
				this.RaisePropertyChanged("TilesX", this.RasterProvider.Columns, value);
				this.RasterProvider.Columns = value;
				this.Invalidate();
			}
		}

		[CategoryRes("Kachelung")]
		[LTPropertyRes("KachelnProSpalte", Condition="UseManualTiles")]
		public int _TilesY {
			get {return this.TilesY;}
			set {
				if (value < 0 || value > MaxKachelnPerRow) {
					throw new ArgumentOutOfRangeException();
				}
				this.TilesY = value;
			}
		}

		public int TilesY {
			get {return this.RasterProvider.Rows;}
			set {
				if (value == this.RasterProvider.Rows) { return; }
				if (value < 0) {
					throw new ArgumentOutOfRangeException();
				}
				value = Math.Min(value, MaxKachelnPerRow);
				this.RaisePropertyChanged("TilesY", this.RasterProvider.Rows, value);
				this.RasterProvider.Rows = value;
				this.Invalidate();
			}
		}

		public bool UseManualTiles {
			get { return !this.UseTileCalculation;}
		}

		[CategoryRes("Kachelung")]
		[LTPropertyRes("KachelnAutomatischBerechnen")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(BoolDefaultTypeConverter))]
		public bool UseTileCalculation {
			get { return this.RasterProvider.UseTileCalculation;}
			set {
				if (value == this.RasterProvider.UseTileCalculation) { return; }
				this.RaisePropertyChanged("UseTileCalculation", this.RasterProvider.UseTileCalculation, value);
				this.RasterProvider.UseTileCalculation = value;
				this.Invalidate();
			}
		}

		public override SizeMode SizeMode { get {return this.FillGeographicArea?SizeMode.Free:base.SizeMode;}}

		public Size MaxBitmapSize {
			get {return m_sizeMaxBitmapSize;}
			set {m_sizeMaxBitmapSize = value;}
		}

		/// <summary>
		/// Intersects the transformed layer bounds with the root bounds, then fits them to the cap
		/// one axis at a time. With 1023 as the cap, 2046x600 becomes 1023x300 (600*1023/2046)
		/// after the width pass, and the height pass leaves it alone. Integer division rounds the
		/// scaled side down.
		/// </summary>
		protected virtual Rectangle CalcBitmapExtends(PaintArgs e) {
			Rectangle rtBounds = Rectangle.Empty;

			var rtLocation = Location.Transform(CompositeTransform);
			var rtRoot = this.Control.Root.Location;
			rtBounds = Rectangle.Intersect(rtLocation.Bounds.Ceiling(),rtRoot.Bounds.Ceiling());
			if (rtBounds.Width > m_sizeMaxBitmapSize.Width) {
				rtBounds.Height = rtBounds.Height * m_sizeMaxBitmapSize.Width / rtBounds.Width;
				rtBounds.Width = m_sizeMaxBitmapSize.Width;
			}
			if (rtBounds.Height > m_sizeMaxBitmapSize.Height) {
				rtBounds.Width = rtBounds.Width * m_sizeMaxBitmapSize.Height / rtBounds.Height;
				rtBounds.Height = m_sizeMaxBitmapSize.Height;
			}
			return rtBounds;
		}

		Size CalcOutputDeviceSize(PaintArgs e) {
			RectangleF rt = RectangleFExtensions.TransformRect(this.Location.Bounds, e.Graphics);
			rt = rt.GetNormalized();
			Rectangle rtPhysical = e.PhysicalBounds;

			rtPhysical = Rectangle.Intersect(rtPhysical, rt.Ceiling());

			return Size.Ceiling(rtPhysical.Size);
		}

		/// <summary>
		/// _realNeededBitmapSize gets the visible device size in 96-DPI units, so a 1200-pixel
		/// print width at 600 DPI becomes 1200*96/600 = 192.
		/// </summary>
		protected override void internalDrawContent(PaintArgs e) {
			Rectangle rtBounds = this.CalcBitmapExtends(e);
			var szElementInput = this.CalcOutputDeviceSize(e);
			szElementInput.Width = (int) (szElementInput.Width*96 / e.Graphics.DpiX);
			szElementInput.Height = (int)(szElementInput.Height * 96 / e.Graphics.DpiY);

			// An empty intersection yields zero, which the provider's BitmapSize setter rejects
			// with an exception, so both sides are raised to at least 1.
			rtBounds.Width = Math.Max(rtBounds.Width, 1);
			rtBounds.Height = Math.Max(rtBounds.Height, 1);

			this.RasterProvider.BitmapSize = new Size(rtBounds.Width, rtBounds.Height);
			this.RasterProvider._realNeededBitmapSize = szElementInput;

			if (this.GeographicArea != null) {
				this.RasterProvider.outProj = this.GeographicArea.ProjectionObject;
			}

			base.internalDrawContent(e);
		}

		public override void WriteXml(XmlWriter writer) {
			var xmlWriter = new LTXmlWriterHelper(writer);
			xmlWriter.WriteAttributeString("TilesX",this.TilesX);
			xmlWriter.WriteAttributeString("TilesY",this.TilesY);
			
			xmlWriter.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		/// <summary>
		/// A missing attribute keeps its current value. Loading goes through TilesX and TilesY, so
		/// an oversized count is clamped rather than rejected, and a changed value raises a
		/// notification.
		/// </summary>
		public override void ReadXml(XmlReader reader) {
			var xmlReader = new LTXmlReaderHelper(reader);
			this.TilesX = xmlReader.GetAttribute("TilesX",this.TilesX);
			this.TilesY = xmlReader.GetAttribute("TilesY",this.TilesY);
			
			xmlReader.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		/// <summary>
		/// Discards the cached complete image before the base repaint; the null check covers an
		/// ImageProvider of another type.
		/// </summary>
		public override void Invalidate() {
			if (this.RasterProvider != null) {
				this.RasterProvider.InvalidateCachedImage();
			}
			base.Invalidate();
		}

		public override EstimatedPaintDuration EstimatedPaintDuration {
			get { return EstimatedPaintDuration.WebService; }
		}

		protected override bool ShowTransparencyColorProperty {
			get { return false; }
		}

		protected override bool ShowTransparencyAlphaProperty {
			get { return false; }
		}

	}
}
