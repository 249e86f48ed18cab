/*
 * Fetches a single PNG map image per call from a map server through the generated XML request
 * client. GetImage builds a map request for the given Mercator rectangle and pixel size, sends it,
 * and retries once after a WebException. Any returned bytes are decoded into a bitmap by the
 * drawing factory. It also reports the section the server actually rendered, which can differ from
 * the one requested.
 */
namespace BriveVik.PTVConnector {
	using System;
	using System.IO;

	using BriveVik.Drawing;
	using BriveVik.Common;
	using BriveVik.WindowlessComponents;
	using BriveVik.WindowlessComponents.Special.Predefined.Raster;
	using BriveVik.PTVConnector.de.ptv.xml;

	public class PTVEServerRasterProvider : PTVRasterProvider {
		private string _URL = global::BriveVik.PTVConnector.Properties.Settings.Default.ServerURL;
		private string _MapName = global::BriveVik.PTVConnector.Properties.Settings.Default.MapName;

		public PTVEServerRasterProvider(Drawing.IDrawingFactory fact) : base(fact) {
		}

		public string URL {
			get { return this._URL; }
			set {
				this._URL = value;
				this.m_cachedCompleteImage = null;
			}
		}
		public string MapName {
			get { return this._MapName; }
			set {
				this._MapName = value;
				this.m_cachedCompleteImage = null;
			}
		}

		protected override IImage GetImage(RectangleF frtRequestedMerc, Size szBmp, out RectangleF frtResultingMerc, OutputContext outputContext) {
			var req = new MapRequest();
			var reqGet = new Request();
			var co = new Coordinates();
			var map = new Map();
			var vis = new VisibleSection();
			var img = new ImageFile();

			IBitmap imgResult = null;

			frtResultingMerc = RectangleF.Empty;

			// Rectangle Top feeds the request's bottom and Bottom feeds its top, matching Mercator
			// y values that grow northward; the long casts drop fractions.
			vis.left = (long)frtRequestedMerc.Left;
			vis.bottom = (long)frtRequestedMerc.Top;
			vis.right = (long)frtRequestedMerc.Right;
			vis.top = (long)frtRequestedMerc.Bottom;
			// These Specified flags make the XML serializer include the optional fields; without
			// them the values are left out of the request.
			vis.rightSpecified = vis.topSpecified = vis.leftSpecified = vis.bottomSpecified = true;
			map.VisibleSection = vis;
			map.Name = MapName;
			map.ShowScale = false;
			map.ShowScaleSpecified = true;
			img.Format = MapFileFormatEnum.PNG;
			img.SizeX = (ulong)szBmp.Width;
			img.SizeXSpecified = true;
			img.SizeY = (ulong)szBmp.Height;
			img.SizeYSpecified = true;
			map.ImageFile = img;
			co.Format = CoordinateFormatEnum.Mercator;
			reqGet.Coordinates = co;
			reqGet.Map = map;
			reqGet.Type = "eMap.Map";
			reqGet.Version = "2";
			reqGet.User = "";
			reqGet.Pwd = "";
			req.Url = this._URL;

			req.UseDefaultCredentials = true;

			Response rspGet = null;
			try {
				// If the retry also fails, its exception propagates to the caller.
				rspGet = req.ExecuteRequest(reqGet);
			}
			catch (System.Net.WebException) {
				// Netzwerkoperationen können vereinzelt fehlschlagen, daher wird die Anfrage einmal wiederholt.
				rspGet = req.ExecuteRequest(reqGet);
			}
			finally {
				// When there is no response or no image bytes, the method returns null and
				// frtResultingMerc stays Empty.
				if (rspGet != null && rspGet.Image != null) {
					var result = new MemoryStream(rspGet.Image);
					imgResult = this.DrawingFactory.CreateBitmap(result);
					// GetCompleteImage normalizes this rendered section and converts it to
					// latitude and longitude corners.
					frtResultingMerc = RectangleF.FromLTRB(rspGet.VisibleMapSection.left,
						rspGet.VisibleMapSection.top,
						rspGet.VisibleMapSection.right,
						rspGet.VisibleMapSection.bottom);
				}
			}
			return imgResult;
		}
	}
}
