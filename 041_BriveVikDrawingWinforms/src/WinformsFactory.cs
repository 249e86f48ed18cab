using System;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Imaging;
using BriveVik.Drawing.OutputCorrection;
using BriveVik.Drawing.Text;
using static BriveVik.WinApi.Win32;
using GFont = System.Drawing.Font;
using GGraphics = System.Drawing.Graphics;
using GIFormat = BriveVik.Drawing.Imaging.PixelFormat;
using GImage = System.Drawing.Image;

namespace BriveVik.Drawing.Winforms
{
    /// <summary>
    /// Fatory für Windows.Forms-Zeichenobjekte.
    /// </summary>
    public class WinformsFactory : IDrawingFactory, IGdiplusHandleDrawingFactory, IHDCDrawingFactory, IOutputCorrectionProvider
    {
        /// <summary>
        /// Cached instance behind Default; it stays null until the first read of Default.
        /// </summary>
        private static IDrawingFactory? g_fact = null;
        private static FieldInfo? _nativeGraphicsField;
        private static FieldInfo? _nativeImageField;

        /// <summary>
        /// Statische Instanz der Klasse. Dies ist die einzige Fatory-Klasse
        /// für dieses Projekt.
        /// </summary>
        public static IDrawingFactory Default
        {
            // The lazy creation has no lock, so two threads reading Default for the first time can
            // each build an instance; the later write wins and the other instance is only returned
            // once.
            get
            {
                if (g_fact != null)
                {
                    return g_fact;
                }

                var result = new WinformsFactory();
                g_fact = result;
                return result;
            }
        }


        /// <summary>
        /// Erzeugt ein GraphicsPath-Objekt.
        /// </summary>
        /// <returns>GraphicsPath-Objekt.</returns>
        public IGraphicsPath CreateGraphicsPath()
        {
            return WFGraphicsPath.Create();
        }

        /// <summary>
        /// Erzeugt ein GraphicsPath-Objekt.
        /// </summary>
        /// <param name="fillmode">Fillmode für den Pfad.</param>
        /// <returns>GraphicsPath-Objekt.</returns>
        public IGraphicsPath CreateGraphicsPath(FillMode fillmode)
        {
            return WFGraphicsPath.Create2(fillmode);
        }

        /// <summary>
        /// Erzeugt einen leeren Region.
        /// </summary>
        /// <returns>Region.</returns>
        public IRegion CreateRegion()
        {
            return WFRegion.Create();
        }

        /// <summary>
        /// Erzeugt einen Region aus einem GraphcisPath.
        /// </summary>
        /// <param name="gp">GraphicsPath.</param>
        /// <returns>Region.</returns>
        public IRegion CreateRegion(IGraphicsPath gp)
        {
            return WFRegion.FromGraphicsPath(gp);
        }

        /// <summary>
        /// Erzeugt einen Region aus einem Rechteck.
        /// </summary>
        /// <returns>Region.</returns>
        public IRegion CreateRegion(Rectangle rc)
        {
            return WFRegion.FromRectangle(rc);
        }

        /// <summary>
        /// Erzeugt einen Region aus einem RechteckF-System.
        /// </summary>
        /// <returns>Region.</returns>
        public IRegion CreateRegion(RectangleF rc)
        {
            return WFRegion.FromRectangleF(rc);
        }

        /// <summary>
        /// Erzeugt einen Region aus einem Handle.
        /// </summary>
        /// <returns>Region.</returns>
        public IRegion CreateRegion(IntPtr hrgn)
        {
            return WFRegion.FromHrgn(hrgn);
        }

        /// <summary>
        /// Erzeugt einen Graphics-Handle.
        /// </summary>
        /// <returns>Graphics-Objekt.</returns>
        public IGraphics CreateGraphics()
        {
            // The graphics is bound to the screen (window handle zero, as the desktop window's;
            // GetDesktopWindow does not exist under Mono), so measurements through it use the
            // screen resolution.
            return WFGraphics.FromHwnd(System.IntPtr.Zero);
        }

        /// <summary>
        /// Erzeugt einen Graphics-Objekt via hwnd.
        /// </summary>
        /// <returns>Graphics-Objekt.</returns>
        public IGraphics CreateGraphicsFromHwnd(IntPtr hwnd)
        {
            return WFGraphics.FromHwnd(hwnd);
        }

        /// <summary>
        /// Erzeugt ein Graphics-Objekt für ein Image.
        /// </summary>
        /// <param name="img">Image.</param>
        /// <returns>Graphics-Objekt.</returns>
        public IGraphics CreateGraphics(IImage img)
        {
            return WFGraphics.FromImage(img);
        }

        /// <summary>
        /// Gibt IMeasurementGraphicsSource wieder.
        /// </summary>
        /// <returns>IMeasurementGraphicsSource.</returns>
        public IMeasurementGraphicsSource GetMeasurementGraphicsSource()
        {
            return ScreenGraphics.Instance;
        }

        /// <summary>
        /// Erzeugt ein Bitmap aus einem Stream.
        /// </summary>
        /// <param name="stream">Quelle.</param>
        /// <returns>Bitmap.</returns>
        public IBitmap CreateBitmap(Stream stream)
        {
            return WFBitmap.FromStream(stream);
        }

        /// <summary>
        /// Erzeugt ein Bitmap aus einem Image.
        /// </summary>
        /// <param name="img">Image.</param>
        /// <returns>Bitmap.</returns>
        public IBitmap CreateBitmap(IImage img)
        {
            return WFBitmap.FromImage(img);
        }

        /// <summary>
        /// Erzeugt ein Bitmap aus einer Datei.
        /// </summary>
        /// <param name="filename">Dateiname.</param>
        /// <returns>Bitmap.</returns>
        public IBitmap CreateBitmap(string filename)
        {
            return WFBitmap.FromFile(filename);
        }

        /// <summary>
        /// Erzeugt ein Bitmap mit einer vorgegebenen Breite und Höhe.
        /// </summary>
        /// <param name="width">Breite.</param>
        /// <param name="height">Höhe.</param>
        /// <returns>Bitmap.</returns>
        public IBitmap CreateBitmap(int width, int height)
        {
            return WFBitmap.Create8(width, height);
        }

        /// <summary>
        /// Erzeugt ein Bitmap mit einer vorgegebenen Breite und Höhe und einem bestimmten
        /// Pixelformat.
        /// </summary>
        /// <param name="width">Breite.</param>
        /// <param name="height">Höhe.</param>
        /// <param name="format">Pixelformat.</param>
        /// <returns>Bitmap.</returns>
        public IBitmap CreateBitmap(int width, int height, GIFormat format)
        {
            return WFBitmap.Create10(width, height, format);
        }

        /// <summary>
        /// Erzeugt ein Bitmap mit einer vorgegebenen Breite und Höhe und einem bestimmten
        /// Pixelformat.
        /// </summary>
        /// <param name="width">Breite.</param>
        /// <param name="height">Höhe.</param>
        /// <param name="g">Reference-Graphics.</param>
        /// <returns>Bitmap.</returns>
        public IBitmap CreateBitmap(int width, int height, IGraphics g)
        {
            return WFBitmap.Create11(width, height, g);
        }

        /// <summary>
        /// Erzeugt ein Bitmap von einer vorgegebenen Größe.
        /// </summary>
        /// <param name="width">Breite.</param>
        /// <param name="height">Höhe.</param>
        /// <param name="stride">Die Breite einer Pixelzeile im Speicher.</param>
        /// <param name="format">Pixel format (muss ein Format sein, das im unsafe</param>
        /// mode verwendet werden kann).
        /// <param name="scan0">Byte-Pointer zu den Bilddaten im Speicher.</param>
        /// <returns>IBitmap.</returns>
        public IBitmap CreateBitmap(int width, int height, int stride, GIFormat format, IntPtr scan0)
        {
            return WFBitmap.Create13(width, height, stride, format, scan0);
        }

        /// <summary>
        /// Erzeugt ein Bitmap aus einem Image und stellt die Größe ein.
        /// </summary>
        /// <param name="original">Das zu kopierende Bild.</param>
        /// <param name="newSize">Die Bild.</param>
        /// <returns>Bitmap.</returns>
        public IBitmap CreateBitmap(IImage original, Size newSize)
        {
            return WFBitmap.Create9(original, newSize);
        }

        /// <summary>
        /// Erzeugt ein Bitmap aus einem Image und stellt die Größe ein.
        /// </summary>
        /// <param name="original">Das zu kopierende Bild.</param>
        /// <param name="width">Die Breite.</param>
        /// <param name="height">Die Höhe.</param>
        /// <returns>Bitmap.</returns>
        public IBitmap CreateBitmap(IImage original, int width, int height)
        {
            return WFBitmap.Create12(original, width, height);
        }

        /// <summary>
        /// Erzeugt ein Bitmap aus Pixel-Werten.
        /// </summary>
        /// <param name="size">Bitmap-Größe.</param>
        /// <param name="pixelValues">Pixelwerte.</param>
        /// <param name="colors">Pixelfarben.</param>
        /// <returns>Bitmap.</returns>
        /// <description>
        /// Die Farben in <code>colors</code> entsprechen den Werten in
        /// <code>pixelValues</code>. Es ist sichergestellt, dass der Wert 0 auf <code>Color.Black</code>
        /// und der Wert <code>Max(Value)</code> auf <code>Color.White</code> abgebildet wird.
        /// </description>
        public IBitmap CreateBitmap(Size size, int[] pixelValues, Color[] colors)
        {
            return WFBitmap.CreateFromPixelValues(size, pixelValues, colors);
        }

        /// <summary>
        /// Erzeugt ein Bitmap aus einem Windows-Handle.
        /// </summary>
        /// <param name="hbmp">Ein Windows-Handle zu einer Bitmap.</param>
        /// <returns>Bitmap.</returns>
        /// <description>
        /// Gibt eine Bitmap für einen Windows-Bitmap-Handle wieder.
        /// Dir Windows-Bitmap-Funktionen können mit der MemoryGraphics-Klasse verwendet werden,
        /// um Windows-Bitmap-Handles zu erzeugen. Diese Handles können dann mit FromHbitmap in Bitmap-Objekte
        /// konvertiert werden.
        /// </description>
        public IBitmap CreateBitmapFromHbitmap(IntPtr hbmp)
        {
            return WFBitmap.FromHbitmap(hbmp);
        }

        /// <summary>
        /// Erzeugt ein Metafile anhand des Desktop-DCs.
        /// </summary>
        /// <returns>Metafile.</returns>
        public IMetafile CreateMetafile()
        {
            return CreateMetafile(EmfType.EmfOnly);
        }

        /// <summary>
        /// Erzeugt ein Metafile anhand des Desktop-DCs.
        /// </summary>
        /// <param name="emfType">Metafiletyp.</param>
        /// <returns>Metafile.</returns>
        public IMetafile CreateMetafile(EmfType emfType)
        {
            // The desktop graphics only serves as the reference for resolution while the metafile
            // is created; it is disposed when the method returns and the metafile is kept.
            using (var t = Desktop.GetGraphics())
            {
                var result = CreateMetafile(t, emfType, string.Empty);
                return result;
            }
        }

        /// <summary>
        /// Erzeugt einen Metafile aus einem Stream.
        /// </summary>
        /// <param name="stm">Quelle.</param>
        /// <returns>Metafile.</returns>
        public IMetafile CreateMetafile(Stream stm)
        {
            return WFMetafile.FromStream(stm);
        }

        /// <summary>
        /// Erzeugt einen Metafile aus einer Datei.
        /// </summary>
        /// <param name="filename">Quelle.</param>
        /// <returns>Metafile.</returns>
        public IMetafile CreateMetafile(string filename)
        {
            return WFMetafile.FromFile(filename);
        }

        /// <summary>
        /// Erzeugt einen Metafile aus einem Byte-Array.
        /// </summary>
        /// <param name="bt">Byte-Array.</param>
        /// <returns>Metafile.</returns>
        public IMetafile CreateMetafile(byte[] bt)
        {
            // The MemoryStream wraps the array without copying and is handed to the metafile, so
            // it is not disposed here.
            return CreateMetafile(new MemoryStream(bt));
        }

        /// <summary>
        /// Erzeugt einen Metafile anhand eines definierten Bereichs innerhalb des
        /// Display-Context.
        /// </summary>
        /// <param name="rtBounds">Bereich.</param>
        /// <returns>Metafile.</returns>
        public IMetafile CreateMetafile(Rectangle rtBounds)
        {
            using (var t = Desktop.GetGraphics())
            {
                // The frame is given in pixels of the desktop reference graphics.
                var result = CreateMetafile(
                    t,
                    rtBounds,
                    MetafileFrameUnit.Pixel,
                    EmfType.EmfOnly
                );
                return result;
            }
        }

        /// <summary>
        /// Konvertiert einen Windows-Handle-Metafile in einen
        /// Windows Forms Metafile.
        /// </summary>
        /// <param name="hmf">Windows-Metafile-Handle.</param>
        /// <param name="deleteEmf"><code>true</code>: Der GDI-Metafile-Handle wird beim Dispose
        /// des Rückgabeobjekts gelöscht.</param>
        /// <returns>Ein Metafile-Classe.</returns>
        public IMetafile CreateMetafile(IntPtr hmf, bool deleteEmf)
        {
            return WFMetafile.Create3(hmf, deleteEmf);
        }

        /// <summary>
        /// Erzeugt einen Metafile-Context anhand des Reference-Graphics.
        /// </summary>
        /// <param name="referenceGraphics">Reference-Graphics.</param>
        /// <param name="emfType">Der zu verwendende EMF-Typ.</param>
        /// <param name="description">Beschreibung.</param>
        /// <returns>Metafile-Context.</returns>
        /// <description>
        /// Der Grund, wierum der Reference-Graphics beim Erstellen eines Metafiles
        /// notwendig sind, ist der folgende: Sie geben die Auflösung (dpi) des Metafiles
        /// vor, d. h. wie das Metafile im Record-Mode gezoomt ist. Wenn Sie ohne Reference-Graphics
        /// ein Metafile erzeugen wollen, dann wird es immer auf die Default-Auflösung des Systems
        /// eingestellt.
        /// </description>
        public IMetafile CreateMetafile(IGraphics referenceGraphics, EmfType emfType, string description)
        {
            // Only a WFGraphics can act as the reference. Any other IGraphics is ignored with a
            // trace warning, and the metafile is then created as if no reference had been given.
            var rx = referenceGraphics as WFGraphics;
            if (rx == null && referenceGraphics != null)
            {
                System.Diagnostics.Trace.TraceWarning("CreateMetafile: Argument \"referenceGraphics\" wird ignoriert!");
            }

            return WFMetafile.Create1(rx, emfType, description);
        }

        /// <summary>
        /// Erzeugt einen Metafile-Context anhand des Reference-Graphics.
        /// </summary>
        /// <param name="referenceGraphics">Reference-Graphics.</param>
        /// <param name="frameRect">Bounding-Rectangle in 0.01-MM-Units.</param>
        /// <param name="frameUnit">Frame-Unit.</param>
        /// <returns>Metafile-Context.</returns>
        public IMetafile CreateMetafile(IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit)
        {
            var rx = referenceGraphics as WFGraphics;
            if (rx == null && referenceGraphics != null)
            {
                System.Diagnostics.Trace.TraceWarning("CreateMetafile: Argument \"referenceGraphics\" wird ignoriert!");
            }

            return WFMetafile.Create4(rx, frameRect, frameUnit);
        }

        /// <summary>
        /// Erzeugt einen Metafile-Context anhand des Reference-Graphics.
        /// </summary>
        /// <param name="referenceGraphics">Reference-Graphics.</param>
        /// <param name="frameRect">Bounding-Rectangle.</param>
        /// <param name="frameUnit">Frame-Unit.</param>
        /// <param name="type">Emf-Type.</param>
        /// <returns>Metafile-Context.</returns>
        public IMetafile CreateMetafile(
            IGraphics referenceGraphics, RectangleF frameRect, MetafileFrameUnit frameUnit, EmfType type)
        {
            var rx = referenceGraphics as WFGraphics;
            if (rx == null && referenceGraphics != null)
            {
                System.Diagnostics.Trace.TraceWarning("CreateMetafile: Argument \"referenceGraphics\" wird ignoriert!");
            }

            return WFMetafile.Create2(rx, frameRect, frameUnit, type);
        }

        /// <summary>
        /// Erzeugt ein GraphicsPath-Objekt.
        /// </summary>
        /// <param name="points">Punkte.</param>
        /// <param name="types">Typen.</param>
        /// <returns>GraphicsPath.</returns>
        public IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types)
        {
            return WFGraphicsPath.FromPoints(points, types);
        }

        /// <summary>
        /// Erzeugt ein GraphicsPath-Objekt.
        /// </summary>
        /// <param name="points">Punkte.</param>
        /// <param name="types">Typen.</param>
        /// <param name="fillmode">Füllmodus.</param>
        /// <returns>GraphicsPath.</returns>
        public IGraphicsPath CreateGraphicsPath(PointF[] points, byte[] types, FillMode fillmode)
        {
            return WFGraphicsPath.FromPoints3(points, types, fillmode);
        }

        /// <summary>
        /// Erzeugt ein GraphicsPath-Objekt.
        /// </summary>
        /// <param name="points">Punkte.</param>
        /// <param name="types">Typen.</param>
        /// <returns>GraphicsPath.</returns>
        public IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types)
        {
            return WFGraphicsPath.FromPoints2(points, types);
        }

        /// <summary>
        /// Erzeugt ein GraphicsPath-Objekt.
        /// </summary>
        /// <param name="points">Punkte.</param>
        /// <param name="types">Typen.</param>
        /// <param name="fillmode">Füllmodus.</param>
        /// <returns>GraphicsPath.</returns>
        public IGraphicsPath CreateGraphicsPath(Point[] points, byte[] types, FillMode fillmode)
        {
            return WFGraphicsPath.FromPoints4(points, types, fillmode);
        }


        /// <summary>
        /// Erzeugt ein Image-Objekt.
        /// </summary>
        /// <param name="stm">Quelle.</param>
        /// <returns>Image.</returns>
        public IImage CreateImage(Stream stm)
        {
            return WFImage.FromStream(stm);
        }

        /// <summary>
        /// Erzeugt ein Image-Objekt.
        /// </summary>
        /// <param name="filename">Quelle.</param>
        /// <returns>Image.</returns>
        public IImage CreateImage(string filename)
        {
            return WFImage.FromFile(filename);
        }

        /// <summary>
        /// Erzeugt ein Icon-Objekt aus einer Datei.
        /// </summary>
        /// <param name="filename">Quelle.</param>
        /// <returns>Icon.</returns>
        public IIcon CreateIcon(string filename)
        {
            return WFIcon.FromFile(filename);
        }

        /// <summary>
        /// Erzeugt ein Icon-Objekt aus einem Handle.
        /// </summary>
        /// <param name="iconHandle">Quelle.</param>
        /// <returns>Icon.</returns>
        public IIcon CreateIcon(IntPtr iconHandle)
        {
            return WFIcon.FromHandle(iconHandle);
        }

        /// <summary>
        /// Erzeugt ein Icon-Objekt aus einem Windows-Systemicon.
        /// </summary>
        /// <param name="id">Id.</param>
        /// <returns>Icon.</returns>
        public IIcon GetSystemIcon(int id)
        {
            return WFIcon.GetSystemIcon(id);
        }

        /// <summary>
        /// Gibt das Gdi-Plus-Font-Handle zurück.
        /// </summary>
        /// <param name="f">Zu konvertierenden Font.</param>
        /// <returns>Gdi-Plus-Font-Handle.</returns>
        private HandleRef GetNativeFont(Font f)
        {
            // The font is converted to its GDI+ form first; the handle is then read from that
            // object, not from the toolkit font.
            var ff = f.ToGDI(true);
            // The native handle sits in a non-public field of System.Drawing.Font. The field names
            // of the known runtimes are tried in turn; if none exists the method throws.
            var info = typeof(GFont)
                .GetField("nativeFont", BindingFlags.Instance | BindingFlags.NonPublic);
            if (info == null)
            {
                info = typeof(GFont).GetField("NativeFont", BindingFlags.Instance | BindingFlags.NonPublic);
            }

            if (info == null)
            {
                // Mono's System.Drawing (libgdiplus) names the field fontObject.
                info = typeof(GFont).GetField("fontObject", BindingFlags.Instance | BindingFlags.NonPublic);
            }

            if (info == null)
            {
                throw new InvalidOperationException("202102193: GetNativeFont failed");
            }

            // The HandleRef keeps the converted font reachable while native code uses the handle.
            return new HandleRef(ff, (IntPtr)info.GetValue(ff));
        }

        internal static FieldInfo NativeGraphicsField
        {
            get
            {
                if (_nativeGraphicsField != null)
                {
                    return _nativeGraphicsField;
                }

                // The lookup runs until a field is found: first the lower-case name, then the
                // upper-case name, then the compiler backing field of an auto property. The result
                // is cached only when it is not null, so a failed lookup is repeated on every
                // call.
                _nativeGraphicsField = typeof(GGraphics).GetField("nativeGraphics", BindingFlags.Instance | BindingFlags.NonPublic);
                if (_nativeGraphicsField == null)
                {
                    _nativeGraphicsField = typeof(GGraphics).GetField("NativeGraphics", BindingFlags.Instance | BindingFlags.NonPublic);
                }

                if (_nativeGraphicsField == null)
                {
                    _nativeGraphicsField = typeof(GGraphics).GetField(
                        "<NativeGraphics>k__BackingField",
                        BindingFlags.Instance | BindingFlags.NonPublic);
                }

                if (_nativeGraphicsField == null)
                {
                    // Mono's System.Drawing (libgdiplus) names the field nativeObject.
                    _nativeGraphicsField = typeof(GGraphics).GetField("nativeObject", BindingFlags.Instance | BindingFlags.NonPublic);
                }

                return _nativeGraphicsField;
            }
        }

        /// <summary>
        /// A null graphics gives IntPtr.Zero. A graphics whose handle field cannot be found throws.
        /// </summary>
        internal static IntPtr GetNativeGraphicsCore(GGraphics? sysGraphics)
        {
            if (sysGraphics == null)
            {
                return IntPtr.Zero;
            }

            if (NativeGraphicsField == null)
            {
                throw new InvalidOperationException("202102194: GetNativeGraphics failed");
            }

            return (IntPtr)NativeGraphicsField.GetValue(sysGraphics);
        }

        /// <summary>
        /// Writes the raw native pointer into the managed Graphics. This changes which GDI+ object
        /// the wrapper controls, so the caller must restore the previous pointer before the wrapper
        /// is disposed.
        /// </summary>
        internal static void SetNativeGraphicsCore(GGraphics? sysGraphics, IntPtr nativeGraphics)
        {
            if (sysGraphics == null)
            {
                return;
            }

            if (NativeGraphicsField == null)
            {
                throw new InvalidOperationException("202102194: GetNativeGraphics failed");
            }

            NativeGraphicsField.SetValue(sysGraphics, nativeGraphics);
        }

        /// <summary>
        /// Gibt den GDI-Plus-Graphics-Handle zurück.
        /// </summary>
        /// <param name="gra">Graphics.</param>
        /// <returns>Gdi-Plus-Graphics-Handle.</returns>
        internal static HandleRef GetNativeGraphics(IGraphics gra)
        {
            GGraphics? sysGraphics;
            // When no graphics is given, or it has no GDI+ form, the desktop graphics is used with
            // PageUnit set to pixels, so font heights are measured in screen pixels.
            sysGraphics = gra != null ? gra.ToGDI() : null;
            if (sysGraphics == null)
            {
                sysGraphics = Desktop.GetWFGraphics();
                sysGraphics.PageUnit = System.Drawing.GraphicsUnit.Pixel;
            }

            // The HandleRef holds the managed graphics so it is not collected while the native
            // handle is in use.
            return new HandleRef(sysGraphics, GetNativeGraphicsCore(sysGraphics));
        }

        internal static FieldInfo? NativeImageField
        {
            get
            {
                if (_nativeImageField != null)
                {
                    return _nativeImageField;
                }

                // Same three-name lookup as for the graphics field, here for System.Drawing.Image.
                _nativeImageField = typeof(GImage).GetField("nativeImage", BindingFlags.Instance | BindingFlags.NonPublic);
                if (_nativeImageField == null)
                {
                    _nativeImageField = typeof(GImage).GetField("NativeImage", BindingFlags.Instance | BindingFlags.NonPublic);
                }

                if (_nativeImageField == null)
                {
                    _nativeImageField = typeof(GImage).GetField("<NativeImage>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic);
                }

                return _nativeImageField;
            }
        }

        internal static IntPtr GetNativeImageCore(System.Drawing.Image? sysImage)
        {
            if (sysImage == null)
            {
                return IntPtr.Zero;
            }

            if (NativeImageField == null)
            {
                throw new InvalidOperationException("202102195: GetNativeImageField failed");
            }

            return (IntPtr)NativeImageField.GetValue(sysImage)!;
        }

        /// <summary>
        /// Ruft die aktuelle Höhe des angegebenen Schriftarts (in Bildpunkten) ab.
        /// </summary>
        /// <param name="f">Der Schriftart, dessen Höhe ermittelt werden soll.</param>
        /// <param name="gra">Der Bildschirm für welchen die Coordinaten skalliert werden.</param>
        /// <param name="h">Die Höhe des Schriftart, in Bildpunkten.</param>
        /// <returns>bei Erfolg liefert die Funktion true, andernfalls false.</returns>
        /// <seealso href="https://docs.microsoft.com/en-us/windows/win32/api/gdiplusheaders/nf-gdiplusheaders-font-getheight"/>
        public bool GdipGetFontHeight(Font f, IGraphics gra, out float h)
        {
            HandleRef fontHandle = GetNativeFont(f);
            HandleRef gdiHandle = GetNativeGraphics(gra);
            // GDI+ returns a status code; 0 means Ok, and only in that case is h meaningful.
            int err = GdiPlus.GdipGetFontHeight(fontHandle, gdiHandle, out h);
            return err == 0;
        }

        /// <summary>
        /// Berechnet die Höhe des Font in Pixels. Die Breite ist hierbei von belang.
        /// </summary>
        /// <param name="f">Einzustellender Font.</param>
        /// <param name="dpi">Auflösung.</param>
        /// <param name="h">Höhe in Pixeln.</param>
        /// <returns><code>true</code>: Funktion war erfolgreich.</returns>
        public bool GdipGetFontHeightGivenDPI(Font f, float dpi, out float h)
        {
            HandleRef fontHandle = GetNativeFont(f);
            // The height is computed for the given dpi and no device is involved. Success again
            // means status 0.
            int err = GdiPlus.GdipGetFontHeightGivenDPI(fontHandle, dpi, out h);
            return err == 0;
        }

        /// <summary>
        /// Ruft die Em-Höhe in Designeinheiten für die angegebene Schriftartfamilie und den angegebenen Schriftschnitt ab.
        /// </summary>
        /// <param name="family">Schriftartfamilie.</param>
        /// <param name="style">Schriftschnitt.</param>
        /// <returns>Em-Höhe.</returns>
        /// <seealso href="https://docs.microsoft.com/en-us/dotnet/api/system.drawing.fontfamily.getemheight"/>
        public int GdipGetEmHeight(FontFamily family, FontStyle style)
        {
            var fam = family.ToGDI();
            return fam.GetEmHeight((System.Drawing.FontStyle)style);
        }

        /// <summary>
        /// Gibt den Abstand zwischen zwei aufeinanderfolgenden Zeilen von Text für den angegebenen FontStyle in
        /// Designeinheiten zurück.
        /// </summary>
        /// <param name="family">Family.</param>
        /// <param name="style">Schriftstil.</param>
        /// <returns>Wert.</returns>
        /// <seealso href="https://docs.microsoft.com/en-us/dotnet/api/system.drawing.fontfamily.getlinespacing"/>
        public int GdipGetLineSpacing(FontFamily family, FontStyle style)
        {
            var fam = family.ToGDI();
            return fam.GetLineSpacing((System.Drawing.FontStyle)style);
        }

        /// <summary>
        /// Gibt interne Font-Metriken zurück.
        /// </summary>
        /// <param name="f">Schriftart.</param>
        /// <returns>Font-Metriken.</returns>
        public IFontMetrics GetFontMetrics(Font f)
        {
            var ff = f.ToGDI(true);

            // This null check only helps if ToGDI(true) can return null. The check is done before
            // the metrics object is built.
            if (ff == null)
            {
                throw new ArgumentOutOfRangeException("Muss ein Gdi-Plus-Font sein.");
            }

            return new WFFontMetrics(ff);
        }

        /// <summary>
        /// Gibt ein Icon für eine bestimmte Datei wieder.
        /// </summary>
        /// <param name="filename">Name der Datei.</param>
        /// <param name="s">Größe des Icons.</param>
        /// <returns>Image.</returns>
        public IBitmap GetBitmapIconForFile(string filename, Size s)
        {
            var ico = GetIconForFile(filename);
            if (ico == null)
            {
                // Returns null when no icon is found for the file, even though the return type is
                // not marked nullable.
                return null;
            }

            var bmp = ico.ToBitmap();
            (ico as IDisposable)?.Dispose();

            // The icon bitmap is brought to the requested size s.
            return bmp.GetLargerIcon(s, this);
        }

        /// <summary>
        /// Gibt ein Icon für eine bestimmte Datei wieder.
        /// </summary>
        /// <param name="filename">Name der Datei.</param>
        /// <returns>Icon.</returns>
        public IIcon? GetIconForFile(string filename)
        {
            // Files ending in ".ico" (compared case-insensitively) are loaded as the icon itself.
            // Any failure here is swallowed, and the registry lookup below is tried instead.
            IIcon? result = null;

            try
            {
                var ext = Path.GetExtension(filename);
                if (string.Equals(ext, ".ico", StringComparison.InvariantCultureIgnoreCase))
                {
                    result = CreateIcon(filename);
                }
            }
            catch
            {
            }

            if (result == null)
            {
                string? clci = null;
                string? defIcon;
                try
                {
                    // The registry lookup follows two steps: the extension's default value gives a
                    // class name, and that class's DefaultIcon default value gives a path,
                    // optionally followed by ",index".
                    var key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(Path.GetExtension(filename));
                    using (key)
                    {
                        if (key != null)
                        {
                            var inf = key.GetValue("");
                            if (inf != null)
                            {
                                clci = inf.ToString();
                            }
                        }
                    }

                    // An extension with no registered class gives null.
                    if (string.IsNullOrEmpty(clci))
                    {
                        return null;
                    }

                    key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(clci + "\\DefaultIcon");
                    using (key)
                    {
                        if (key != null)
                        {
                            // This throws if DefaultIcon has no default value. The outer catch
                            // turns that into a null result.
                            defIcon = key.GetValue("").ToString();
                        }
                        else
                        {
                            defIcon = null;
                        }
                    }

                    if (string.IsNullOrEmpty(defIcon))
                    {
                        return null;
                    }

                    // "path" without an index loads the file as an icon. "path,index" extracts the
                    // icon at that index, and a non-numeric index throws and leads to null. Quotes
                    // around the path are trimmed.
                    var icader = defIcon!.Split(',');
                    if (icader.Length <= 1)
                    {
                        result = CreateIcon(icader[0].Trim('"'));
                    }
                    else
                    {
                        int id = int.Parse(icader[1]);
                        var hIcon = Shell32.ExtractIcon(IntPtr.Zero, icader[0].Trim('"'), id);
                        // ExtractIcon returns zero when the file holds no icon at that index, and
                        // result then stays null. The icon owns the extracted handle and frees it
                        // on dispose.
                        if (hIcon != IntPtr.Zero && hIcon != (IntPtr)1)
                        {
                            var extracted = WFIcon.FromHandle(hIcon);
                            extracted.AutodisposeHandle = true;
                            result = extracted;
                        }
                    }
                }
                catch
                {
                }
            }

            return result;
        }

        public FontManager GetFontManager()
        {
            return WFFontManager.Instance;
        }

        public PrivateFontCollection CreatePrivateFontCollection()
        {
            return new WFPrivateFontCollection();
        }

        /// <summary>
        /// GetSysColor returns 0x00BBGGRR. The red and blue bytes are swapped and alpha is forced
        /// to opaque. For example 0x00102030 becomes 0xFF302010.
        /// </summary>
        private static uint GetSysColor(GetSysColorIndex index)
        {
            uint r = User32.GetSysColor((int)index);
            // Since the high byte of r is zero, r >> 16 holds only the blue byte.
            return 0xFF000000u | ((r & 0xFF) << 16) | (r >> 0x10) | (r & 0xFF00);
        }

        /// <summary>
        /// Sets the values of FromKnownColor from the Windows System-Colors.
        /// </summary>
        public void RetrieveWindowsSystemColors()
        {
            // This overwrites the shared known-colour table, so every later lookup of these known
            // colours returns the current Windows values. Control and ButtonFace both read
            // Btnface, ControlLightLight and ButtonHighlight both read Btnhighlight, and
            // ControlDark and ButtonShadow both read Btnshadow.
            KnownColors.ArgbValues[(int)KnownColor.ActiveBorder] = GetSysColor(GetSysColorIndex.ActiveBorder);
            KnownColors.ArgbValues[(int)KnownColor.ActiveCaption] = GetSysColor(GetSysColorIndex.ActiveCaption);
            KnownColors.ArgbValues[(int)KnownColor.ActiveCaptionText] = GetSysColor(GetSysColorIndex.ActiveCaptionText);
            KnownColors.ArgbValues[(int)KnownColor.AppWorkspace] = GetSysColor(GetSysColorIndex.AppWorkspace);
            KnownColors.ArgbValues[(int)KnownColor.Control] = GetSysColor(GetSysColorIndex.Btnface);
            KnownColors.ArgbValues[(int)KnownColor.ControlDark] = GetSysColor(GetSysColorIndex.Btnshadow);
            KnownColors.ArgbValues[(int)KnownColor.ControlDarkDark] = GetSysColor(GetSysColorIndex.DkShadow3D);
            KnownColors.ArgbValues[(int)KnownColor.ControlLight] = GetSysColor(GetSysColorIndex.Light3D);
            KnownColors.ArgbValues[(int)KnownColor.ControlLightLight] = GetSysColor(GetSysColorIndex.Btnhighlight);
            KnownColors.ArgbValues[(int)KnownColor.ControlText] = GetSysColor(GetSysColorIndex.Btntext);
            KnownColors.ArgbValues[(int)KnownColor.Desktop] = GetSysColor(GetSysColorIndex.Desktop);
            KnownColors.ArgbValues[(int)KnownColor.GrayText] = GetSysColor(GetSysColorIndex.Graytext);
            KnownColors.ArgbValues[(int)KnownColor.Highlight] = GetSysColor(GetSysColorIndex.Highlight);
            KnownColors.ArgbValues[(int)KnownColor.HighlightText] = GetSysColor(GetSysColorIndex.HighlightText);
            KnownColors.ArgbValues[(int)KnownColor.HotTrack] = GetSysColor(GetSysColorIndex.HotLight);
            KnownColors.ArgbValues[(int)KnownColor.InactiveBorder] = GetSysColor(GetSysColorIndex.InactiveBorder);
            KnownColors.ArgbValues[(int)KnownColor.InactiveCaption] = GetSysColor(GetSysColorIndex.InactiveCaption);
            KnownColors.ArgbValues[(int)KnownColor.InactiveCaptionText] = GetSysColor(GetSysColorIndex.InactiveCaptionText);
            KnownColors.ArgbValues[(int)KnownColor.Info] = GetSysColor(GetSysColorIndex.Infobk);
            KnownColors.ArgbValues[(int)KnownColor.InfoText] = GetSysColor(GetSysColorIndex.Infotext);
            KnownColors.ArgbValues[(int)KnownColor.Menu] = GetSysColor(GetSysColorIndex.Menu);
            KnownColors.ArgbValues[(int)KnownColor.MenuText] = GetSysColor(GetSysColorIndex.Menutext);
            KnownColors.ArgbValues[(int)KnownColor.ScrollBar] = GetSysColor(GetSysColorIndex.Scrollbar);
            KnownColors.ArgbValues[(int)KnownColor.Window] = GetSysColor(GetSysColorIndex.Window);
            KnownColors.ArgbValues[(int)KnownColor.WindowFrame] = GetSysColor(GetSysColorIndex.Windowframe);
            KnownColors.ArgbValues[(int)KnownColor.WindowText] = GetSysColor(GetSysColorIndex.WindowText);
            KnownColors.ArgbValues[(int)KnownColor.GradientActiveCaption] = GetSysColor(GetSysColorIndex.GradientActiveCaption);
            KnownColors.ArgbValues[(int)KnownColor.GradientInactiveCaption] = GetSysColor(GetSysColorIndex.GradientInactiveCaption);
            KnownColors.ArgbValues[(int)KnownColor.MenuBar] = GetSysColor(GetSysColorIndex.Menubar);
            KnownColors.ArgbValues[(int)KnownColor.MenuHighlight] = GetSysColor(GetSysColorIndex.Menuhilight);
            KnownColors.ArgbValues[(int)KnownColor.ButtonFace] = GetSysColor(GetSysColorIndex.Btnface);
            KnownColors.ArgbValues[(int)KnownColor.ButtonHighlight] = GetSysColor(GetSysColorIndex.Btnhighlight);
            KnownColors.ArgbValues[(int)KnownColor.ButtonShadow] = GetSysColor(GetSysColorIndex.Btnshadow);
        }

        /// <summary>
        /// Gibt die OriginalFontName eines Font als string.
        /// </summary>
        /// <param name="f">Der Font.</param>
        /// <param name="OriginalFontName">Die Eigenschaft OriginalFontName.</param>
        /// <param name="Name">Die Eigenschaft Name.</param>
        public void GetFontReplacementNames(Font f, out string? OriginalFontName, out string? Name)
        {
            var ff = f.ToGDI(true);

            // Both names are read from the converted GDI+ font.
            OriginalFontName = ff.OriginalFontName;
            Name = ff.Name;
        }

        IGraphics IGdiplusHandleDrawingFactory.CreateFromGdiPlusHandle(HandleRef handle)
        {
            return new _WfGraphicsOnGdiplusHandle(handle);
        }

        IGraphics IHDCDrawingFactory.CreateGraphicsFromHdc(IntPtr hdc, bool transferSettings)
        {
            // Without transferSettings the graphics wraps the HDC directly. With it, the HDC goes
            // through DC2Graphics.
            if (!transferSettings)
            {
                return WFGraphics.FromHdc(hdc);
            }
            else
            {
                return _WfGraphicsOnHdcHandle.Create(hdc);
            }
        }

        IOutputCorrection IOutputCorrectionProvider.GetOutputCorrection()
        {
            return OutputCorrection.WFOutputCorrection.Instance;
        }


        /// <summary>
        /// This wraps an external GDI+ graphics handle. A Graphics on a null window is created and
        /// its native pointer is swapped for the given handle.
        /// </summary>
        private class _WfGraphicsOnGdiplusHandle : WFGraphics
        {
            private HandleRef _handleReplacedNativeGraphics;

            public _WfGraphicsOnGdiplusHandle(HandleRef handle) : base(GGraphics.FromHwnd(IntPtr.Zero))
            {
                // The native pointer of the placeholder graphics is saved before the swap. Dispose
                // puts it back, so base disposal frees only that placeholder and never the
                // external handle.
                this._handleReplacedNativeGraphics = new HandleRef(this.GdiplusGraphics, GetNativeGraphicsCore(this.GdiplusGraphics));
                WinformsFactory.SetNativeGraphicsCore(this.GdiplusGraphics, handle.Handle);
            }

            protected override void Dispose(bool disposing)
            {
                // The original pointer must be restored before base.Dispose; otherwise disposal
                // would delete the caller's native graphics.
                WinformsFactory.SetNativeGraphicsCore(this.GdiplusGraphics, this._handleReplacedNativeGraphics.Handle);
                base.Dispose(disposing);
            }
        }

        private class _WfGraphicsOnHdcHandle : WFGraphics
        {
            private BriveVik.GDI.Interop.DC2Graphics? Dc2Graphics { get; set; }

            private IntPtr HDC { get; set; }

            private _WfGraphicsOnHdcHandle(GGraphics g) : base(g)
            {
            }

            public static _WfGraphicsOnHdcHandle Create(IntPtr hdc)
            {
                // The DC2Graphics instance owns the graphics built on the HDC and is kept for
                // Dispose.
                var baseHandle = new BriveVik.GDI.Interop.DC2Graphics();
                var g = baseHandle.GetGraphicsHDC(hdc);

                var rslt = new _WfGraphicsOnHdcHandle(g);
                rslt.Dc2Graphics = baseHandle;
                rslt.HDC = hdc;
                return rslt;
            }

            protected override void Dispose(bool disposing)
            {
                // The graphics is detached from the HDC before DC2Graphics is disposed, in that
                // order.
                if (this.Dc2Graphics != null)
                {
                    this.Dc2Graphics.Detach();
                }

                if (this.Dc2Graphics != null)
                {
                    this.Dc2Graphics.Dispose();
                }

                this.Dc2Graphics = null;

                base.Dispose(disposing);
            }
        }
    }
}
