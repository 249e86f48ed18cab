/*
 * Renders map images through a COM map control taken from a host pool keyed by the map
 * configuration path, and checks a license stored in that path's ini file. Setting DataDictionary
 * stores the path, verifies the license, pushes the path into the control and copies the ini's
 * TotalRect extent into it. GetImage re-applies the path before every render and picks a bitmap or
 * a metafile from the output context. The license key list is static, built once in the static
 * constructor and shared by all instances. Both ini readers go through the Win32
 * GetPrivateProfileString call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using KERNELLib;
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Logging;
using BriveVik.Common.Printing;
using static BriveVik.Common.Resources;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.Winforms;
using BriveVik.PTVConnector.mapserver;
using BriveVik.PTVConnector.Mapserver;
using Microsoft.Win32;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.PTVConnector
{
    /// <summary>
    /// Wrapper for Mapserver - Kernel-OCX
    /// </summary>
    public class PTVMapserverRasterProvider : PTVRasterProvider
    {
        /// <summary>
        /// Reads a value from an ini file.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2122:DoNotIndirectlyExposeMethodsWithLinkDemands")]
        [SuppressMessage("Microsoft.Security", "CA2118:ReviewSuppressUnmanagedCodeSecurityUsage")]
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string appName, string keyName, string _default,
            StringBuilder returnedString, int sizeString, string fileName);

        /// <summary>
        /// Set per instance from DefaultDataDictionary, so each construction reads the registry;
        /// this path is also the key MapHost uses to pick its pool host.
        /// </summary>
        private string _Directory = DefaultDataDictionary;

        private static List<string> m_LicenseKeys;

        /// <summary>
        /// Runs once before first use of the type; the list starts with an empty entry ahead of the
        /// license manager's keys, so VerifyLicense tries that entry first.
        /// </summary>
        static PTVMapserverRasterProvider()
        {
            m_LicenseKeys = new List<string>();
            m_LicenseKeys = new List<string>();
            m_LicenseKeys.Add("");
            m_LicenseKeys.AddRange(BriveVik.Common.LicenseManager.Licenses.Current.GetKeys("ptv"));
        }

        /// <summary>
        /// Creates a new instance of the <see cref="PTVMapserverRasterProvider"/> class.
        /// </summary>
        /// <param name="fact">The image factory</param>
        public PTVMapserverRasterProvider(IDrawingFactory fact) : base(fact)
        {
        }

        /// <summary>
        /// Provides licenses for the mapserver. If one is valid the map will be drawn
        /// </summary>
        public static List<string> LicenseKeys
        {
            // Returns the live static list, so keys a caller adds are tried by every later
            // VerifyLicense call in every instance.
            get { return m_LicenseKeys; }
        }

        internal MultiUserPTVControlHost MapHost
        {
            // Looked up on each access, so after DataDictionary changes the pool host for the new
            // path is used.
            get { return PTVControlHostPool.GetHost(_Directory); }
        }

        /// <summary>
        /// Liefert die COM-Schnittstelle der PTV Kernel-OCX
        ///
        /// PROXY
        /// </summary>
        protected internal IMapControl MapControl
        {
            // Yields null when there is no host, no control, or the OCX object does not implement
            // IMapControl.
            get { return MapHost?.MapControl?.GetOcx() as IMapControl; }
        }

        /// <summary>
        /// Registry-Parameter für Mapserver-Geodaten abholen.
        /// </summary>
        public static string DefaultDataDictionary
        {
            get
            {
                RegistryKey regKey = null;
                try
                {
                    // The key's default value holds a root directory whose subfolders ending in
                    // .geo are searched below.
                    regKey =
                        Registry.LocalMachine.OpenSubKey(
                            @"Software\MAP&GUIDE\mapserver\5.00.000\RootDirectory");

                    if (regKey == null)
                    {
                        // Without the registry key the application setting is the fallback.
                        return Properties.Settings.Default.MapserverDataDictionary;
                    }

                    // GetValue(null) reads the key's default value; if it is missing or not a
                    // string, GetDirectories throws and the catch returns the setting.
                    string defaultDataDictionary = regKey.GetValue(null) as string;
                    string[] maps = Directory.GetDirectories(defaultDataDictionary, "*.geo");
                    // Only the first match is used: root R with subfolder R\a.geo yields
                    // R\a.geo\map.ini, while a root with no .geo subfolder is returned unchanged
                    // as a directory, not as an ini path.
                    if (maps.Length > 0)
                    {
                        defaultDataDictionary = maps[0] + @"\map.ini";
                    }
                    return defaultDataDictionary;
                }
                catch
                {
                    // Any failure while reading the registry or the file system falls back to the
                    // application setting.
                    return Properties.Settings.Default.MapserverDataDictionary;
                }
                finally
                {
                    // Runs on every exit, including the early returns, so the registry handle is
                    // released.
                    if (regKey != null)
                    {
                        regKey.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Gibt an, ob die Lizenzprüfung für die eingestellte Karte durchlaufen wurde.
        /// </summary>
        /// <seealso cref="LicenseKeys"/>
        public bool HasValidLicense { get; private set; }

        /// <summary>
        /// Managed property for map configuration file.
        /// </summary>
        public string DataDictionary
        {
            get { return _Directory; }
            set
            {
                // Stored before the install check, so the getter reflects the new path even when
                // the mapserver is absent and nothing else happens.
                _Directory = value;

                if (!PTVControlHost.IsMapserverInstalled)
                {
                    return;
                }

                // Throws LicenseException when no key matches; _Directory has then already changed
                // and HasValidLicense keeps its previous value. VerifyLicense returns without
                // throwing for a missing file, so that case also reaches the next line.
                VerifyLicense(value);
                HasValidLicense = true;

                if (!string.IsNullOrEmpty(_Directory))
                {
                    // Only a changed path is written and followed by ReinitMapCtrlProperties, so
                    // an unchanged path does not reset the control.
                    if (!Equals(MapControl.DataDictionary, _Directory))
                    {
                        MapControl.DataDictionary = _Directory;
                        MapHost.ReinitMapCtrlProperties();
                    }

                    try
                    {
                        // A missing file or empty value gives Rectangle.Empty; a non-numeric part
                        // throws inside the read, before any of the four assignments.
                        Rectangle totalRect = WorkaroundReadTotalRect(_Directory);
                        MapControl.TotalRectLeft = totalRect.Left;
                        MapControl.TotalRectRight = totalRect.Right;
                        MapControl.TotalRectBottom = totalRect.Bottom;
                        MapControl.TotalRectTop = totalRect.Top;
                    }
                    catch (Exception x)
                    {
                        // Logged rather than rethrown, so a bad TotalRect does not undo the path
                        // change or the license result.
                        TraceHelper.TraceError(x, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether some of the give invariants are visible
        /// </summary>
        /// <param name="invariantLayerNames">Invariants to control</param>
        /// <returns>true if some are visible</returns>
        protected internal bool GetSomeVisible(string[] invariantLayerNames)
        {
            // Returns true at the first view whose invariant name is in the list and whose visible
            // state is non-zero; an empty list, or no such visible layer, gives false.
            foreach (ILayerView layerView in MapServerLayer.GetViews(MapControl))
            {
                string invariantName = MapServerLayer.GetInvariantName(layerView);

                bool goodForDetection = true;

                for (int i = 0; i < invariantLayerNames.Length; i++)
                {
                    if (invariantName == invariantLayerNames[i])
                    {
                        goodForDetection = false;
                    }
                }

                // goodForDetection is false exactly when the name matched, so only listed layers
                // have their state queried.
                if (!goodForDetection)
                {
                    layerView.get_State(ELayerState.lsVISIBLE, out sbyte state);
                    if (state != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool HöhenAndSeaVisible
        {
            get
            {
                const string SEA = "Sea";
                const string HEIGHT = "Height";

                bool result = GetSomeVisible(new string[] { HEIGHT });
                // Both a Height and a Sea layer must be visible; && skips the second lookup when
                // the first is false.
                result = result && GetSomeVisible(new string[] { SEA });
                return result;
            }
        }

        /// <summary>
        /// Farbe, mit der etwaige Features auf der Karte gefüllt sind
        /// </summary>
        protected override Color TransparencyColor
        {
            get
            {
                // Unless both are visible, the control's background color becomes the transparency
                // color; OLE colors are 0x00BBGGRR, so 0x000000FF converts to red.
                if (!HöhenAndSeaVisible)
                {
                    return ColorTranslator.FromOle((int)MapControl.BackGroundColor);
                }

                return base.TransparencyColor;
            }
        }

        /// <summary>
        /// Liefert eine Karte mit dem angeforderten Extent.
        /// </summary>
        /// <param name="frtRequestedMerc">Gewünschter Bildausschnitt des projizierten Bildes</param>
        /// <param name="szBmp">Pixelgröße der gewünschten Karte</param>
        /// <param name="frtResultingMerc">Der tatsächliche Extent, der dann als Image zurückgegeben wird. Sollte ungefähr frtRequestedMerc + Padding entsprechen</param>
        /// <param name="outputContext">optional</param>
        /// <returns>Die Karte mit den angeforderten Raumausschnitt entsprechenden Merkmalen</returns>
        protected override IImage GetImage(RectangleF frtRequestedMerc, Size szBmp, out RectangleF frtResultingMerc, WindowlessComponents.Special.Predefined.Raster.OutputContext outputContext)
        {
            // The path is re-applied before each render in case the control holds another one;
            // unlike the setter, there is no reinit and no extent copy here.
            if (!Equals(MapControl.DataDictionary, _Directory))
            {
                MapControl.DataDictionary = _Directory;
            }

            bool preferEMF = false;

            // A metafile is preferred for any action other than Draw and RenderBitmap, such as
            // Print, and for RenderBitmap into metafile graphics; a null outputContext keeps the
            // bitmap path.
            preferEMF |= outputContext != null &&
                         outputContext.DrawAction != WindowlessComponents.DrawAction.Draw &&
                         outputContext.DrawAction != WindowlessComponents.DrawAction.RenderBitmap;
            preferEMF |= outputContext != null &&
                         outputContext.DrawAction == WindowlessComponents.DrawAction.RenderBitmap &&
                         outputContext.DstGraphics.IsMetafileGraphics();

            // Create no metafile for print preview (because metafile bitmap fillstyle images are not supported (bitmap fill property (e.g. WayPoint overlay) doesn not work correctly)
            if (outputContext != null && outputContext.DrawAction == WindowlessComponents.DrawAction.Print &&
                PrintPreviewGraphics.IsPrintPreviewGraphics(outputContext.DstGraphics))
            {
                preferEMF = false;
            }

            // Copied to the host before rendering so the image uses this provider's current
            // processing options.
            MapHost.ScreenImageProcessingOptions = ScreenImageProcessingOptions;

            if (!preferEMF)
            {
                // Passes the requested extent, the pixel size and the base class's
                // _realNeededBitmapSize; the host reports the extent it actually drew, which is
                // converted back for the caller.
                IBitmap result = MapHost.GetImageEx(frtRequestedMerc.ToGDI(), szBmp.ToGDI(), _realNeededBitmapSize.ToGDI(), out System.Drawing.RectangleF resultingMerc).FromGDI();

                frtResultingMerc = resultingMerc.FromGDI();
                return result;
            }
            else
            {
                // The destination graphics is passed when a context exists, otherwise null.
                IMetafile result = MapHost.GetMetafileImage(
                    frtRequestedMerc.ToGDI(), szBmp.ToGDI(),
                    out System.Drawing.RectangleF resultingMerc,
                    outputContext?.DstGraphics.ToGDI()).FromGDI();
                frtResultingMerc = resultingMerc.FromGDI();
                return result;
            }
        }

        /// <summary>
        /// Reads the TOTAL_RECT parameter from the given ini file. 
        /// </summary>
        public static Rectangle WorkaroundReadTotalRect(string mapPath)
        {
            if (!File.Exists(mapPath))
            {
                return Rectangle.Empty;
            }

            StringBuilder tempStr = new StringBuilder(1024);

            // Reads TotalRect from section MapView into a 1024-character buffer with an empty
            // default; longer values are cut off.
            GetPrivateProfileString("MapView", "TotalRect", string.Empty, tempStr, 1024, mapPath);

            string str = tempStr.ToString();

            if (string.IsNullOrEmpty(str))
            {
                return Rectangle.Empty;
            }

            // Anything other than exactly four comma-separated parts yields Rectangle.Empty; Trim
            // drops spaces, but a non-numeric part throws FormatException from Convert.ToInt32.
            string[] param = str.Split(new char[] { ',' });

            if (param.Length != 4)
            {
                return Rectangle.Empty;
            }

            Rectangle result = new Rectangle();

            result.X = Convert.ToInt32(param[0].Trim());
            result.Y = Convert.ToInt32(param[1].Trim());
            // The parts are left, top, right, bottom: "100, 200, 400, 600" gives X 100, Y 200,
            // Width 300, Height 400.
            result.Width = Convert.ToInt32(param[2].Trim()) - result.X;
            result.Height = Convert.ToInt32(param[3].Trim()) - result.Y;

            return result;
        }

        /// <summary>
        ///     Überprüft anhand des Namens und des Ausschnittes, ob die angegebene Lizenz gültig ist
        /// </summary>
        /// <param name="mapPath"></param>
        public static void VerifyLicense(string mapPath)
        {
            // Hack, pruefen ob file existiert da ggf. noch nicht alles installiert wurde
            if (!File.Exists(mapPath))
            {
                return;
            }

            bool success = false;
            // One buffer serves all five reads; each call overwrites its content, so each value is
            // taken with ToString before the next read.
            StringBuilder fileContent = new StringBuilder(1024);
            GetPrivateProfileString("MapModel", "VisibleName", "", fileContent, 1024, mapPath);
            string visibleName = fileContent.ToString();
            GetPrivateProfileString("MapModel", "Release.Name", "", fileContent, 1024, mapPath);
            string releaseName = fileContent.ToString();
            GetPrivateProfileString("MapModel", "LTKey", "", fileContent, 1024, mapPath);
            string LTKey = fileContent.ToString();
            GetPrivateProfileString("MapView", "TotalRect", "", fileContent, 1024, mapPath);
            string totalRect = fileContent.ToString();
            GetPrivateProfileString("MapView", "LogicalRect", "", fileContent, 1024, mapPath);
            string logicalRect = fileContent.ToString();

            // Each candidate key is joined with the four ini values and a fixed suffix, hashed
            // with string.GetHashCode and formatted as uppercase hex without padding (a hash of
            // 255 gives "FF", -1 gives "FFFFFFFF"); the first match to LTKey ends the loop.
            foreach (string validKey in m_LicenseKeys)
            {
                string validKeyStr = String.Format("{0};{1};{2};{3};{4};mehr Bier!", visibleName, releaseName, validKey, totalRect, logicalRect).GetHashCode().ToString("X");

                if (LTKey == validKeyStr)
                {
                    success = true;
                    break;
                }
            }

            if (!success)
            {
                // The message names the map by its VisibleName value from the ini.
                string message = String.Format(PTVMapserverRasterLayer_Resources.Fmt_FuerDieStrassenkarte0IstKeineGueltigeLizenzVorhanden, visibleName);
                throw new System.ComponentModel.LicenseException(typeof(PTVMapserverRasterProvider), null, message);
            }
        }

        internal void ApplySettingsToMultiUserProvider()
        {
        }
    }
}
