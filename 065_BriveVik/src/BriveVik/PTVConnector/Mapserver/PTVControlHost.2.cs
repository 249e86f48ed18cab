using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Win32;
using System.Threading;

using System.Reflection;
using BriveVik.Maps.Providers;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Xml;
using System.Drawing.Drawing2D;
using SmoothingMode = System.Drawing.Drawing2D.SmoothingMode;
using InterpolationMode = System.Drawing.Drawing2D.InterpolationMode;
using CompositingQuality = System.Drawing.Drawing2D.CompositingQuality;
using KERNELLib;
using AxKERNELLib;
using System.Globalization;

namespace BriveVik.PTVConnector.Mapserver
{
    /// <summary>
    /// Hidden Form whose only content is the map ActiveX control; every image method here drives
    /// that single control, so calls share its logical rectangle and width.
    /// </summary>
    public class PTVControlHost : Form
    {
        /// <summary>
        /// Tri-state cache of the installation check: null until the first constructor run or
        /// probe, then true or false for the rest of the process.
        /// </summary>
        private static bool? s_mapserverInstalled;
        private static PTVControlHost s_Instance;

        private System.ComponentModel.IContainer components = null;

        public PTVControlHost()
        {
            // The ActiveX host is only created on a single-threaded apartment thread, and this
            // asserts that the caller is on one.
            Common.Logging.TraceHelper.Assert(Thread.CurrentThread.GetApartmentState() == ApartmentState.STA, false);
            // The form is laid out before the map control is created, and the control is only
            // configured once version check and creation have both succeeded.
            InitializeComponent();
            try
            {
                VerifyControlVersion();
                InitializeMapControl();
                s_mapserverInstalled = true;
            }
            catch (Exception ex)
            {
                // Any failure in version check or control creation is recorded as "not installed"
                // and rethrown as MissingResourceException, so the constructor never returns a
                // half-built host.
                s_mapserverInstalled = false;
                ThrowMapServerNotInstalled(ex);
            }
            InitMapCtrlProperties();
            ChangeCopyright();
        }

        /// <summary>
        /// A MissingResourceException from the version check keeps its own message, for example the
        /// version error; any other exception gets the generic not-installed message with the
        /// original as inner exception.
        /// </summary>
        private static void ThrowMapServerNotInstalled(Exception ex)
        {
            if (ex is MissingResourceException)
            {
                throw new MissingResourceException(ex.Message, ex);
            }
            else
            {
                throw new MissingResourceException(PTVBaseRasterLayer_Resources.ErrMapserverNotInstalled, ex);
            }
        }

        /// <summary>
        /// Guard for callers; it may trigger the probe in IsMapserverInstalled, which builds and
        /// disposes a whole host the first time.
        /// </summary>
        public static void ThrowMapServerNotInstalled()
        {
            if (!IsMapserverInstalled)
            {
                throw new MissingResourceException(PTVBaseRasterLayer_Resources.ErrMapserverNotInstalled);
            }
        }

        public static bool IsMapserverInstalled
        {
            get
            {
                if (s_mapserverInstalled.HasValue)
                {
                    return s_mapserverInstalled.Value;
                }
                // Set to false before probing so that an exception thrown ahead of the
                // constructor's own assignment leaves a definite false. If the constructor had
                // already stored true and a later step threw, that true is kept.
                s_mapserverInstalled = false;
                try
                {
                    PTVControlHost probeHost = new PTVControlHost();
                    probeHost.Dispose();
                    s_mapserverInstalled = true;
                }
                catch
                {

                }
                return s_mapserverInstalled.Value;
            }
        }

        /// <summary>
        /// Finds the DLL registered for the control's ProgID and requires its file version to be at
        /// least 5.7.0.13. Any exception here, including a FileVersion string that Version cannot
        /// parse, makes the constructor treat the server as not installed.
        /// </summary>
        public static void VerifyControlVersion()
        {
            // BEWARE : "Wow6432Node/..." ist correct here.  (no "Node/...")

            var classesRootKey = Registry.ClassesRoot;
            string CLSID;
            // The default value of the ProgID's CLSID subkey holds the class id used for the
            // InprocServer32 lookups below.
            using (var mapControlCLSID = classesRootKey.OpenSubKey("MapServer5.Kernel.MapControl\\CLSID"))
            {
                if (mapControlCLSID == null)
                {
                    throw new Exception("Can't open Subkey MapServer5.Kernel.MapControl\\CLSID");
                }
                CLSID = (string)mapControlCLSID.GetValue(null);
                if (string.IsNullOrEmpty(CLSID))
                    throw new Exception("No CLSID in MapServer5.Kernel.MapControl");
            }
            // try 64 bit first, because the control cannot verified in 64 bit process as 32 bit subkey
            var inprocServerKey = classesRootKey.OpenSubKey(string.Format("Wow6432Node\\CLSID\\{0}\\InprocServer32", CLSID));
            // The Wow6432Node path is tried first and the plain CLSID path only when it is absent;
            // the finally disposes whichever key was opened.
            try
            {
                if (inprocServerKey == null)
                {
                    inprocServerKey = classesRootKey.OpenSubKey(string.Format("CLSID\\{0}\\InprocServer32", CLSID));
                }
                if (inprocServerKey == null)
                {
                    throw new Exception("CLSID not found");
                }
                string path = (string)inprocServerKey.GetValue(null);
                if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
                {
                    throw new System.IO.FileNotFoundException(path);
                }
                FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(path);
                if (fileVersionInfo == null || string.IsNullOrEmpty(fileVersionInfo.FileVersion))
                {
                    throw new Exception("Error getting fileversion");
                }
                if (new Version(fileVersionInfo.FileVersion) < new Version(5, 7, 0, 13))
                {
                    throw new MissingResourceException(PTVBaseRasterLayer_Resources.ErrMapserverVersion);
                }
            }
            finally
            {
                if (inprocServerKey != null)
                {
                    inprocServerKey.Dispose();
                }
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {

            // es verbleiben Zeiger im OCX 
            // der bei der Beendigung alle Objekte in Ruhe lassen muss
            // und erst bei der Zerstörung des OCX für Ruhe sorgt
            // hier zwingen wir das OCX alle Objekte in Ruhe zu lasen
            // kurz bevor die Applikation zerstört wird

            if (MapControl != null)
            {
                // The OCX is asked for IUnlocate and ForcedUnlocate is called only when it
                // implements that interface.
                var unlocate = MapControl.GetOcx() as IUnlocate;
                if (unlocate != null)
                {
                    unlocate.ForcedUnlocate();
                }
            }
        }

        private AxmapControl axmapControl1;
        ScreenImageProcessingOptions m_ScreenImageProcessingOptions = ScreenImageProcessingOptions.High;

        /// <summary>
        /// Upper bound, in pixels per side, for the intermediate bitmap in GetImageEx: the pixel
        /// area is capped at this value squared.
        /// </summary>
        public int MaxixmumBitmapSize = 4000;
        /// <summary>
        /// Multiplies both target width and height in GetImageEx, so 2 asks for four times the
        /// pixel area, still within the cap above.
        /// </summary>
        public float VergrößerungFürBesserenScreenOutput = 1;

        public AxmapControl MapControl
        {
            get
            {
                return axmapControl1;
            }
        }

        /// <summary>
        /// Lazily created shared host; the first access runs the full constructor and can throw
        /// MissingResourceException.
        /// </summary>
        public static PTVControlHost Instance
        {
            get 
            {
                if (s_Instance == null)
                {
                    s_Instance = new PTVControlHost();
                }
                return s_Instance;
            }
        }

        [Obfuscation]
        private static string Obfuscate(string s, bool bDirection)
        {
            // Shifts every character code by one, downward when bDirection is true and upward
            // otherwise, so the two directions undo each other.
            int add = bDirection ? -1 : +1;
            char[] chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)(chars[i] + add);
            }
            return new string(chars);
        }
        [Obfuscation]
        private static string HideCp
        {
            get
            {
                // Produces the text written into the control's supplier fields by ChangeCopyright.
                return Obfuscate("dbncsjb51", true);
            }
        }

        string m_origDataSupplier;
        string m_origSoftwareSupplier;
        public string CopyrightString
        {
            get
            {
                // The originals are normally cached by ChangeCopyright before it overwrites them;
                // they are only read here if that did not happen, such as when no scale interactor
                // was found then.
                if (m_origDataSupplier == null
                    || m_origSoftwareSupplier == null)
                {
                    IScaleInteractor3 scaleInteractor = GetScaleInteractor3();
                    if (scaleInteractor != null)
                    {
                        scaleInteractor.get_DataSupplier(out m_origDataSupplier);
                        scaleInteractor.get_SoftwareSupplier(out m_origSoftwareSupplier);
                    }
                }
                // Uses the current year but never less than 2007, producing "© <year> <software
                // supplier> / <data supplier>".
                int jahr = Math.Max(2007, DateTime.Now.Year);
                string result = string.Format("© {0} {1} / {2}",
                    jahr, m_origSoftwareSupplier, m_origDataSupplier);
                return result;
            }
        }

        private IScaleInteractor3 GetScaleInteractor3()
        {
            // Walks the control's map interactors one at a time and returns the first that
            // implements IScaleInteractor3, or null once the enumerator yields nothing.
            KERNELLib.IMapViewManager mgr = axmapControl1.GetOcx() as KERNELLib.IMapViewManager;
            KERNELLib.EnumUnknown interactorEnumerator;
            mgr.EnumMapInteractors(out interactorEnumerator);
            object fetchedInteractor;
            uint pceltFetched;
            do
            {
                // RemoteNext asks for one element; zero fetched marks the end of the enumeration.
                interactorEnumerator.RemoteNext(1, out fetchedInteractor, out pceltFetched);
                if (pceltFetched == 0) break;
                IScaleInteractor3 scaleInteractor = fetchedInteractor as IScaleInteractor3;
                if (scaleInteractor != null)
                {
                    return scaleInteractor;
                }
            } while (true);

            return null;
        }

        [Obfuscation]
        private void ChangeCopyright()
        {
            // Nothing changes when the control exposes no scale interactor.
            IScaleInteractor3 scaleInteractor = GetScaleInteractor3();
            if (scaleInteractor == null) return;
            scaleInteractor.get_DataSupplier(out m_origDataSupplier);
            scaleInteractor.get_SoftwareSupplier(out m_origSoftwareSupplier);
            scaleInteractor.put_DataSupplier(HideCp, "");
            scaleInteractor.put_SoftwareSupplier(HideCp, "");

        }

        [Serializable]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Clamps wert into [min, max]; for example MoveInto(0, 100, 150) gives 100 and MoveInto(0,
        /// 100, -5) gives 0. An inverted range throws.
        /// </summary>
        static int MoveInto(int min, int max, int wert)
        {
            if (min > max)
                throw new ArgumentException("MoveInto: min>max");
            if (wert < min) wert = min;
            if (wert > max) wert = max;
            return wert;
        }


        protected void InitMapCtrlProperties()
        {
            // Each setting is applied only if the OCX implements the matching interface: the scale
            // display is turned off, animation is set to none and the refresh rate is set to
            // 10000.
            IMapControl mapControl = MapControl.GetOcx() as IMapControl;
            if (mapControl != null)
            {
                IScale scale = mapControl.Scale_;
                scale.Enabled = false;
            }
            IAnimation animation = MapControl.GetOcx() as IAnimation;
            if (animation != null)
            {
                animation.put_Mode(EAnimationMode.amNONE);
            }
            IMapView5 mapView5 = MapControl.GetOcx() as IMapView5;
            if (mapView5 != null)
            {
                mapView5.put_RefreshRate(10000);
            }
            IMapPresenter3 mapPresenter3 = MapControl.GetOcx() as IMapPresenter3;

            // Set language for the mapserver
            if (!CultureInfo.CurrentUICulture.IsNeutralCulture)
            {
                try
                {
                    // Only specific cultures reach this point; their LCID is cast to ushort for
                    // the map server's language.
                    int lcid = CultureInfo.CurrentUICulture.LCID;
                    mapPresenter3.put_ActualLanguageID((ushort)lcid);
                }
                catch
                {
                    // If setting the culture's language throws, 9 is tried instead, and a failure
                    // there is ignored, so language setup never stops construction.
                    try
                    {
                        mapPresenter3.put_ActualLanguageID(9);
                    }
                    catch
                    {
                    }
                }
            }
        }

        public void ReinitMapCtrlProperties()
        { InitMapCtrlProperties(); }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PTVControlHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "PTVControlHost";
            this.Text = "PTVControlHost";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeMapControl()
        {
            // The control is configured between BeginInit and EndInit, and its private AxHost
            // licenseKey field is set via reflection before it is added to the form.
            this.axmapControl1 = new AxmapControl();
            ((System.ComponentModel.ISupportInitialize)(this.axmapControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // axmapControl1
            // 
            this.axmapControl1.Enabled = true;
            this.axmapControl1.Location = new System.Drawing.Point(34, 27);
            this.axmapControl1.Name = "axmapControl1";
            this.axmapControl1.Size = new System.Drawing.Size(225, 206);
            this.axmapControl1.TabIndex = 0;
            typeof(System.Windows.Forms.AxHost)
                .GetField("licenseKey", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(axmapControl1, "<mapserver-license-key>");

            this.Controls.Add(this.axmapControl1);
            ((System.ComponentModel.ISupportInitialize)(this.axmapControl1)).EndInit();
            this.ResumeLayout(false);

        }
        public ScreenImageProcessingOptions ScreenImageProcessingOptions
        {
            get { return m_ScreenImageProcessingOptions; }
            set { m_ScreenImageProcessingOptions = value; }
        }
        private void PutStripeTransparent()
        {
            IMapView5 mapView5 = MapControl.GetOcx() as IMapView5;
            if (mapView5 == null)
            {
                return;
            }
            sbyte stripeTransparent;
            mapView5.get_StripeTransparent(out stripeTransparent);
            // Writes only when the control reports a nonzero value, leaving StripeTransparent at 0
            // before each image.
            if (stripeTransparent != 0)
            {
                stripeTransparent = 0;
                mapView5.put_StripeTransparent(stripeTransparent);
            }
        }
        /// <summary>
        /// Last DataDictionary seen by BeforeGetImage; a different value triggers ChangeCopyright
        /// again.
        /// </summary>
        string m_lastDataDirctionary = string.Empty;

        private void BeforeGetImage()
        {
            // Runs ahead of each image request so that the supplier text is replaced again after
            // the data dictionary changes, and stripe transparency is reset before printing.
            if (MapControl != null
                && m_lastDataDirctionary != MapControl.DataDictionary)
            {
                m_lastDataDirctionary = MapControl.DataDictionary;
                ChangeCopyright();
            }
            PutStripeTransparent();
        }

        public Bitmap GetImageEx(RectangleF frtBoundsMerc, SizeF mapServerSize, SizeF targetSize, out RectangleF frtBoundsPainted)
        {
            frtBoundsPainted = RectangleF.Empty;
            Image im = null;

            BeforeGetImage();

            // Bestimme, ob der Bildausschnitt verkleinert gezeichnet wird
            bool bezeichnewWirdMitÜbergrößeGezeichnet = (targetSize.Width > mapServerSize.Width || targetSize.Height > mapServerSize.Height) && m_ScreenImageProcessingOptions == ScreenImageProcessingOptions.High;
            // Interpretiere diesen Fall
            if (!bezeichnewWirdMitÜbergrößeGezeichnet)
            {
                // If the target is no larger than the server size, or the options are not High, a
                // plain bitmap is rendered at mapServerSize; otherwise a metafile is recorded and
                // scaled below.
                im = this.GetImage(frtBoundsMerc, mapServerSize, out frtBoundsPainted);
            }
            else
            {
                // Es wird ein Metafile mit großer Originalgröße gezeichnet
                im = this.GetMetafileImage(frtBoundsMerc, mapServerSize, out frtBoundsPainted, null);
            }
            if (im == null)
            {
                return null;
            }

            // Jetzt das Bitmap auf Zielgröße umrechnen. Zwischendurch vorübergehend Bild höher auflösen
            GraphicsUnit pixelUnit = GraphicsUnit.Pixel;
            // GetBounds is asked for pixel units, and these bounds are the source rectangle for
            // the scaled redraw.
            RectangleF imageBoundsInTwips = im.GetBounds(ref pixelUnit);
            float pixelsInTwips = imageBoundsInTwips.Size.Width * imageBoundsInTwips.Size.Height;
            // The area ratio is chosen so the result keeps the image's aspect ratio. Example: a
            // 200x100 image with a 400x200 target and magnification 1 gives min(16,000,000,
            // 80,000) / 20,000 = 4, so faktor is 2 and the bitmap is 400x200.
            double faktor = Math.Sqrt((Math.Min(
                this.MaxixmumBitmapSize * this.MaxixmumBitmapSize,
                targetSize.Width * this.VergrößerungFürBesserenScreenOutput * targetSize.Height * this.VergrößerungFürBesserenScreenOutput)
                     /
                        pixelsInTwips));
            Size scaledSize = new Size(
                (int)(imageBoundsInTwips.Size.Width * faktor),
                (int)(imageBoundsInTwips.Size.Height * faktor));
            Bitmap scaledBitmap = new Bitmap(scaledSize.Width, scaledSize.Height);

            using (
            Graphics scaledGraphics = Graphics.FromImage(scaledBitmap))
            {
                scaledGraphics.SmoothingMode = SmoothingMode.HighQuality;
                scaledGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                scaledGraphics.CompositingQuality = CompositingQuality.HighQuality;

                // High-quality smoothing, bicubic interpolation and compositing are used because
                // the image is usually enlarged here; the source image is disposed afterwards and
                // the caller owns the returned bitmap.
                scaledGraphics.DrawImage(im,
                    new Rectangle(0, 0, scaledBitmap.Width, scaledBitmap.Height),
                    imageBoundsInTwips,
                    GraphicsUnit.Pixel);
            }
            im.Dispose();

            return scaledBitmap;
        }
        protected void ZoomTotal()
        {
            try
            {
                // Resets the logical rectangle to the full map extent; exceptions are swallowed,
                // so a failed reset still lets the caller set its own rectangle.
                MapControl.LogicalRectLeft = MapControl.TotalRectLeft;
                MapControl.LogicalRectRight = MapControl.TotalRectRight;
                MapControl.LogicalRectBottom = MapControl.TotalRectBottom;
                MapControl.LogicalRectTop = MapControl.TotalRectTop;
            }
            catch (Exception)
            {

            }
        }

        delegate void SetMapControlWidthDelegate(int width);

        private void SetMapControlWidth(int wert)
        {
            // Width changes are marshalled to the control's own thread with Invoke when needed.
            if (MapControl.InvokeRequired)
            {
                MapControl.Invoke(new SetMapControlWidthDelegate(SetMapControlWidth), wert);
                return;
            }
            MapControl.Width = wert;
        }

        public Bitmap GetImage(RectangleF frtBoundsMerc, SizeF preferredSize, out RectangleF frtBoundsPainted)
        {
            // Coordinates run upward, so Top must be the smaller value and becomes the map's
            // logical bottom below.
            if (frtBoundsMerc.Bottom <= frtBoundsMerc.Top)
                throw new Exception("Top muss kleiner Bottom sein!");

            BeforeGetImage();

            int left, right, top, bottom;
            // Each edge is clamped to the total extent; a request entirely left of the map makes
            // left and right both TotalRectLeft, which returns null further down.
            left = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Left);
            right = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Right);
            top = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Top);
            bottom = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Bottom);
            // The full extent is set first, and then each edge of the requested rectangle is
            // written over it.
            ZoomTotal();
            try
            {
                MapControl.LogicalRectLeft = left;
                MapControl.LogicalRectRight = right;
                MapControl.LogicalRectBottom = top;
                MapControl.LogicalRectTop = bottom;
            }
            catch (Exception ex)
            {
                Common.Logging.TraceHelper.TraceError(ex, true);
            }

            // The logical rectangle is read back because the control may not accept exactly what
            // was set; frtBoundsPainted reports the accepted extent in map coordinates.
            int actualWidth = MapControl.LogicalRectRight - MapControl.LogicalRectLeft;
            int actualHeight = MapControl.LogicalRectTop - MapControl.LogicalRectBottom;

            frtBoundsPainted = new RectangleF(
                MapControl.LogicalRectLeft,
                MapControl.LogicalRectBottom,
                actualWidth, actualHeight);

            if (bottom == top || right == left /* Ausnahmen */)
            {
                return null;
            }

            var printSize = Size.Empty;
            // Example: an extent 300 wide and 100 high with preferredSize.Width 500 takes the else
            // branch and gives 500x166; an extent 100 wide and 300 high with preferredSize.Height
            // 600 gives 200x600.
            double verhältnisOriginal = (double)actualWidth / ((double)actualHeight);
            // if preferredSize.Width or preferredSize.Height is equal 0 then the result is NaN
            // cause a ArgumentOutOfRangeException by creating bmp in constructer just some lines below
            if (actualHeight > actualWidth)
            {
                printSize = new Size(
                    (int)(preferredSize.Height * verhältnisOriginal),
                    (int)((double)preferredSize.Height));
            }
            else
            {
                printSize = new Size(
                    (int)((double)(preferredSize.Width)),
                    (int)(preferredSize.Width / verhältnisOriginal));
            }
            var bmp = new Bitmap(printSize.Width, printSize.Height);
            Graphics gr = Graphics.FromImage(bmp);
            try
            {
                // Matches the control's aspect ratio to the output: height 206 and a 500x166 print
                // give width 206*500/166 = 620 in integer division.
                SetMapControlWidth(MapControl.Height * printSize.Width / printSize.Height);
                var hDc = gr.GetHdc();
                try
                {
                    // The map is printed onto the bitmap through its HDC, which is released in the
                    // finally before the Graphics is disposed.
                    MapControl.PrintMap((int)hDc,
                        0,
                        0,
                        printSize.Width,
                        printSize.Height);
                }
                finally
                {
                    gr.ReleaseHdc();
                }
            }
            catch
            {
                // On failure both the Graphics and the bitmap are disposed before rethrowing; on
                // success only the Graphics is, and the caller owns the bitmap.
                gr.Dispose();
                bmp.Dispose();
                throw;
            }
            gr.Dispose();

            return bmp;
        }

        public Metafile GetMetafileImage(RectangleF frtBoundsMerc, SizeF preferredSize, out RectangleF frtBoundsPainted, Graphics gReference)
        {
            if (frtBoundsMerc.Bottom <= frtBoundsMerc.Top)
                throw new Exception("Top muss kleiner Bottom sein!");

            RectangleF probeBoundsPainted;
            // Scales the request so its width is 100: a preferred width of 800 gives skalierung
            // 0.125, and the bounds' width and height shrink by the same factor while Left and Top
            // stay.
            float skalierung = 100.0f / preferredSize.Width;
            SizeF sizeModifiziert = new SizeF(preferredSize.Width * skalierung, preferredSize.Height * skalierung);
            RectangleF bndsMercNeu = frtBoundsMerc;
            bndsMercNeu.Width *= skalierung;
            bndsMercNeu.Height *= skalierung;
            // This GetImage call runs BeforeGetImage and a small print; its bitmap is disposed at
            // once and only the steps below produce the metafile.
            var probeImage = this.GetImage(bndsMercNeu, sizeModifiziert, out probeBoundsPainted);
            if (probeImage != null)
            {
                probeImage.Dispose();
            }
            probeImage = null;


            int left, right, top, bottom;
            left = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Left);
            right = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Right);
            top = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Top);
            bottom = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Bottom);
            // The same clamp, reset and readback steps as GetImage, except that no exception
            // handling surrounds setting the logical rectangle.
            ZoomTotal();
            MapControl.LogicalRectLeft = left;
            MapControl.LogicalRectRight = right;
            MapControl.LogicalRectBottom = top;
            MapControl.LogicalRectTop = bottom;

            var actualWidth = MapControl.LogicalRectRight - MapControl.LogicalRectLeft;
            var actualHeight = MapControl.LogicalRectTop - MapControl.LogicalRectBottom;

            frtBoundsPainted = new RectangleF(
                MapControl.LogicalRectLeft,
                MapControl.LogicalRectBottom,
                actualWidth, actualHeight);

            if (bottom == top || right == left /* Ausnahmen */)
            {
                return null;
            }

            var printSize = Size.Empty;
            double verhältnisOriginal = (double)actualWidth / ((double)actualHeight);
            // if preferredSize.Width or preferredSize.Height is equal 0 then the result is NaN
            // cause a ArgumentOutOfRangeException by creating bmp in constructer just some lines below
            if (actualHeight > actualWidth)
            {
                printSize = new Size(
                    (int)(preferredSize.Height * verhältnisOriginal),
                    (int)((double)preferredSize.Height));
            }
            else
            {
                printSize = new Size(
                    (int)((double)(preferredSize.Width)),
                    (int)(preferredSize.Width / verhältnisOriginal));
            }

            // The control's width is matched to the output aspect ratio, as in GetImage.
            SetMapControlWidth(MapControl.Height * printSize.Width / printSize.Height);

            IntPtr dc = new IntPtr();

#pragma warning disable CS0618 // 'BriveVik.Drawing.Winforms.Desktop' ist veraltet: 'Use Xamarin.Forms.DependencyService instead'
            using (BriveVik.Drawing.IGraphics desktopGraphics = BriveVik.Drawing.Winforms.Desktop.GetGraphics())
#pragma warning restore CS0618 // 'BriveVik.Drawing.Winforms.Desktop' ist veraltet: 'Use Xamarin.Forms.DependencyService instead'
            {
                if (!(desktopGraphics is BriveVik.Drawing.IGdiDeviceContextProvider))
                {
                    throw new NotSupportedException();
                }
                using (BriveVik.Drawing.IGdiDeviceContext referenceDeviceContext = ((BriveVik.Drawing.IGdiDeviceContextProvider)desktopGraphics).CreateGdiDeviceContext(false))
                {
                    // The enhanced metafile takes the desktop DC as reference when one was
                    // obtained, and IntPtr.Zero otherwise; a desktop graphics object that cannot
                    // provide a GDI DC throws NotSupportedException.
                    dc = BriveVik.WinApi.Win32.Gdi32.CreateEnhMetaFile(
                        referenceDeviceContext != null ? referenceDeviceContext.Hdc : IntPtr.Zero,
                        null,
                        new IntPtr(),
                        "ptv-output");
                }
            }

            BriveVik.WinApi.Win32.Gdi32.GetDeviceCaps(dc, TECHNOLOGY);

            try
            {
                MapControl.PrintMap(
                    (int)dc,
                    0,
                    0,
                    printSize.Width,
                    printSize.Height);
            }
            catch
            {
                // On a print failure the recording is still closed, and the resulting handle is
                // wrapped and disposed so the metafile is released before rethrowing.
                IntPtr failedMetafileHandle = BriveVik.WinApi.Win32.Gdi32.CloseEnhMetaFile(dc);
                if (failedMetafileHandle != IntPtr.Zero)
                {
                    new Metafile(failedMetafileHandle, true).Dispose();
                }
                throw;
            }

            // Closing the recording DC yields the metafile handle; the Metafile built with true
            // owns it and deletes it on Dispose.
            IntPtr metafileHandle = BriveVik.WinApi.Win32.Gdi32.CloseEnhMetaFile(dc);

            return new Metafile(metafileHandle, true);
        }

        const int TECHNOLOGY = 2;
        const int DT_METAFILE = 5;

        public void ForceGetDummyImage()
        {
            // Prints a 100x100 map into a throwaway bitmap; nothing is kept or returned.
            using (Bitmap bmp = new Bitmap(100, 100))
            {
                using (Graphics gr = Graphics.FromImage(bmp))
                {
                    IntPtr hDc = gr.GetHdc();
                    try
                    {
                        MapControl.PrintMap(hDc.ToInt32(), 0, 0, 100, 100);
                    }
                    finally
                    {
                        gr.ReleaseHdc();
                    }
                }
            }
        }

        public void DrawDirect(IntPtr hdc, //used for *direct* drawing!, in contrast to GetImage
            RectangleF frtBoundsMerc, SizeF preferredSize, out RectangleF frtBoundsPainted)
        {
            // Unlike GetImage, this path neither calls BeforeGetImage nor ZoomTotal, and it leaves
            // the control's width as it is.
            if (frtBoundsMerc.Bottom <= frtBoundsMerc.Top)
                throw new Exception("Top muss kleiner Bottom sein!");
            int left, right, top, bottom;
            left = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Left);
            right = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Right);
            top = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Top);
            bottom = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Bottom);
            // The clamped edges are set straight onto the current logical rectangle;
            // frtBoundsPainted again reports what the control accepted.
            MapControl.LogicalRectLeft = left;
            MapControl.LogicalRectRight = right;
            MapControl.LogicalRectBottom = top;
            MapControl.LogicalRectTop = bottom;

            var actualWidth = MapControl.LogicalRectRight - MapControl.LogicalRectLeft;
            var actualHeight = MapControl.LogicalRectTop - MapControl.LogicalRectBottom;

            frtBoundsPainted = new RectangleF(
                MapControl.LogicalRectLeft,
                MapControl.LogicalRectBottom,
                actualWidth, actualHeight);

            // A collapsed extent returns without printing, but frtBoundsPainted is already set.
            if (bottom == top || right == left)
            {
                return;
            }

            var printSize = Size.Empty;
            if (actualHeight > actualWidth)
            {
                // The size is computed with a 64-bit product before dividing, so large preferred
                // sizes times large extents do not overflow int. Example: height 600, extent 100
                // wide and 300 high gives 600*100/300 = 200.
                printSize = new Size((int)((long)(int)preferredSize.Height * actualWidth / actualHeight),
                                  (int)preferredSize.Height);
            }
            else
            {
                printSize = new Size((int)preferredSize.Width,
                                  (int)((long)(int)preferredSize.Width * actualHeight / actualWidth));
            }
            // The map is printed directly into the caller's DC at origin 0,0; the caller keeps
            // ownership of hdc.
            MapControl.PrintMap(
                (int)hdc,
                0,
                0,
                printSize.Width,
                printSize.Height);
        }

    } // Klasse Form
}
