/*
 * Asks the user for a WMS service address, reads the service's capabilities and turns each layer
 * into one or more predefined tile services, which are registered with PredefinedWmtsServices. For
 * each layer, the spatial reference systems it offers are filtered to those that can be projected
 * to WGS84 lat/lon. When an output projection hint is set, that list is narrowed to a single best
 * match. Each chosen system becomes a TileSystem with pseudo tiles and a GetMap URL template.
 * Progress goes through one shared ProgressEventArgs that OnExecute creates, and a handler can
 * cancel through it; a login dialog supplies credentials when the server requests them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.Web;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.UI;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands
{
    /// <summary>
    /// Command that runs the whole import and reports progress while the layers are converted.
    /// </summary>
    public class CommandAppendWMSLayers : Command, IProgressReporter
    {
        /// <summary>
        /// Bridges the client's CredentialsRequired event to a modal login dialog owned by
        /// ParentWindow.
        /// </summary>
        class CredentialsRequiredUIHandler
        {
            public CredentialsRequiredUIHandler(IWin32Window parentWindow)
            {
                ParentWindow = parentWindow;
            }

            public IWin32Window ParentWindow { get; private set; }

            public void HandleCredentialsRequired(object sender, CancelEventArgs e)
            {
                var client = sender as WMSClientBase;
                if (client is null)
                    return;

                var cred = new _CredentialSettings();
                // Cancel is set first so that closing the dialog without confirming leaves the
                // request cancelled; it is cleared only after credentials have been assigned.
                e.Cancel = true;
                // The dialog runs inside a PleaseWaitSuspend scope, which is disposed before the
                // credentials are stored on the client.
                using (new PleaseWaitSuspend())
                {
                    var mustResend = PageProperties.EditPropertiesSimple(ParentWindow, Raster_Commands_Resources.LoginErforderlich,
                        Raster_Commands_Resources.LoginErlaeuterung, cred);

                    if (!mustResend)
                        return;
                }

                client.Credentials = new NetworkCredential(cred.UserName, cred.Password);
                e.Cancel = false;
            }
        }

        [DefaultResourceClass(typeof(Raster_Commands_Resources))]
        class _CredentialSettings
        {
            /// <summary>
            /// A static constructor runs before the first instance exists, so the type is
            /// registered with the descriptor provider before the dialog edits it.
            /// </summary>
            static _CredentialSettings()
            {
                LtPropertySpecTypeDescriptionProvider.Register(typeof(_CredentialSettings));
            }

            [LTPropertyRes("UserName", Order = 10)]
            public string UserName { get; set; }

            [LTPropertyRes("Password", Order = 11)]
            public string Password { get; set; }
        }

        /// <summary>
        /// Created in OnExecute and reused for every progress report; RaiseProgressChanged writes
        /// into it and then reads its Cancel flag after firing.
        /// </summary>
        ProgressEventArgs m_pea;

        public CommandAppendWMSLayers()
            : base(DefaultText)
        {
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        string AskServiceUri()
        {
            // The box is prefilled with the last URI saved in the registry and offers the MRU list
            // "WmsSrcUrl".
            var inputbox = new InputBoxDialog(new PageInputWMSServiceUrl());

            string def = string.Empty;
            inputbox.Value = Registry.Default.ReadValue("Settings", "Last_Wms_URI", def);

            inputbox.MruListId = "WmsSrcUrl";
            bool repeat = false;
            do
            {
                // Returns null on cancel, which makes OnExecute stop.
                if (inputbox.ShowDialog() != DialogResult.OK)
                    return null;

            } while (repeat);

            // Stores the value untrimmed, but returns it trimmed, so a whitespace-only entry comes
            // back empty.
            Registry.Default.WriteValue("Settings", "Last_Wms_URI", inputbox.Value);

            return inputbox.Value.Trim();
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);
            // The progress args must exist before GetServices runs, because RaiseProgressChanged
            // writes into them.
            m_pea = new ProgressEventArgs(this, Text);
            ServiceBaseURI = AskServiceUri();
            if (string.IsNullOrEmpty(ServiceBaseURI))
                return;

            int cnt = 0;
            // Every service that GetServices produces is registered, including the partial list
            // left when progress is cancelled.
            foreach (var layer in GetServices(ServiceBaseURI, OutputProjectionHint, executeArgs.GetParentWindow()))
            {
                PredefinedWmtsServices.Instance.ExternalAddService(layer);
                cnt++;
            }

            MessageBox.Show(executeArgs.GetParentWindow(), string.Format(Raster_Commands_Resources.Fmt_Wms_Services_Added, cnt));
        }

        public SpatialReference OutputProjectionHint { get; set; }

        static XmlDocument GetCapabilitesXml(string capabilitiesRequest)
        {
            var result = new XmlDocument();
            result.XmlResolver = null;
            try
            {
                var client = RequestHelper.CreateDefaultWebClient();
                byte[] response = client.DownloadData(capabilitiesRequest);
                using (var ms = new MemoryStream(response))
                    result.Load(ms);
            }
            catch (Exception e)
            {
                return result;
            }

            return result;
        }

        public String ServiceBaseURI { get; set; }

        /// <summary>
        /// Builds a GetMap URL template from the service URL, keeping any query parameters already
        /// on it and overwriting the fixed WMS 1.1.1 ones.
        /// </summary>
        static string GetMapRequest(string url, string srs, string wmsVersion, string layerName,
            string imageMimeType)
        {
            var transformedUrlBuilder = new UriBuilder(url);

            var param = System.Web.HttpUtility.ParseQueryString(transformedUrlBuilder.Query);

            param["SRS"] = srs;
            param["VERSION"] = "1.1.1";
            param["REQUEST"] = "GetMap";
            // Width and height both use PseudoTileWidth, so every request is for a square tile of
            // the TileSystem's pixel size.
            param["WIDTH"] = XmlConvert.ToString(PseudoTileWidth);
            param["HEIGHT"] = XmlConvert.ToString(PseudoTileWidth);
            param["TRANSPARENT"] = "true";
            param["LAYERS"] = layerName;
            param["STYLES"] = string.Empty;
            // A plain-letter placeholder goes through query encoding unchanged, so it can be
            // swapped afterwards for the bracketed tokens, which then stay unencoded.
            param["BBOX"] = "RECT_MACROS";
            param["EXCEPTIONS"] = "application/vnd.ogc.se_inimage";
            param["FORMAT"] = imageMimeType;
            param["BGCOLOR"] = "0xFFFFFF";

            transformedUrlBuilder.Query = param.ToString();
            string temp = transformedUrlBuilder.ToString();

            temp = temp.Replace("RECT_MACROS", "[NativeXMin],[NativeYMin],[NativeXMax],[NativeYMax]");
            return temp;
        }

        public static string DefaultText = Raster_Commands_Resources.CommandAppendWMSLayersText;
        public static int PseudoTileWidth = 512;

        /// <summary>
        /// A system counts as valid when a projection between it and WGS84 lat/lon can be obtained
        /// from the cache; any exception there means invalid.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        static bool IsValidSrs(string srs)
        {
            if (string.IsNullOrWhiteSpace(srs))
                return false;
            var propDict = new Dictionary<string, string>();
            propDict["init"] = srs;
            var spSet = SpatialReference.FromSettings(propDict);
            try
            {
                var reproj = ProjectionCache.Instance.Get(spSet, SpatialReference.LatLonWGS84);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lazily checks only the first 40 systems a layer lists and yields those that pass
        /// IsValidSrs.
        /// </summary>
        static IEnumerable<string> SelectApplicable(IEnumerable<string> srss)
        {
            foreach (var s in srss.Take(40))
            {
                if (IsValidSrs(s))
                    yield return s;
            }
        }

        /// <summary>
        /// Expects exactly "prefix:code", so "EPSG:3857" is accepted and "EPSG:3857:1" or "EPSG:"
        /// are rejected; only codes 900913, 3857 and 4326 count.
        /// </summary>
        static bool IsWorldProjection(string s)
        {
            var parts = s.Split(new[] { ':' });
            if (parts.Length != 2 || string.IsNullOrEmpty(parts[1]))
                return false;
            if (!int.TryParse(parts[1], out var epsgCode))
                return false;
            return epsgCode == 900913 || epsgCode == 3857 || epsgCode == 4326;
        }

        /// <summary>
        /// Yields at most one system: the one whose mapping into the output hint best keeps a
        /// horizontal line through the layer's middle latitude horizontal.
        /// </summary>
        static IEnumerable<string> SelectBest(IEnumerable<string> srss, SpatialReference outputProjectionHint,
            RectangleF latLonBounds)
        {
            // Bounds touching ±180 are moved inwards by 0.01 degrees when wider than one degree,
            // so the edge points do not sit on the antimeridian.
            if (latLonBounds.Left == -180 && latLonBounds.Width > 1)
            {
                latLonBounds.X += 0.01f;
                latLonBounds.Width -= 0.01f;
            }
            if (latLonBounds.Right == 180 && latLonBounds.Width > 1)
            {
                latLonBounds.Width -= 0.01f;
            }

            var reproj = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, outputProjectionHint);
            var ul = new PointF(latLonBounds.Left, latLonBounds.GetCenter().Y);
            var lr = new PointF(latLonBounds.Right, latLonBounds.GetCenter().Y);

            var ux = reproj.Transform(ul);
            var lx = reproj.Transform(lr);

            // Retransform is applied to both edge points, and the result is compared with the
            // points; a gap above 2 in any coordinate marks the hint projection as a problem.
            var retransL = reproj.Retransform(ul);
            var retransR = reproj.Retransform(lr);
            bool hasProblem = Math.Abs(retransL.X - ul.X) > 2 || Math.Abs(retransL.Y - ul.Y) > 2 ||
                              Math.Abs(retransR.X - lr.X) > 2 || Math.Abs(retransR.Y - lr.Y) > 2;

            // Both projected points get the same Y, which makes them a horizontal segment in the
            // output projection.
            lx.Y = ux.Y;

            float minimumDifference = float.MaxValue;
            string minimumDifferenceCandidate = null;

            foreach (var s in srss)
            {
                // When the hint projection is a problem, the first world projection in the list is
                // taken at once.
                if (hasProblem && IsWorldProjection(s))
                {
                    yield return s;
                    yield break;
                }

                var propDict = new Dictionary<string, string>();
                propDict["init"] = s;
                var spSet = SpatialReference.FromSettings(propDict);

                Projection.Projection reproj2 = null;
                try
                {
                    // Systems whose projection to the hint cannot be built are skipped.
                    reproj2 = ProjectionCache.Instance.Get(spSet, outputProjectionHint);
                }
                catch
                {
                }

                if (reproj2 is not null)
                {
                    // A pure translation cannot distort anything, so it wins immediately.
                    if (reproj2.IsTranslation)
                    {
                        yield return s;
                        yield break;
                    }

                    var retransF1 = reproj2.Retransform(ux);
                    var retransF2 = reproj2.Retransform(lx);

                    // The slope of the segment mapped back into the candidate system, for example
                    // (0,0) and (100,5) giving 5/100 = 0.05; the lowest slope wins.
                    var diff = Math.Abs(retransF1.Y - retransF2.Y) / Math.Abs(retransF1.X - retransF2.X);

                    if (diff < minimumDifference)
                    {
                        minimumDifference = diff;
                        minimumDifferenceCandidate = s;
                    }
                    else if (minimumDifference == float.MaxValue)
                        minimumDifferenceCandidate = s;
                }
            }

            if (minimumDifferenceCandidate is not null)
                yield return minimumDifferenceCandidate;
        }

        /// <summary>
        /// Fetches capabilities, with credential prompting, and builds one service for every
        /// selected system of every layer that has lat/lon bounds.
        /// </summary>
        public List<PredefinedWmtsService> GetServices(string serviceUri,
            SpatialReference outputProjectionHint, IWin32Window parentWindow)
        {
            RaiseProgressChanged(Raster_Commands_Resources.Progress_Kontaktaufnahme, 0, false);
            var result = new List<PredefinedWmtsService>();
            var cred = new CredentialsRequiredUIHandler(parentWindow);

            var wmsClientBase = new WMSClientBase();

            wmsClientBase.CredentialsRequired += cred.HandleCredentialsRequired;
            wmsClientBase.MapRequestUrl = serviceUri;
            var caps = wmsClientBase.Capabilites;
            var layers = caps.AvailableLayers.ToArray();

            int iteration = 0;
            foreach (var layer in layers)
            {
                IEnumerable<string> availableSrs = SelectApplicable(layer.GetAvailableSRSs());
                if (outputProjectionHint is not null)
                {
                    if (!layer.LatLonBounds.IsEmpty)
                    {
                        availableSrs = SelectBest(availableSrs.ToArray(), outputProjectionHint, layer.LatLonBounds);
                    }
                }

                // Percent before each layer; with 4 layers this gives 0, 25, 50 and 75, and the
                // final call reports 100.
                float progp = iteration++ * 100.0f / layers.Length;
                if (!RaiseProgressChanged(string.Format(Raster_Commands_Resources.Progress_Fmt_ImportVon, layer.Name), progp, false))
                {
                    // A cancelled progress stops the loop, but the services built so far still go
                    // through the credential step and are returned.
                    break;
                }

                // when there are no world bounds for a layer, ignore it
                if (layer.LatLonBounds.IsEmpty)
                    continue;

                foreach (var availSrs in availableSrs.ToArray())
                {
                    var predefLayer = new PredefinedWmtsService();
                    var tile = new TileSystem();
                    var propDict = new Dictionary<string, string>();
                    propDict["init"] = availSrs;

                    var spSet = SpatialReference.FromSettings(propDict);
                    tile.ProjectionSettings = spSet;
                    tile.TilePixelSize = PseudoTileWidth;
                    var llb = layer.LatLonBounds;

                    // For every system other than EPSG:4326, latitudes are clamped to the range
                    // -80 to 80 before the bounds are projected.
                    if (availSrs.ToUpper() != "EPSG:4326")
                    {
                        var top = Math.Max(llb.Top, -80f);
                        var bottom = Math.Min(llb.Bottom, 80f);
                        llb = RectangleF.FromLTRB(llb.Left, top, llb.Right, bottom);
                    }

                    tile.Bounds = tile.ProjectionToWgs86.RetransformBounds(llb);
                    // A full-world layer in EPSG:3395 gets a fixed rectangle instead of the
                    // projected bounds.
                    if (availSrs.ToUpper() == "EPSG:3395" && layer.LatLonBounds.Width == 360 && layer.LatLonBounds.Height == 180)
                    {
                        tile.Bounds =
                            RectangleF.FromLTRB(-20037508.0f, -15496571.0f, 20037508.0f, 18764656.0f);
                    }

                    predefLayer.TileSystem = tile;
                    predefLayer.Caption = string.Format("{0} (WMS) {1}", layer.Title, availSrs);
                    predefLayer.GetImageUrlScheme = GetMapRequest(caps.ServiceBaseUri, availSrs, "1.1.1", layer.Name, "image/png");
                    // Zoom levels default to 0 to 18 and are narrowed only when the layer gives a
                    // minimum above 0 or a maximum other than float.MaxValue.
                    predefLayer.MinZoomlevel = 0;
                    predefLayer.MaxZoomlevel = 18;
                    if (layer.ScaleHintMin > 0 || layer.ScaleHintMax != float.MaxValue)
                    {
                        DetectZoomlevelMinMax(predefLayer, layer.ScaleHintMin, layer.ScaleHintMax);
                    }
                    result.Add(predefLayer);
                }
            }

            RaiseProgressChanged(string.Empty, 100, true);

            // Credentials exist only if the login dialog was confirmed during the capabilities
            // request; the stored values are copied only on Yes, but every service is marked as
            // requiring authentication either way.
            if (wmsClientBase.Credentials is not null)
            {
                if (MessageBox.Show(parentWindow, Raster_Commands_Resources.LoginDatenUebernehmen,
                        Raster_Commands_Resources.LoginDaten, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (var tile in result)
                    {
                        tile.DefaultUserName = wmsClientBase.Credentials.UserName;
                        tile.DefaultPassword = wmsClientBase.Credentials.Password;
                    }
                }

                foreach (var predefLayer in result)
                {
                    predefLayer.AuthenticationRequired = true;
                }
            }

            // Unsubscribes so that the client no longer holds a reference to the handler.
            wmsClientBase.CredentialsRequired -= cred.HandleCredentialsRequired;
            return result;
        }


        /// <summary>
        /// Scans zoom levels 0 to 19 and keeps the lowest and highest whose scale lies within the
        /// widened hint range; levels between them are included even if they fail the test.
        /// </summary>
        static void DetectZoomlevelMinMax(PredefinedWmtsService predefLayer, float scaleHintMin, float scaleHintMax)
        {
            int minZoomLevel = int.MaxValue;
            int maxZoomLevel = int.MinValue;
            bool found = false;
            // There are situations, in which only a min or max scale hint is defined, but the service
            // is actually restricted (also) at the other end. 
            // For this reason and to give some more flexibility, we apply a 25% difference limit
            scaleHintMin *= 0.75f;
            // For example, hints of 10 and 1000 become 7.5 and about 1333.3.
            scaleHintMax /= 0.75f;

            // For 512-pixel tiles this is sqrt(2·512²), about 724.1 pixels.
            var diagPixelSize = Math.Sqrt(2 *
                Math.Pow(predefLayer.TileSystem.TilePixelSize, 2.0));

            for (int zl = 0; zl < 20; zl++)
            {
                // Measures the west edge of the tile at row and column TilesPerRow/2, near the
                // middle of the grid at that level.
                int centerRow = predefLayer.TileSystem.TilesPerRow(zl) >> 1;
                var corners = predefLayer.TileSystem.GetLatLonTileCorners(zl, centerRow, centerRow);
                var realSize = DistanceCalculation.CalcDistanceWGS84(corners.NorthWest, corners.SouthWest);
                // A scale hint is the ground length of a pixel's diagonal: the side per pixel
                // times the square root of 2, i.e. twice the side over the diagonal pixel count.
                var scale = realSize * 2 / diagPixelSize;
                if (scale < scaleHintMin || scale > scaleHintMax)
                    continue;
                minZoomLevel = Math.Min(minZoomLevel, zl);
                maxZoomLevel = Math.Max(maxZoomLevel, zl);
                found = true;
            }

            // When no level fits, the defaults set by GetServices are kept.
            if (!found)
                return;

            predefLayer.MinZoomlevel = minZoomLevel;
            predefLayer.MaxZoomlevel = maxZoomLevel;
        }

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

        /// <summary>
        /// Returns true when there is no event to fire; otherwise it returns false once a handler
        /// sets Cancel on the shared args.
        /// </summary>
        bool RaiseProgressChanged(string text, float percent, bool finished)
        {
            if (ProgressChanged is null)
                return true;

            m_pea.Text = text;
            m_pea.Percent = percent;
            m_pea.Finished = finished;
            ProgressChanged.Fire(this, m_pea);
            return !m_pea.Cancel;
        }
    }
}
