/*
 * Hosts the map ActiveX control on a Windows Forms form and renders map regions into bitmaps,
 * enhanced metafiles or a caller's device context. The constructor checks the registered control's
 * file version, creates the control, applies fixed display settings and replaces its supplier
 * texts, recording the outcome in a static flag that IsMapserverInstalled and the derived
 * multi-user host read. Every render method clamps the requested rectangle to the control's total
 * extent, writes it as the control's logical rectangle and calls PrintMap. These calls change the
 * one control's logical rectangle and width, so renders on a host must run one after another.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using BriveVik.WindowlessComponents.Special;
using KERNELLib;
using System.Diagnostics;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using System.Globalization;
using Microsoft.Win32;
using System.Reflection;
using static BriveVik.WinApi.Win32;
using System.IO;
using BriveVik.Common.Control;


namespace BriveVik.PTVConnector.Mapserver
{
    public class PTVControlHost : System.Windows.Forms.Form
    {
        /// <summary>
        /// Cached install check shared by all hosts. It stays null until a constructor or
        /// IsMapserverInstalled settles it, and after that it is never recomputed.
        /// </summary>
        static bool? s_mapserverInstalled;
        static PTVControlHost s_Instance;
        string m_origDataSupplier;
        string m_origSoftwareSupplier;
        const int TECHNOLOGY = 2;
        const int DT_METAFILE = 5;

        /// <summary>
        /// Side length in pixels; GetImageEx squares it to cap the pixel count of its result, so
        /// 4000 allows at most 16,000,000 pixels.
        /// </summary>
        public int MaxixmumBitmapSize = 4000;
        /// <summary>
        /// Scales both target dimensions in GetImageEx's pixel budget. For example, 2 with a
        /// 500x400 target gives a budget of 1000x800 = 800,000 pixels.
        /// </summary>
        public float VergrößerungFürBesserenScreenOutput = 1f;


        public PTVControlHost()
        {

            // The ActiveX control needs a single-threaded apartment, so this checks the calling
            // thread's apartment state first.
            TraceHelper.Assert(System.Threading.Thread.CurrentThread.GetApartmentState() == System.Threading.ApartmentState.STA, false);
            InitializeComponent();
            try
            {
                // The version check runs before the control is created, so a missing or too-old
                // install fails without creating the control.
                VerifyControlVersion();
                InitializeMapControl();
                s_mapserverInstalled = true;
            }
            catch (Exception ex)
            {
                s_mapserverInstalled = false;
                ThrowMapServerNotInstalled(ex);
            }

            InitMapCtrlProperties();
            ChangeCopyright();
        }

        /// <summary>
        /// Rethrows as MissingResourceException with the cause as the inner exception. An existing
        /// MissingResourceException keeps its message; any other failure gets the generic
        /// not-installed message.
        /// </summary>
        static void ThrowMapServerNotInstalled(Exception ex)
        {
            if (ex is MissingResourceException)
            {
                throw new MissingResourceException(ex.Message, ex);
            }
            throw new MissingResourceException(BriveVik.PTVConnector.Mapserver.PTVBaseRasterLayer_Resources.ErrMapserverNotInstalled, ex);
        }

        /// <summary>
        /// Throws only when IsMapserverInstalled is false, which can construct and dispose a host
        /// the first time it runs.
        /// </summary>
        public static void ThrowMapServerNotInstalled()
        {
            if (!IsMapserverInstalled)
            {
                throw new MissingResourceException(BriveVik.PTVConnector.Mapserver.PTVBaseRasterLayer_Resources.ErrMapserverNotInstalled);
            }
        }

        public static bool IsMapserverInstalled
        {
            get
            {
                // Once decided, the cached answer is returned without touching the control again.
                if (s_mapserverInstalled != null)
                {
                    return (bool)s_mapserverInstalled;
                }
                // Set to false before the probe, so a constructor that throws leaves the cache at
                // false and the catch below swallows the error.
                s_mapserverInstalled = false;

                try
                {
                    PTVControlHost host = new PTVControlHost();
                    host.Dispose();
                    s_mapserverInstalled = true;
                }
                catch { }

                return (bool)s_mapserverInstalled;
            }
        }


        /// <summary>
        /// Finds the DLL behind the control's ProgID and throws unless it exists and its file
        /// version is at least 5.7.0.13. Each failure throws a different exception, which the
        /// constructor turns into MissingResourceException.
        /// </summary>
        public static void VerifyControlVersion()
        {
            RegistryKey rk = Registry.ClassesRoot;

            string clsid;
            using (RegistryKey clsidSk = rk.OpenSubKey("MapServer5.Kernel.MapControl\\CLSID"))
            {
                if (clsidSk == null)
                {
                    throw new Exception("Can't open Subkey MapServer5.Kernel.MapControl\\CLSID");
                }
                // The ProgID's CLSID subkey holds the class id as its default (unnamed) value.
                clsid = (string)clsidSk.GetValue((string)null);
                if (string.IsNullOrEmpty(clsid))
                {
                    throw new Exception("No CLSID in MapServer5.Kernel.MapControl");
                }
            }

            // Note that on 64 bit systems, the 32 bit version will be registered in the Wow6432Node redirect key
            var k2 = rk.OpenSubKey(string.Format("Wow6432Node\\CLSID\\{0}\\InprocServer32", clsid));
            try
            {
                // Falls back to the native CLSID tree only when the redirected 32-bit entry is
                // absent.
                if (k2 == null)
                    k2 = rk.OpenSubKey(string.Format("CLSID\\{0}\\InprocServer32", clsid));

                if (k2 == null)
                    throw new Exception("CLSID not found");

                // The default value of InprocServer32 is the path of the DLL that implements the
                // class.
                string file = (string)k2.GetValue((string)null);
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                {
                    throw new System.IO.FileNotFoundException(file);
                }

                FileVersionInfo vi = FileVersionInfo.GetVersionInfo(file);
                if (vi == null)
                {
                    throw new Exception("Error getting fileversion");
                }
                if (string.IsNullOrEmpty(vi.FileVersion))
                {
                    throw new Exception("Error getting fileversion");
                }

                Version vers = new Version(vi.FileVersion);
                if (vers < new Version("5.7.0.13"))
                {
                    throw new MissingResourceException(BriveVik.PTVConnector.Mapserver.PTVBaseRasterLayer_Resources.ErrMapserverVersion);
                }
            }
            finally
            {
                // The key opened in either branch is released here, including when a check above
                // throws.
                if (k2 != null)
                    k2.Dispose();
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (MapControl != null)
            {
                // Runs when the form closes. It calls ForcedUnlocate only when the control's
                // underlying object implements IUnlocate.
                IUnlocate u = MapControl.GetOcx() as IUnlocate;
                if (u != null)
                {
                    u.ForcedUnlocate();
                }
            }
        }
        public AxKERNELLib.AxmapControl MapControl
        {
            get { return axmapControl1; }
        }


        /// <summary>
        /// holds a PTV controloHost. This object is slow to create, so call it only 
        /// once when possible. . 
        /// </summary>
        public static PTVControlHost Instance
        {
            get
            {
                // Created lazily on first access and then reused; MultiUserPTVControlHost hides
                // this with its own Instance, which returns null when nothing is installed.
                if (s_Instance == null)
                {
                    s_Instance = new PTVControlHost();
                }
                return s_Instance;
            }
        }
        [Obfuscation]
        static string Obfuscate(string s, bool bDirection)
        {
            // Shifts every character code by one, down when bDirection is true and up otherwise.
            // For example, 'b' with true becomes 'a'.
            int iDiff = bDirection ? -1 : 1;
            char[] chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                chars[i] = (char)((int)chars[i] + iDiff);
            }
            return new string(chars);
        }
        [Obfuscation]
        static string HideCp
        {
            get
            {
                // The literal is stored shifted up by one per character and shifted back here. The
                // result is the text ChangeCopyright writes into both supplier fields.
                string ret = Obfuscate("dbncsjb51", true);
                return ret;
            }
        }

        /// <summary>
        /// Walks the control's map interactors one at a time and returns the first that implements
        /// IScaleInteractor3. It returns null when the enumerator reports zero fetched items.
        /// </summary>
        IScaleInteractor3 GetScaleInteractor3()
        {
            IMapViewManager mvm = axmapControl1.GetOcx() as IMapViewManager;
            EnumUnknown eumerator;
            mvm.EnumMapInteractors(out eumerator);
            object interactor;
            uint fetched;
            do
            {
                eumerator.RemoteNext(1, out interactor, out fetched);
                if (fetched == 0) return null;

                IScaleInteractor3 si = interactor as IScaleInteractor3;
                if (si != null) return si;
            } while (true);
        }

        
        public string CopyrightString
        {
            [Obfuscation]
            get
            {
                // Reads the suppliers only if ChangeCopyright has not already captured them, for
                // example when the constructor found no scale interactor.
                if (m_origDataSupplier == null || m_origSoftwareSupplier == null)
                {
                    IScaleInteractor3 si = GetScaleInteractor3();
                    if (si != null)
                    {
                        si.get_DataSupplier(out m_origDataSupplier);
                        si.get_SoftwareSupplier(out m_origSoftwareSupplier);
                    }
                }
                // The year is the current one but never below a fixed lower bound, and the result
                // has the form "© year software / data".
                int iYear = Math.Max(2007, DateTime.Now.Year);
                return string.Format("© {0} {1} / {2}",
                    iYear, m_origSoftwareSupplier, m_origDataSupplier);
            }
        }

        [Obfuscation]
        void ChangeCopyright()
        {
            // Without a scale interactor nothing is read or replaced and the stored supplier texts
            // stay as they were.
            IScaleInteractor3 si = GetScaleInteractor3();
            if (si == null) return;

            // The current values are read before the writes below, so the fields keep what the
            // control showed at that moment.
            si.get_DataSupplier(out m_origDataSupplier);
            si.get_SoftwareSupplier(out m_origSoftwareSupplier);
            si.put_DataSupplier(HideCp, "");
            si.put_SoftwareSupplier(HideCp, "");
        }

        /// <summary>
        /// Clamps wert into [min, max]: MoveInto(0, 100, 150) is 100 and MoveInto(0, 100, -5) is 0.
        /// It throws when the bounds are reversed.
        /// </summary>
        static int MoveInto(int min, int max, int wert)
        {
            if (min > max)
                throw new System.ArgumentException("MoveInto: min>max");
                
            if (wert < min) wert = min;
            if (wert > max) wert = max;

            return wert;
        }
        /// <summary>
        /// Applies fixed display settings to the control: scale bar off, no animation, a refresh
        /// rate of 10000 and the UI language. Each setting is skipped when the control does not
        /// expose the needed interface.
        /// </summary>
        protected void InitMapCtrlProperties()
        {
            IMapControl mapCtrl = MapControl.GetOcx() as IMapControl;
            if (mapCtrl != null)
                mapCtrl.Scale_.Enabled = false;

            IAnimation anim = MapControl.GetOcx() as IAnimation;
            if (anim != null)
                anim.put_Mode(EAnimationMode.amNONE);

            IMapView5 mv = MapControl.GetOcx() as IMapView5;
            if (mv != null)
                mv.put_RefreshRate(10000);

            IMapPresenter3 mp = MapControl.GetOcx() as IMapPresenter3;


            // Neutral cultures are skipped, so the control keeps its own language for them.
            if (!CultureInfo.CurrentUICulture.IsNeutralCulture)
            {
                try
                {
                    // The culture's LCID is cast to ushort for the control. If that call fails,
                    // the fallback value 0x09 is tried and any second failure is ignored.
                    int ret = CultureInfo.CurrentUICulture.LCID;
                    mp.put_ActualLanguageID((ushort)ret);
                }
                catch
                {
                    try
                    {
                        mp.put_ActualLanguageID(0x09);
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Public entry for the same setup the constructor runs; PTVControlHostPool.GetHost calls
        /// it on each new pooled host.
        /// </summary>
        public void ReinitMapCtrlProperties()
        {
            InitMapCtrlProperties();
        }

        ScreenImageProcessingOptions m_ScreenImageProcessingOptions = ScreenImageProcessingOptions.High;
        /// <summary>
        /// Only High lets GetImageEx take the metafile path when the target is larger than the map
        /// server size.
        /// </summary>
        public ScreenImageProcessingOptions ScreenImageProcessingOptions
        {
            get { return m_ScreenImageProcessingOptions; }
            set { m_ScreenImageProcessingOptions = value; }
        }
        private void PutStripeTransparent()
        {
            IMapView5 view5 = MapControl.GetOcx() as IMapView5;
            if (view5 == null) return;
            sbyte stripe;
            // Writes only when the flag is not already zero, so repeated renders skip a needless
            // put.
            view5.get_StripeTransparent(out stripe);
            if (stripe != 0)
            {
                stripe = 0;
                view5.put_StripeTransparent(stripe);
            }
        }

        /// <summary>
        /// Starts empty, so the first render against a non-empty DataDictionary reapplies the
        /// supplier texts.
        /// </summary>
        string m_lastDataDirctionary = string.Empty;
        private void BeforeGetImage()
        {
            // The supplier texts are replaced again whenever the control's DataDictionary changes
            // between renders.
            if (MapControl != null && m_lastDataDirctionary != MapControl.DataDictionary)
            {
                m_lastDataDirctionary = MapControl.DataDictionary;
                ChangeCopyright();
            }
            PutStripeTransparent();
        }
        /// <summary>
        /// generates a bitmap of the best quality, is very slow.
        /// </summary>
        /// <param name="frtBoundsMerc"></param>
        /// <param name="mapServerSize"></param>
        /// <param name="targetSize"></param>
        /// <param name="frtBoundsPainted"></param>
        /// <returns></returns>
        public Bitmap GetImageEx(RectangleF frtBoundsMerc, SizeF mapServerSize, SizeF targetSize, out RectangleF frtBoundsPainted)
        {
            frtBoundsPainted = RectangleF.Empty;

            Image img = null;
            BeforeGetImage();

            // Uses the metafile path only when the target is larger than the map server size in
            // either dimension and processing is High. Otherwise it renders a bitmap of
            // mapServerSize directly.
            bool bGeneratingMetaFile = (targetSize.Width > mapServerSize.Width || targetSize.Height > mapServerSize.Height);
            bGeneratingMetaFile &= (m_ScreenImageProcessingOptions == ScreenImageProcessingOptions.High);
            int i1 = Environment.TickCount;
            if (!bGeneratingMetaFile)
            {
                img = GetImage(frtBoundsMerc, mapServerSize, out frtBoundsPainted);
            }
            else
            {
                img = GetMetafileImage(frtBoundsMerc, mapServerSize, out frtBoundsPainted, null);
            }
            if (img == null) return null;

            int i2 = Environment.TickCount;
            GraphicsUnit scaleUnit = GraphicsUnit.Pixel;
            RectangleF sourceRect = img.GetBounds(ref scaleUnit);
            float m_CurrentPixels = sourceRect.Size.Width * sourceRect.Size.Height;

            // The pixel budget is the smaller of the square cap and the scaled target area. The
            // source is then resized by the square root of budget over current pixels, keeping its
            // aspect ratio. For example, an 800x600 source (480,000 pixels) with a 1000x800 target
            // and factor 1 gives sqrt(800,000/480,000) ≈ 1.29, so about 1032x774; a larger source
            // would shrink instead.
            float fMaxPixels = MaxixmumBitmapSize * MaxixmumBitmapSize;
            fMaxPixels = Math.Min(fMaxPixels, targetSize.Width * VergrößerungFürBesserenScreenOutput * targetSize.Height * VergrößerungFürBesserenScreenOutput);
            double dFactor = Math.Sqrt((double)fMaxPixels / (double)m_CurrentPixels);
            Size newSize = new Size(
                         (int)((double)sourceRect.Size.Width * dFactor),
                         (int)((double)sourceRect.Size.Height * dFactor));
            

            // Sizes are truncated to whole pixels, so a very small factor can give a zero width or
            // height.
            Bitmap newImg = new Bitmap(newSize.Width, newSize.Height);

            using(Graphics g2 = Graphics.FromImage(newImg))
            {
                g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                g2.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g2.DrawImage(img, new Rectangle(0, 0, newImg.Width, newImg.Height), sourceRect, GraphicsUnit.Pixel);
            }
            // The intermediate bitmap or metafile is disposed, and the caller owns only the
            // resized copy.
            img.Dispose();
            return newImg;
        }

        /// <summary>
        /// Resets the logical rectangle to the control's total extent and ignores any exception.
        /// The render methods call it before writing the requested rectangle.
        /// </summary>
        protected void ZoomTotal()
        {
            try
            {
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
        /// <summary>
        /// Marshals the width change to the control's thread through Invoke when needed, then sets
        /// it directly on that thread.
        /// </summary>
        void SetMapControlWidth(int wert)
        {
            if (MapControl.InvokeRequired)
            {
                MapControl.Invoke(new SetMapControlWidthDelegate(this.SetMapControlWidth), new object[] { wert });
                return;
            }
            MapControl.Width = wert;
        }
        public Bitmap GetImage(RectangleF frtBoundsMerc, SizeF preferredSize, out RectangleF frtBoundsPainted)
        {
            // The requested rectangle must have a positive height in screen-style coordinates,
            // where Top is the smaller y value.
            if (frtBoundsMerc.Bottom <= frtBoundsMerc.Top)
            {
                throw new Exception("Top muss kleiner Bottom sein!");
            }
            BeforeGetImage();

            int mapInTop;
            int mapInBottom;

            // Each edge is clamped into the control's total extent. The control's Bottom is its
            // smaller y value, so Bottom and Top are the clamp bounds for vertical edges.
            int mapInLeft = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Left);
            int mapInRight = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Right);
            mapInTop = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Top);
            mapInBottom = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Bottom);

            ZoomTotal();
            try
            {
                MapControl.LogicalRectLeft = mapInLeft;
                MapControl.LogicalRectRight = mapInRight;
                // The rectangle's smaller y (Top) becomes the control's logical Bottom and its
                // larger y becomes the logical Top, because the control's y axis runs the other
                // way. A failure here is only traced, and rendering continues with whatever
                // rectangle the control holds.
                MapControl.LogicalRectBottom = mapInTop;
                MapControl.LogicalRectTop = mapInBottom;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }

            // The painted bounds are read back from the control after the writes, so they reflect
            // any adjustment it made, not just the clamped request.
            int width = MapControl.LogicalRectRight - MapControl.LogicalRectLeft;
            int height = MapControl.LogicalRectTop - MapControl.LogicalRectBottom;
            frtBoundsPainted = new RectangleF(MapControl.LogicalRectLeft, MapControl.LogicalRectBottom, width, height);

            // If a request lies fully outside the extent on one side, both edges clamp to the same
            // value. It then returns null, though frtBoundsPainted is already set.
            if (mapInTop == mapInBottom || mapInRight == mapInLeft)
            {
                return null;
            }

            Size bmSize = Size.Empty;
            // Keeps the area's aspect ratio, driven by its longer side. For example, a 2000x1000
            // area with a preferred size of 400x400 takes the else branch and gives 400x(400/2) =
            // 400x200; a 1000x2000 area gives 200x400.
            double dFactor = (double)width / (double)height;
            if (height > width)
            {
                bmSize = new Size((int)((double)preferredSize.Height * dFactor),
                    (int)preferredSize.Height);
            }
            else
            {
                bmSize = new Size((int)preferredSize.Width, (int)((double)preferredSize.Width / dFactor));
            }

            Bitmap bm = new Bitmap(bmSize.Width, bmSize.Height);
            Graphics g = null;
            try
            {
                g = Graphics.FromImage(bm);

                // The control's width is set so its width-to-height ratio matches the bitmap
                // before printing.
                SetMapControlWidth(MapControl.Height * bmSize.Width / bmSize.Height);
                IntPtr hdc = g.GetHdc();
                try
                {
                    // PrintMap draws into the bitmap through its device context; the finally
                    // releases the context before the Graphics is disposed.
                    MapControl.PrintMap((int)hdc, 0, 0, bmSize.Width, bmSize.Height);
                }
                finally
                {
                    g.ReleaseHdc();
                }
            }
            catch
            {
                // On any failure the bitmap is disposed before rethrowing, so the caller gets
                // either a complete bitmap or an exception.
                bm.Dispose();
                throw;
            }
            finally
            {
                if (g != null) g.Dispose();
            }
            return bm;
        }


        /// <summary>
        /// return a fullowner metafile, that can be used good for printing. If prefferSize is
        /// to big, bad things may happen, it is only for printing purpos a good idea
        /// </summary>
        /// <param name="frtBoundsMerc"></param>
        /// <param name="preferredSize"></param>
        /// <param name="gReference"></param>
        /// <returns></returns>
        public Metafile GetMetafileImage(RectangleF frtBoundsMerc, SizeF preferredSize, out RectangleF frtBoundsPainted, Graphics gReference)
        {
            if (frtBoundsMerc.Bottom <= frtBoundsMerc.Top)
            {
                throw new Exception("Top muss kleiner Bottom sein!");
            }

            RectangleF frtDummy;
            // Before the real output, a small image about 100 pixels wide is rendered and
            // discarded. That pass goes through GetImage, which also runs BeforeGetImage (supplier
            // texts, stripe setting), a step this method does not run itself. For example, a
            // preferred size of 2000x1500 gives a factor of 0.05, a 100x75 warm-up and a rectangle
            // with the same origin but 5% of the width and height.
            float fFaktor = 100f / preferredSize.Width;
            SizeF szWarmUpSize = new SizeF(preferredSize.Width * fFaktor, preferredSize.Height * fFaktor);
            RectangleF frtBoundsMercWarmUp = frtBoundsMerc;
            frtBoundsMercWarmUp.Width *= fFaktor;
            frtBoundsMercWarmUp.Height *= fFaktor;

		    Bitmap dummy = GetImage(frtBoundsMercWarmUp, szWarmUpSize, out frtDummy);
            if (dummy != null) dummy.Dispose();
            dummy = null;

            int mapInTop;
            int mapInBottom;

            int mapInLeft = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Left);
            int mapInRight = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Right);
            mapInTop = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Top);
            mapInBottom = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Bottom);

            ZoomTotal();
            // The same clamping and vertical swap as in GetImage, but here an exception from the
            // control is not caught.
            MapControl.LogicalRectLeft = mapInLeft;
            MapControl.LogicalRectRight = mapInRight;
            MapControl.LogicalRectBottom = mapInTop;
            MapControl.LogicalRectTop = mapInBottom;

            int width = MapControl.LogicalRectRight - MapControl.LogicalRectLeft;
            int height = MapControl.LogicalRectTop - MapControl.LogicalRectBottom;
            frtBoundsPainted = new RectangleF(MapControl.LogicalRectLeft, MapControl.LogicalRectBottom, width, height);

            if (mapInTop == mapInBottom || mapInRight == mapInLeft)
            {
                return null;
            }


            Size bmSize = Size.Empty;
            double dFactor = (double)width / (double)height;
            if (height > width)
            {
                bmSize = new Size((int)(preferredSize.Height * dFactor),
                    (int)preferredSize.Height);
            }
            else
            {
                bmSize = new Size((int)preferredSize.Width, (int)(preferredSize.Width / dFactor));
            }


            SetMapControlWidth(MapControl.Height * bmSize.Width / bmSize.Height);


            IntPtr hdc =IntPtr.Zero;
            Rectangle rect = new Rectangle(0, 0, bmSize.Width, bmSize.Height);
            RECT rt = new RECT();

            rt.Left = 0;
            rt.Top = 0;
            rt.Right = (int)(bmSize.Width / 72 * 2.54 * 1000);
            rt.Bottom = (int)(bmSize.Height / 72 * 2.54 * 1000);
            using(BriveVik.Drawing.IGraphics g = BriveVik.Drawing.Winforms.Desktop.GetGraphics())
            {
                BriveVik.Drawing.IGdiDeviceContextProvider p = g as BriveVik.Drawing.IGdiDeviceContextProvider;
                if (p == null) throw new NotSupportedException();
                using (BriveVik.Drawing.IGdiDeviceContext devCtx = p.CreateGdiDeviceContext(false))
                {
                    // With a null file name, the enhanced metafile is kept in memory; the desktop
                    // device context is its reference device for resolution.
                    hdc = Gdi32.CreateEnhMetaFile(devCtx != null?devCtx.Hdc: IntPtr.Zero, null, IntPtr.Zero, "ptv-output");
                }
            }

            int iTech = Gdi32.GetDeviceCaps(hdc, TECHNOLOGY);

            try
            {
                MapControl.PrintMap(hdc.ToInt32(), 0, 0, bmSize.Width, bmSize.Height);
            }
            catch
            {
                // On a failed print the handle is still closed and wrapped in a deleting Metafile,
                // which is disposed at once to free it before rethrowing.
                new Metafile(Gdi32.CloseEnhMetaFile(hdc), true).Dispose();
                throw;
            }
            IntPtr fullOwner = Gdi32.CloseEnhMetaFile(hdc);
            // Passing true makes the Metafile delete the handle when disposed, so the caller owns
            // the returned object and must dispose it.
            Metafile metaFile = new Metafile(fullOwner, true);

            return metaFile;
        }
        [System.Serializable]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Prints the control's current logical rectangle into a 100x100 bitmap that is thrown away
        /// right after.
        /// </summary>
        public void ForceGetDummyImage()
        {
            using (Bitmap dummy = new Bitmap(100, 100))
            {
                using (Graphics g = Graphics.FromImage(dummy))
                {
                    IntPtr hdc = g.GetHdc();
                    try
                    {
                        this.MapControl.PrintMap(hdc.ToInt32(), 0, 0, 100, 100);
                    }
                    finally
                    {
                        g.ReleaseHdc();
                    }
                }
            }
        }


        /// <summary>
        /// Prints straight into the caller's device context at the origin, without resetting to the
        /// total extent first, resizing the control or running BeforeGetImage.
        /// </summary>
        public void DrawDirect(IntPtr hdc, RectangleF frtBoundsMerc, SizeF preferredSize, out RectangleF frtBoundsPainted)
        {
            if (frtBoundsMerc.Bottom <= frtBoundsMerc.Top)
            {
                throw new Exception("Top muss kleiner Bottom sein!");
            }
            int mapInTop;
            int mapInBottom;

            int mapInLeft = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Left);
            int mapInRight = MoveInto(MapControl.TotalRectLeft, MapControl.TotalRectRight, (int)frtBoundsMerc.Right);
            mapInTop = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Top);
            mapInBottom = MoveInto(MapControl.TotalRectBottom, MapControl.TotalRectTop, (int)frtBoundsMerc.Bottom);

            // The same clamping and vertical swap as GetImage, applied directly to the control's
            // current logical rectangle.
            MapControl.LogicalRectLeft = mapInLeft;
            MapControl.LogicalRectRight = mapInRight;
            MapControl.LogicalRectBottom = mapInTop;
            MapControl.LogicalRectTop = mapInBottom;

            int width = MapControl.LogicalRectRight - MapControl.LogicalRectLeft;
            int height = MapControl.LogicalRectTop - MapControl.LogicalRectBottom;
            frtBoundsPainted = new RectangleF(MapControl.LogicalRectLeft, MapControl.LogicalRectBottom, width, height);

            if (mapInTop == mapInBottom || mapInRight == mapInLeft)
            {
                return;
            }

            Size bmSize = Size.Empty;

            // Sizes are computed in long integers, so a large preferred size times a large extent
            // cannot overflow int. For example, a 1000x2000 area with a preferred height of 500
            // gives 500*1000/2000 = 250 wide and 500 high.
            if (height > width)
            {
                bmSize = new Size((int)((long)(int)preferredSize.Height * width / height),
                    (int)preferredSize.Height);
            }
            else
            {
                bmSize = new Size((int)preferredSize.Width, (int)((long)(int)preferredSize.Width * height / width));
            }

            MapControl.PrintMap((int)hdc, 0, 0, bmSize.Width, bmSize.Height);
        }

        /// <summary>
        /// The form's base Dispose also disposes child controls, including the map control added to
        /// Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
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
        /// <summary>
        /// Builds the ActiveX control and adds it to the form. The constructor calls this inside
        /// its try, so a registration or creation failure becomes a not-installed error.
        /// </summary>
        private void InitializeMapControl()
        {
            // 
            // Create map
            // 
            this.axmapControl1 = new AxKERNELLib.AxmapControl();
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
            // Writes AxHost's private licenseKey field through reflection before EndInit, so the
            // control is created with that key.
            FieldInfo myFieldInfo = typeof(AxHost).GetField("licenseKey",
                                 BindingFlags.Instance | BindingFlags.NonPublic);
            myFieldInfo.SetValue(this.axmapControl1, "YOUR_MAPSERVER_LICENSE_KEY");
            this.Controls.Add(this.axmapControl1);
            
			((System.ComponentModel.ISupportInitialize)(this.axmapControl1)).EndInit();
            this.ResumeLayout(false);
        }
        private System.ComponentModel.IContainer components;
        private AxKERNELLib.AxmapControl axmapControl1;
        

        #endregion
    }
}
