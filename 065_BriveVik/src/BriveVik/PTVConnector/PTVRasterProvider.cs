/*
 * Abstract image provider that obtains one complete map image and serves it to the layer as a grid
 * of tiles. A call to GetImage with a tile index first gets the complete image from
 * GetCompleteImage. That method converts the requested latitude/longitude area to Mercator, calls
 * the subclass's abstract GetImage, applies the transparency colour and caches the image with its
 * corners. The cache is reused until the draw action, bitmap size or covered area changes, or
 * until InvalidateCachedImage runs. Kachelung holds the tile grid and maps each tile index to a
 * source rectangle and to geographic corners.
 */
namespace BriveVik.PTVConnector {
	using System;
	using BriveVik.Drawing;
	using BriveVik.Drawing.Imaging;
	using BriveVik.Projection;

	using BriveVik.Common;
	using BriveVik.WindowlessComponents;
	using BriveVik.WindowlessComponents.Special.Predefined.Raster;
	using BriveVik.PTVConnector.de.ptv.xml;
	using BriveVik.PTVConnector.proj4;
	using Color = BriveVik.Drawing.Color;

	public abstract class PTVRasterProvider : IGeographicRasterResolutionDependentImageProvider, IGeographicRasterImageProvider, IHasDrawingFactory {
		private string _URL = global::BriveVik.PTVConnector.Properties.Settings.Default.ServerURL;
		private string _MapName = global::BriveVik.PTVConnector.Properties.Settings.Default.MapName;
		/// <summary>
		/// Pixel size requested from the server for the complete image.
		/// </summary>
		private Size _bitmapSize = new Size(400, 400);

        private IDrawingFactory m_fact;

		internal BriveVik.Projection.Projection outProj;

		/// <summary>
		/// Output device size in 96-DPI units, set by the layer; it drives KachelEnlargeFactor and
		/// the automatic tiling.
		/// </summary>
		internal Size _realNeededBitmapSize = new Size(400, 400);
		private RectangleF m_rtRequestedArea;

		/// <summary>
		/// Tile grid state; Columns, Rows and UseTileCalculation pass straight through to it.
		/// </summary>
		private Kachelung kachelung = new Kachelung();


		/// <summary>
		/// Für den Ausdruck.
		/// </summary>
		protected IImage m_cachedCompleteImage = null;
		/// <summary>
		/// Draw action that the cache belongs to; any other action makes GetCompleteImage dispose
		/// the cache.
		/// </summary>
		protected DrawAction m_cachedImagesDrawAction;
		protected ImageCorners m_cachedImageCorners;
		protected RectangleF m_cachedImageBoundsMerc;
		protected ImageProcessingOptions m_PrintImageProcessingOptions = ImageProcessingOptions.Automatic;
		protected ScreenImageProcessingOptions m_ScreenImageProcessingOptions = ScreenImageProcessingOptions.High;

		// Besonderheit von GetImage, dass dieses die Bounds des
		// zurück gegebenen Images nicht mehr zurück liefert, sondern tatsächlich sie im "rtResultingMerc" als
		// MercatorKoordinaten zurück liefert. Diese unterscheiden sich i.d.R. von den übergebenen Koordinaten.
		protected abstract IImage GetImage(RectangleF frtRequestedMerc, Size szBmp, out RectangleF frtResultingMerc, OutputContext outputContext);

		public PTVRasterProvider(IDrawingFactory fact)
		{
            this.m_fact = fact;
			kachelung.Projection = Projections.ProjMercator;
		}

        public IDrawingFactory DrawingFactory { get { return m_fact; } }

		public Size BitmapSize
		{
			get { return _bitmapSize; }
			set
			{
				// An unchanged size keeps the cache. Zero or negative sides throw before any state
				// changes, and any other new size disposes the cached image.
				if (_bitmapSize == value)
					return;
				if (value.Width <= 0 || value.Height <= 0)
					throw new ArgumentException(PTVBaseRasterLayer_Resources.BreiteOderHoeheDerBitmapDarfNicht0Sein);
				_bitmapSize = value;
				if (this.m_cachedCompleteImage != null)
					this.m_cachedCompleteImage.Dispose();
				this.m_cachedCompleteImage = null;
			}
		}

		public RectangleF CoveredArea
		{
			get { return m_rtRequestedArea; }
			set
			{
				if (m_rtRequestedArea == value)
					return;
				// Stores the normalized area, disposes the cache and recomputes the automatic
				// tiling. At that moment the tiling reads outProj and _realNeededBitmapSize, so
				// both should already be set. The tile size hint is 2000 divided by
				// KachelEnlargeFactor on each side; for example, a factor of 2.5 gives 800x800.
				this.m_rtRequestedArea = value;
				this.m_rtRequestedArea = m_rtRequestedArea.GetNormalized();
				if (this.m_cachedCompleteImage != null)
					this.m_cachedCompleteImage.Dispose();
				this.m_cachedCompleteImage = null;
				kachelung.UpdateAutoKachelung(m_rtRequestedArea,
					// Das ist noch nicht die definitive Bounds (ausgegebene), diese wird aber von Rastido
					// zunächst nicht zurück gegeben.
					RectangleF.Empty,
					this.outProj,
					new SizeF(2000 / this.KachelEnlargeFactor, 2000 / this.KachelEnlargeFactor),
					this._realNeededBitmapSize);
			}
		}
		/// <summary>
		/// This and IsImageAvailable return false for every input, so callers get images only by
		/// calling GetImage.
		/// </summary>
		public bool AreAllImagesAvailable
		{
			get { return false; }
		}

		public int ImageCount { get { return kachelung.Count; } }

		public int Columns { get { return kachelung.Columns; } set { kachelung.Columns = value; } }
		public int Rows { get { return kachelung.Rows; } set { kachelung.Rows = value; } }

		public bool UseTileCalculation { get { return kachelung.AutoCalc; } set { kachelung.AutoCalc = value; } }

		public bool IsImageAvailable(int n)
		{
			return false;
		}
		internal void InvalidateCachedImage()
		{
			// Clears the reference without disposing the image; the next GetCompleteImage call
			// fetches again.
			this.m_cachedCompleteImage = null;
		}

		/// <summary>
		/// A null outputContext leaves the stored draw action unchanged, so the cache survives. On
		/// a cache miss the method stores the image, its corners and its normalized Mercator
		/// bounds. If the subclass returns null, null is stored, so the next call tries again.
		/// </summary>
		protected IImage GetCompleteImage(out ImageCorners ic, OutputContext outputContext) {
			if (outputContext != null && this.m_cachedImagesDrawAction != outputContext.DrawAction) {
				if (this.m_cachedCompleteImage != null)
					this.m_cachedCompleteImage.Dispose();
				this.m_cachedCompleteImage = null;
				this.m_cachedImagesDrawAction = outputContext.DrawAction;
			}
			if (this.m_cachedCompleteImage != null) {
				ic = this.m_cachedImageCorners;
				return this.m_cachedCompleteImage;
			}
			
			int nLastRequestTickCount = Environment.TickCount;

			var mercRect = Projections.LatLonReqToMercBounds(this.m_rtRequestedArea);;
			RectangleF frtResultingMerc;

			IImage imgCompleteImage = this.GetImage(mercRect, this._bitmapSize, out frtResultingMerc, outputContext);
			imgCompleteImage = this.MakeBackgroundTransparent(imgCompleteImage, true);
			frtResultingMerc = frtResultingMerc.GetNormalized();

			ic = Projections.MercRectToLatLon(frtResultingMerc);

            this.m_cachedCompleteImage = imgCompleteImage;
			this.m_cachedImageCorners = ic;
			this.m_cachedImageBoundsMerc = frtResultingMerc;

			return imgCompleteImage;
		}

		public virtual void BeginGetImages()
		{
			return;
		}

		public IImage GetImage(int n, out ImageCorners ic)
		{
			// Passes no output context, so any cached image is reused regardless of draw action.
			return GetImage(n, out ic, null);
		}

		public void BeginDrawImages()
		{
		}
		public void EndDrawImages(Action<int> drawAction)
		{
		}

		protected virtual Color TransparencyColor
		{
			get { return Color.Transparent; }
		}

		/// <summary>
		/// Sets the scale of rasterized tiles: twice the ratio of device size to request size on
		/// the larger axis, never below 1, and 1 in PureMetafile mode. A device size of 1600x900
		/// against a 400x400 bitmap gives r = 8 and b = 4.5, so the factor is 8.
		/// </summary>
		protected float KachelEnlargeFactor
		{
			get
			{
				if (this.m_PrintImageProcessingOptions == ImageProcessingOptions.PureMetafile)
					return 1;

				const float fMinimumResolution = 2;
				float r = this._realNeededBitmapSize.Width * fMinimumResolution / this._bitmapSize.Width;
				float b = this._realNeededBitmapSize.Height * fMinimumResolution / this._bitmapSize.Height;
				var fRes = Math.Max(r, b);
				return Math.Max(fRes, 1);
			}
		}

		public ImageProcessingOptions PrintImageProcessingOptions { get { return this.m_PrintImageProcessingOptions; } set { this.m_PrintImageProcessingOptions = value; } }
		public ScreenImageProcessingOptions ScreenImageProcessingOptions { get { return m_ScreenImageProcessingOptions; } set { m_ScreenImageProcessingOptions = value; } }

		public IImage GetImage(int n, out ImageCorners ic, OutputContext outputContext)
		{
			// Valid indices run from 0 to ImageCount - 1; a missing complete image yields null.
			if (n < 0 || n >= this.ImageCount)
				throw new ArgumentOutOfRangeException("n");
			IImage imgCompleteImage = GetCompleteImage(out ic, outputContext);
			if (imgCompleteImage == null) { return null; }
			var unitComplete = GraphicsUnit.Pixel;
			var szPageSize = Size.Ceiling(imgCompleteImage.GetBounds(ref unitComplete).Size);
			var rectSrc = this.kachelung.GetKachelBounds(szPageSize, n);
			Rectangle rectDest = new Rectangle(0, 0, rectSrc.Width, rectSrc.Height);
            IImage imgTile = null;
            if (imgCompleteImage is IMetafile)
            {
				// A metafile source stays a metafile in PureMetafile mode, or in Automatic mode
				// with at most 16 tiles. Otherwise the tile is rasterized at KachelEnlargeFactor,
				// so a 100x80 tile with a factor of 3 becomes a 300x240 bitmap.
				bool bMetafile = this.m_PrintImageProcessingOptions == ImageProcessingOptions.PureMetafile;
				bMetafile |=
					this.m_PrintImageProcessingOptions == ImageProcessingOptions.Automatic
					&&
					this.ImageCount <= 16
					;
				if (!bMetafile)
				{
					var kachelEnlargeFactor = this.KachelEnlargeFactor;
					var bmp = this.DrawingFactory.CreateBitmap((int)(rectSrc.Width * kachelEnlargeFactor), (int)(rectSrc.Height * kachelEnlargeFactor));
					bmp.SetResolution(imgCompleteImage.HorizontalResolution, imgCompleteImage.VerticalResolution);
					imgTile = bmp;
					rectDest = new Rectangle(0, 0, imgTile.Width, imgTile.Height);
				}
				else {
					// The desktop graphics context serves only as the reference device for the new
					// metafile and is disposed right after creation.
					using (var gDesktop = BriveVik.Drawing.Winforms.Desktop.GetGraphics()) {
						imgTile = this.DrawingFactory.CreateMetafile(gDesktop, new Drawing.Rectangle(0,0,rectSrc.Width,rectSrc.Height), Drawing.Imaging.MetafileFrameUnit.Pixel);
					}
				}
            }
            else
            {
                // Bitmap sources are copied 1:1 into a tile of the same size.
                imgTile = this.DrawingFactory.CreateBitmap(rectSrc.Width, rectSrc.Height);
            }
			var g = this.DrawingFactory.CreateGraphics(imgTile);
			g.InterpolationMode = Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
			g.PageUnit = GraphicsUnit.Pixel;
			g.Clear(Color.Transparent);
            if (imgTile is IMetafile)
            {
				// Keeps the recorded drawing inside the metafile tile's own rectangle.
				g.SetClip(new Rectangle(0, 0, rectSrc.Width, rectSrc.Height));
            }
			g.DrawImage(imgCompleteImage, rectDest, rectSrc, GraphicsUnit.Pixel);
			g.Dispose();
			var unitTile = GraphicsUnit.Pixel;
			var rectSrcN = imgTile.GetBounds(ref unitTile);
			// Replaces the whole-image corners set by GetCompleteImage with the tile's corners,
			// which come from the cached Mercator bounds.
			ic = this.kachelung.GetKachelImageCorners(szPageSize, this.m_cachedImageBoundsMerc, n);			
			return imgTile;
		}

		private IImage MakeBackgroundTransparent(IImage img, bool disposeOldImage)
		{
			// Leaves the image as it is when the colour is Transparent. Bitmaps change in place. A
			// metafile may come back as a new object, and the old one is disposed only if it
			// differs and disposeOldImage is set.
			if (img == null || TransparencyColor == Color.Transparent)
				return img;
			if (img is IBitmap)
				(img as IBitmap).MakeTransparent(TransparencyColor);
			else if (img is IMetafile) {
				var oldImage = img;
				img = (img as IMetafile).MakeTransparent(TransparencyColor);
				if (disposeOldImage && oldImage != img)
					oldImage.Dispose();
			}
			return img;
		}
		#region INotifierProvider Member
		public event EventHandler<ImageAvailableEventArgs> NewImageAvailable;
		#endregion

		internal static Projection proj = Projections.ProjMercator;
	}
}
