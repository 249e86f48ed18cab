/*
 * Fetches one map image from a PTV xMapServer through its web service. GetImage sends the
 * requested Mercator bounding box and the configured bitmap size, then returns the decoded PNG
 * together with the section the server actually rendered. Changing URL clears
 * m_cachedCompleteImage, the cached image held in the PTVRasterProvider base.
 */
using BriveVik.Drawing;
using PTV = BriveVik.PTVConnector.xmap;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using System;
using System.IO;

namespace BriveVik.PTVConnector
{
    /// <summary>
    /// Methoden für den Zugriff auf den PTV-XMapserver
    /// </summary>
    public class PTVXServerRasterProvider : PTVRasterProvider
    {
        public PTVXServerRasterProvider(IDrawingFactory fact)
            : base(fact)
        {
        }

        /// <summary>X-Map-Server-URL</summary>
        private string _URL = BriveVik.PTVConnector.Properties.Settings.Default.xMapServerURL;

        /// <summary>Adresse des XMapServers</summary>
        public string URL
        {
            get { return _URL; }
            set 
            { 
                _URL = value;
                m_cachedCompleteImage = null;
            }
        }

        /// <summary>
        /// If the service call fails, the method returns null with an empty resulting area. If only
        /// decoding fails, it still returns null but keeps the area the server reported.
        /// </summary>
        protected override IImage GetImage(RectangleF frtRequestedMerc, Size szBmp, out RectangleF frtResultingMerc, WindowlessComponents.Special.Predefined.Raster.OutputContext outputContext)
        {
            PTV.XMapWSService myService = new PTV.XMapWSService();
            PTV.ImageInfo imgInfo = new PTV.ImageInfo();
            PTV.CallerContext callerCon = new PTV.CallerContext();
            PTV.MapParams mapParams = new PTV.MapParams();
            PTV.BoundingBox boundings = new PTV.BoundingBox();
            
            myService.Url = URL;

            boundings.leftTop = new PTV.Point();
            boundings.rightBottom = new PTV.Point();
            boundings.leftTop.point = new PTV.PlainPoint();
            boundings.rightBottom.point = new PTV.PlainPoint();
            // Left/Top and Right/Bottom are copied unchanged into the leftTop and rightBottom
            // points, so the caller's rectangle decides which edge is north.
            boundings.leftTop.point.x = frtRequestedMerc.Left;
            boundings.leftTop.point.y = frtRequestedMerc.Top;
            boundings.rightBottom.point.x = frtRequestedMerc.Right;
            boundings.rightBottom.point.y = frtRequestedMerc.Bottom;

            mapParams.showScale = false;
            mapParams.useMiles = false;

            // The size comes from the BitmapSize property, not from the szBmp argument.
            imgInfo.width = BitmapSize.Width;
            imgInfo.height = BitmapSize.Height;
            imgInfo.format = PTV.ImageFileFormat.PNG;
            imgInfo.imageParameter = "bpp:24";

            PTV.Map map;
            try
            {
                map = myService.renderMapBoundingBox(boundings, mapParams, imgInfo, null, true, null);
            }
            catch (Exception)
            { 
                frtResultingMerc = new RectangleF();
                return null;
            }

            // Width and height are differences between the returned corners, so the height is
            // negative when y grows northward. For example, leftTop y 6000 and rightBottom y 5000
            // give Y 6000 and height -1000.
            frtResultingMerc = new RectangleF(
                (float)map.visibleSection.boundingBox.leftTop.point.x,
                (float)map.visibleSection.boundingBox.leftTop.point.y,
                (float)(map.visibleSection.boundingBox.rightBottom.point.x - map.visibleSection.boundingBox.leftTop.point.x),
                (float)(map.visibleSection.boundingBox.rightBottom.point.y - map.visibleSection.boundingBox.leftTop.point.y) );

            
            MemoryStream ms = new MemoryStream();

            IImage bitmap = null;

            ms.Write(map.image.rawImage, 0, map.image.rawImage.Length);
            // Rewinds the stream, because after Write its position sits at the end and CreateImage
            // would find no data.
            ms.Seek(0, SeekOrigin.Begin);

            try
            {
                // Prefers the drawing factory of the output's destination graphics. It falls back
                // to the global factory when there is no output context, no destination graphics,
                // or no factory. A failed cast lands in the catch block and yields null.
                IDrawingFactory fact = 
                    (outputContext != null && ((IHasDrawingFactory)outputContext.DstGraphics)?.DrawingFactory != null)
                    ? ((IHasDrawingFactory)outputContext.DstGraphics).DrawingFactory
                    : BriveVik.Drawing.Factories.Instance;
                bitmap = fact.CreateImage(ms);
                
            }
            catch
            {
            }
            return bitmap;
            
        }
    }
}
