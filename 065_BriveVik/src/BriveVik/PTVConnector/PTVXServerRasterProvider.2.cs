/*
 * Renders a map for a Mercator bounding box through the xMap web service, for use by the base
 * raster provider. The server's reported visible section becomes the resulting bounds, and the
 * returned bytes are decoded into an image. A failed service call or failed decoding produces a
 * null image instead of an exception. Changing the URL clears the inherited cached image.
 */
using System;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Projection;
using BriveVik.PTVConnector.xmap;

namespace BriveVik.PTVConnector
{
	public class PTVXServerRasterProvider : PTVRasterProvider
	{
		private string _URL = Properties.Settings.Default.xMapServerURL;

		public PTVXServerRasterProvider(IDrawingFactory fact) : base(fact)
		{
		}
		public string URL { get { return _URL; } set { _URL = value; m_cachedCompleteImage = null; } }

		protected override IImage GetImage(RectangleF frtRequestedMerc, Size szBmp, out RectangleF frtResultingMerc, OutputContext outputContext)
		{
			// Creates .NET XML Web Service stub object instance  
			XMapWSService xmapWS = new XMapWSService();
			ImageInfo imageInfo = new ImageInfo();
			CallerContext callerContext = new CallerContext();
			MapParams mapParams = new MapParams();
			BoundingBox boundingBox = new BoundingBox();

			// Sets up the URL to the web service  
			xmapWS.Url = URL;

			boundingBox.leftTop = new xmap.Point();
			boundingBox.rightBottom = new xmap.Point();
			boundingBox.leftTop.point = new PlainPoint();
			boundingBox.rightBottom.point = new PlainPoint();

			// Left/Top go into leftTop and Right/Bottom into rightBottom unchanged, without any
			// vertical swap.
			boundingBox.leftTop.point.x = frtRequestedMerc.Left;
			boundingBox.leftTop.point.y = frtRequestedMerc.Top;
			boundingBox.rightBottom.point.x = frtRequestedMerc.Right;
			boundingBox.rightBottom.point.y = frtRequestedMerc.Bottom;

			mapParams.showScale = false;
			mapParams.useMiles = false;

			imageInfo.width = (int)BitmapSize.Width;
			imageInfo.height = (int)BitmapSize.Height;
			imageInfo.format = ImageFileFormat.PNG;
			imageInfo.imageParameter = "bpp:24";

			Map map;
			try
			{
				map = xmapWS.renderMapBoundingBox(boundingBox, mapParams, imageInfo, null, true, null);
			}
			catch (Exception)
			{
				frtResultingMerc = default(RectangleF);
				return null;
			}


			// The width and height are differences of the server's corners, so they take whatever
			// sign the server's coordinates produce.
			frtResultingMerc = new RectangleF(
				(float)map.visibleSection.boundingBox.leftTop.point.x,
				(float)map.visibleSection.boundingBox.leftTop.point.y,
				(float)(map.visibleSection.boundingBox.rightBottom.point.x - map.visibleSection.boundingBox.leftTop.point.x),
				(float)(map.visibleSection.boundingBox.rightBottom.point.y - map.visibleSection.boundingBox.leftTop.point.y)
				);

			System.IO.MemoryStream stream = new System.IO.MemoryStream();
			IImage bmp = null;
			stream.Write(map.image.rawImage, 0, map.image.rawImage.Length);
			// Rewinding after the write lets the decoder read the image from its first byte.
			stream.Seek(0, System.IO.SeekOrigin.Begin);
			try
			{
				// The output context's drawing factory is preferred, with the global factory used
				// when no context or destination graphics exists. A decoding failure leaves bmp
				// null.
				bmp = (outputContext?.DstGraphics?.DrawingFactory ?? Drawing.Factories.Instance).CreateImage(stream);
			}
			catch
			{
			}
			return bmp;
		}
	}
}
