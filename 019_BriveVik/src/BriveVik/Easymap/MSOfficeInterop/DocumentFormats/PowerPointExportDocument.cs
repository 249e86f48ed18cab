/*
 * Exports drawing pages to a PowerPoint presentation through COM automation. The export framework
 * calls StartPage for each page. On first use StartPage starts PowerPoint and creates an invisible
 * presentation, applying an optional template; on every call it appends a slide and computes a
 * matrix from page centimetres to slide coordinates. AddImage and AddBackgroundImage then place
 * picture files on that slide through this matrix, and EndPage releases the slide, so these calls
 * must come between StartPage and EndPage. The application, presentation and slide-collection
 * objects last until Save has written the file and Dispose closes and releases them. Export
 * settings appear in the property grid and are stored as XML attributes.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml;
using System.ComponentModel;
using System.IO;

using Microsoft.Office.Interop.PowerPoint;

using Application = Microsoft.Office.Interop.PowerPoint.Application;
using MsoTriState = Microsoft.Office.Core.MsoTriState;
using MsoGradientStyle = Microsoft.Office.Core.MsoGradientStyle;
using MsoScaleFrom = Microsoft.Office.Core.MsoScaleFrom;
using MsoOrientation = Microsoft.Office.Core.MsoOrientation;

using BriveVik.Common;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;

using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Text;
using BriveVik.Drawing.Drawing2D;

using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

using BriveVik.Easymap.App;
using BriveVik.Easymap.MSOfficeInterop;

using ImportExportExport = BriveVik.ImportExport.Export;
using ImportExportExportDocumentFormat = BriveVik.ImportExport.Export.DocumentFormat;
using ExportImageFormats = BriveVik.Export.ImageFormats;
using EmPluginAppExport = BriveVik.Easymap.App.Export;
using EmPluginAppExportDocumentExport = BriveVik.Easymap.App.Export.DocumentExport;

namespace BriveVik.Easymap.MSOfficeInterop.DocumentFormats
{
    /// <summary>
    /// PowerPoint-Präsentation
    /// </summary>
    [DefaultResourceClass(typeof(Resources))]
    public class PowerPointExportDocument : MSOfficeExportDocument, IXmlSerializable,
        IDisposable, IEMPluginState
    {
        #region für Befehlszeilenaufrufe aus dem PluginManager

        /// <summary>
        /// Adds this type to the list of document exports only when the installed PowerPoint
        /// version is at least Office XP.
        /// </summary>
        public static void RegisterFormat()
        {
            Trace.TraceInformation(string.Format("PowerPointExportDocument.RegisterFormat aufgerufen; _Available={0}; InstalledVersion={1}",
                _Available, InstalledVersion));

            if (_Available)
                ImportExportExportDocumentFormat.BasePaperBasedDocumentFormat
                    .RegisteredDocumentExport.Add(typeof(PowerPointExportDocument));
            else
            {
                // A version of 0 means no installation was found, so a trace is written only when
                // PowerPoint exists but is too old.
                if (InstalledVersion > 0)
                    Trace.TraceInformation(string.Format("PowerPoint-Export nicht verfügbar, da Office-Version {0} < 10",
                        InstalledVersion));
            }
        }

        #endregion

        /// <summary>
        /// Auto makes DoPageSetup size the slide to the exported page, KeepDefault leaves the page
        /// setup alone, and Horizontal or Vertical only set the slide orientation.
        /// </summary>
        public enum SlideOrientationModes
        {
            KeepDefault,
            Auto,
            Horizontal,
            Vertical
        };

        #region TypeConverter

        /// <summary>
        /// Maps three of the orientation values to localized display texts for the property grid;
        /// Auto has no entry here.
        /// </summary>
        public class SlideOrientationTypeConverter : KlartextTypeConverter
        {
            public SlideOrientationTypeConverter()
                : base(new object[]
                    {
                        SlideOrientationModes.KeepDefault,
                        SlideOrientationModes.Horizontal,
                        SlideOrientationModes.Vertical,
                    },
                    new string[]
                    {
                        Resources.PowerPointVoreinstellung,
                        Resources.Querformat,
                        Resources.Hochformat,
                    }
                    ) { }
        }

        /// <summary>
        /// Offers the blank layout and the text layout, whose body placeholder
        /// GetContentPlaceholder uses as the content area.
        /// </summary>
        public class PageLayoutModesTypeConverter : KlartextTypeConverter
        {
            public PageLayoutModesTypeConverter()
                : base(new object[]
                    {
                        PpSlideLayout.ppLayoutBlank,
                        PpSlideLayout.ppLayoutText,
                    },
                    new string[]
                    {
                        Resources.LeereFolie,
                        Resources.ObjekteInTextblockPositionieren,
                    }
                    ) { }
        }

        #endregion

        #region VorlageEditor

        /// <summary>
        /// File dialog editor for the template path, filtering .pot and .potx files and passing the
        /// PowerPoint installation path found through the ProgID.
        /// </summary>
        private class VorlageFileEditor : FileEditor
        {
            public VorlageFileEditor()
                : base(string.Format("{0} (*.pot,*.potx)|*.pot;*.potx", Resources.PowerPointVorlagen), ".pot",
                MSOfficeInstallation.GetInstallationPath(PowerPointExportDocument.ProgID))
            {
            }
        }

        #endregion

        #region private members

        /// <summary>
        /// Created by InitExport, kept for the whole export and released in reverse order by Close.
        /// </summary>
        private Application objApp = null;
        private Presentations objPresSet = null;
        private _Presentation objPres = null;
        private Slides objSlides = null;
        /// <summary>
        /// The current slide and its shapes are valid only between StartPage and EndPage;
        /// AddImageInternal and AddBackgroundImage throw when they are null.
        /// </summary>
        private _Slide objSlide = null;
        private Shapes objShapes = null;

        /// <summary>
        /// Makes DoPageSetup change the slide size or orientation for the first page only, because
        /// every slide shares the presentation's page setup.
        /// </summary>
        private bool bPageSetupDone = false;

        /// <summary>
        /// Used for the registry lookups of version and installation path and for the CLSID shown
        /// in AddImage error messages.
        /// </summary>
        private const string ProgID = "PowerPoint.Application";

        #endregion

        #region constructors

        /// <summary>
        /// Picks extension, description and dialog filter from the installed version: with Office
        /// 2007 or later the default becomes .pptx and the filter has two entries, .ppt and .pptx;
        /// otherwise only .ppt is offered.
        /// </summary>
        public PowerPointExportDocument()
        {
            m_defaultExtension = ".ppt";
            if (InstalledVersion >= MSOfficeExportDocument.OfficeVersions.Office2007)
            {
                m_defaultExtension = ".pptx";
                m_formatDescription = string.Format("{0} (*.ppt;*.pptx)", Resources.PowerPointPraesentation);
                m_filter = string.Format("{0} (*{1})|*{2}|{3} (*{4})|*{5}",
                    Resources.PowerPointPraesentationen, ".ppt", ".ppt",
                    Resources.PowerPoint2007Praesentationen, ".pptx", ".pptx");
            }
            else
            {
                m_formatDescription = string.Format("{0} (*.ppt)", Resources.PowerPointPraesentation);
                // DefaultExtension already returns ".ppt" at this point, because the field was set
                // at the start of the constructor.
                m_filter = string.Format("{0} (*{1})|*{2}",
                    Resources.PowerPointPraesentationen, this.DefaultExtension, this.DefaultExtension);
            }
        }

        #endregion

        #region fields

        private bool m_bExportBackground = true;
        private string m_filter;
        private string m_defaultExtension;
        private string m_formatDescription;

        private SlideOrientationModes m_slideOrientation = SlideOrientationModes.KeepDefault;

        private string m_vorlage;
        private PpSlideLayout m_pageLayoutMode = PpSlideLayout.ppLayoutBlank;

        private const float fDpiPresentation = 72f;
        /// <summary>
        /// Set by DoPageSetup for each page; null until the first StartPage, and used to map
        /// centimetre rectangles onto the slide.
        /// </summary>
        private Matrix CurrentCmToPixelMatrix = null;

        #endregion

        #region properties

        /// <summary>
        /// Gibt an, ob der Export nach PowerPoint zum gegebenen Zeitpunkt möglich ist
        /// </summary>
        public override bool Available
        {
            get { return _Available; }
        }

        /// <summary>
        /// Office 2007 or later gets EMF+ content unless ungrouped export is requested; older
        /// versions and ungrouped export get a plain metafile.
        /// </summary>
        protected override ExportImageFormats.BaseImageFormat CreateContentImageFormat(IDrawingFactory fact)
        {
            ExportImageFormats.MetafileImageFormat imgFmt = null;
            if (InstalledVersion >= MSOfficeExportDocument.OfficeVersions.Office2007 && !this.ExportUngrouped)
            {
                imgFmt = new ExportImageFormats.EMFPlusImageFormat(fact);
            }
            else
            {
                imgFmt = new ExportImageFormats.MetafileImageFormat(fact);
            }
            // The same text rendering hint is used for both metafile kinds.
            imgFmt.TextRenderingHint = TextRenderingHint.SystemDefault;
            return imgFmt;
        }

        [CategoryRes("Inhalt"),
        LTPropertyRes("BlatthintergrundExportieren", ""),
        TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool DoExportBackground
        {
            get { return m_bExportBackground; }
            set
            {
                m_bExportBackground = value;
            }
        }

        /// <summary>
        /// Referenced by the Condition of the SlideOrientation property, so that option is shown
        /// only for the blank layout.
        /// </summary>
        public bool ShowSlideOrientation
        {
            get { return PageLayoutMode == PpSlideLayout.ppLayoutBlank; }
        }

        [CategoryRes("Inhalt"),
        LTPropertyRes("Folienformat", Condition="ShowSlideOrientation"),
        TypeConverter(typeof(SlideOrientationTypeConverter)),
        RefreshProperties(RefreshProperties.All)]
        public SlideOrientationModes SlideOrientation
        {
            get { return m_slideOrientation; }
            set
            {
                // The setters of SlideOrientation and PageLayoutMode call each other, but the
                // chain ends: forcing the blank layout never resets the orientation, and resetting
                // to KeepDefault never touches the layout.
                m_slideOrientation = value;
                if (m_slideOrientation != SlideOrientationModes.KeepDefault)
                {
                    //ppLayoutBlank für automatisches Hoch-/Querformat setzen, damit die Titel-Folie
                    //abhängig von der Seitenorientierung platziert wird.
                    this.PageLayoutMode = PpSlideLayout.ppLayoutBlank;
                }
            }
        }

        [CategoryRes("Erweitert"),
        LTPropertyRes("VorlageVerwenden"),
        Editor(typeof(VorlageFileEditor), typeof(LTTypeEditor))]
        public string VorlageFilename
        {
            get { return m_vorlage; }
            set { m_vorlage = value; }
        }

        [CategoryRes("Inhalt"),
        LTPropertyRes("Folientyp"),
        TypeConverter(typeof(PageLayoutModesTypeConverter)),
        RefreshProperties(RefreshProperties.All)]
        public PpSlideLayout PageLayoutMode
        {
            get { return m_pageLayoutMode; }
            set 
            { 
                // Any layout other than blank resets the orientation; SlideOrientation then sees
                // KeepDefault and does not change the layout back.
                m_pageLayoutMode = value;
                if (m_pageLayoutMode != PpSlideLayout.ppLayoutBlank)
                {
                    //Optionen für Hoch-/Querformat können nicht in Vorlage geändert werden
                    this.SlideOrientation = SlideOrientationModes.KeepDefault;
                }
            }
        }

        /// <summary>
        /// Lets the base class decide background export from the user setting shown in the property
        /// grid.
        /// </summary>
        protected override bool ExportBackground
        {
            get
            {
                return this.DoExportBackground;
            }
        }

        /// <summary>
        /// Tells the base class to export the background ungrouped in every case.
        /// </summary>
        protected override bool AlwaysExportBackgroundUngrouped
        {
            get
            {
                return true;
            }
        }
        #endregion


        #region Private Functions

        /// <summary>
        /// Copies slide height, width, slide orientation and notes orientation from the template
        /// file into the new presentation. The template is opened read-only and without a window,
        /// and it is closed again in the finally block.
        /// </summary>
        private void UseSlideMasterSizeAsPageSetup()
        {
            PageSetup psClipboard = null;
            _Presentation presOpenFile = null;
            PageSetup psOpenFile = null;

            try
            {
                presOpenFile = objPresSet.Open(this.VorlageFilename, MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                psOpenFile = presOpenFile.PageSetup;

                psClipboard = objPres.PageSetup;
                psClipboard.SlideHeight = psOpenFile.SlideHeight;
                psClipboard.SlideWidth = psOpenFile.SlideWidth;
                psClipboard.SlideOrientation = psOpenFile.SlideOrientation;
                psClipboard.NotesOrientation = psOpenFile.NotesOrientation;
            }
            catch (Exception)
            {
                // A failure only shows a message box; the export goes on with the page setup the
                // presentation already has.
                MessageBox.Show(Resources.ErrUseSlideMasterSizeAsPageSetup);
            }
            finally
            {
                if (psOpenFile != null)
                    Marshal.ReleaseComObject(psOpenFile);
                if (presOpenFile != null)
                {
                    presOpenFile.Close();
                    Marshal.ReleaseComObject(presOpenFile);
                }
                if (psClipboard != null)
                    Marshal.ReleaseComObject(psClipboard);
            }
        }

        /// <summary>
        /// Zu verwendende PowerPoint-Vorlage setzen, falls Vorlagen-Name angegeben und Datei gefunden
        /// </summary>
        private void TryApplyTemplate()
        {
            // Without a template name nothing happens and PowerPoint's default design and slide
            // size stay in place.
            if (string.IsNullOrEmpty(this.VorlageFilename))
                return;

            try
            {
                this.objPres.ApplyTemplate(this.VorlageFilename);
                // The slide size is copied from the template file in a separate step after its
                // design is applied.
                this.UseSlideMasterSizeAsPageSetup();
            }
            catch (Exception ex)
            {
                //Vorlage ist nicht gefunden oder fehlerhaft
                this.AddExceptionEntry(BriveVik.Easymap.MSOfficeInterop.Resources.AktionVorlageVerwenden, ex);
            }
        }

        /// <summary>
        /// Runs on every StartPage but does its work only while objApp is null. Failure to create
        /// the application or the presentation becomes an OfficeNotInstalledException; a template
        /// failure is only recorded.
        /// </summary>
        private void InitExport()
        {
            if (objApp != null)
                return;

            try
            {
                //Versuchen, PowerPoint-Instanz zu erzeugen
                Application tmpApp = (Application)Activator.CreateInstance(
                    Marshal.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));
                Trace.TraceInformation(string.Format("PowerPoint-Export: Verwendete Version ist {0}", tmpApp.Version));

                // Assigned only after the Version property could be read, so a failed start leaves
                // objApp null and the next call tries again.
                objApp = tmpApp;
            }
            catch (Exception e)
            {
                throw new EmPluginAppExportDocumentExport.OfficeNotInstalledException(
                    "Microsoft PowerPoint", e);
            }


            try
            {
                // If this block fails after objApp was set, later calls return early with
                // objSlides still null, and StartPage's null check then throws.
                objPresSet = objApp.Presentations;

                //Versuchen, eine neue Präsentation anzulegen
                objPres = objPresSet.Add(MsoTriState.msoFalse);
            }
            catch (COMException e)
            {
                // The message includes the COM error code and text so the cause of the failed
                // presentation creation can be seen.
                string errMessage = string.Format(Resources.Err_PPExport_VBANichtInstalliert_Fmt,
                    e.ErrorCode, e.Message);
                throw new EmPluginAppExportDocumentExport.OfficeNotInstalledException(
                    "Microsoft PowerPoint", errMessage, e);
            }

            this.TryApplyTemplate();

            // Fetched last; StartPage depends on it to add slides.
            objSlides = objPres.Slides;
        }

        /// <summary>
        /// Sets the colour and releases the ColorFormat at once, so callers pass a freshly fetched
        /// ColorFormat and must not use it afterwards; a null format is ignored.
        /// </summary>
        private void SetClrAndRelease(ColorFormat cf, BriveVik.Drawing.Color c)
        {
            if (cf == null)
                return;
            cf.RGB = ColorTranslator.ToOle(c);
            Marshal.ReleaseComObject(cf);
        }

        /// <summary>
        /// Maps a gradient angle to one of four PowerPoint gradient styles. Angles in (90, 270]
        /// swap the two colours and are handled by a second pass 180 degrees lower. Example: 200
        /// gives swap true, fails the first pass, becomes 20 and returns vertical with swapped
        /// colours; 300 gives no swap, becomes 120 and returns diagonal down; 45 returns diagonal
        /// up directly.
        /// </summary>
        private MsoGradientStyle AngleToGradientStyle(float fAngle, ref bool bSwitchFromTo)
        {
            //From-To - Grundfarben im sichtbaren Bereich bei 90Grad: bei 180-270Gr. werden die Farben gedreht
            //Anstieg <  22,5 Grad             -> 90Gr. anzeigen  : von oben nach unten
            //Anstieg >=22,5 Grad und < 67,5   -> 45Gr. anzeigen  : von links unten nach rechts oben
            //Anstieg >=67,5 Grad und <112,5   -> 0Gr. anzeigen   : von links nach rechts
            //Anstieg >=112,5 Grad und <157,5  -> 315Gr. anzeigen : von links oben nach rechts unten

            //Auf Bereich 0-360 einschränken
            for (; fAngle > 360; fAngle -= 360) ;

            // The swap flag is decided on the reduced angle before the loop changes it.
            bSwitchFromTo = (fAngle > 90 && fAngle <= 270);

            //Immer 2mal ausführen, da ggf. bSwitchFromTo=true, wodurch sich die Winkel ändern könnten
            for (int n = 0; n < 2; n++)
            {
                if (fAngle < 22.5f)
                    return MsoGradientStyle.msoGradientVertical;
                if (fAngle < 67.5f)
                    return MsoGradientStyle.msoGradientDiagonalUp;
                if (fAngle < 112.5f)
                    return MsoGradientStyle.msoGradientHorizontal;
                if (fAngle < 157.5f)
                    return MsoGradientStyle.msoGradientDiagonalDown;

                // Turns the angle into its opposite direction for the second pass, since
                // PowerPoint's styles cover only half a turn.
                fAngle -= 180;
            }

            // Reached only when neither pass matched; an assertion is raised and diagonal down is
            // returned.
            BriveVik.Common.Logging.TraceHelper.Assert(false, false);
            return MsoGradientStyle.msoGradientDiagonalDown;
        }

        /// <summary>
        /// Returns true when the fill is set or there is nothing to set (no component or no fill),
        /// and false for brush types it cannot express, which AddBackgroundImage then exports as a
        /// picture.
        /// </summary>
        private bool DefineFill(FillFormat fillFmt)
        {
            if (this.CurrentComponent == null || this.CurrentComponent.Fill == null)
                return true;

            if (this.CurrentComponent.Fill is SolidBrush)
            {
                this.SetClrAndRelease(
                    fillFmt.ForeColor,
                    BriveVik.Common.Graphics.CommonBrush.GetRepresentativeColor(this.CurrentComponent.Fill));
                return true;
            }
            else if (this.CurrentComponent.Fill is LinearGradientBrush)
            {
                LinearGradientBrush lgb = (LinearGradientBrush)this.CurrentComponent.Fill;
                bool bSwitchFromTo = false;
                // The brush angle decides both the PowerPoint gradient style and whether the two
                // colours are swapped.
                float angle = BriveVik.Common.Graphics.CommonBrush.GetLinearGradientBrushAngle(lgb);
                MsoGradientStyle gs = this.AngleToGradientStyle(angle, ref bSwitchFromTo);

                // Variant 1 of the chosen style is used; both colours are then written in the
                // order chosen by AngleToGradientStyle.
                fillFmt.TwoColorGradient(gs, 1);
                if (!bSwitchFromTo)
                {
                    this.SetClrAndRelease(fillFmt.ForeColor, lgb.LinearColors[0]);
                    this.SetClrAndRelease(fillFmt.BackColor, lgb.LinearColors[1]);
                }
                else
                {
                    this.SetClrAndRelease(fillFmt.ForeColor, lgb.LinearColors[1]);
                    this.SetClrAndRelease(fillFmt.BackColor, lgb.LinearColors[0]);
                }
                return true;
            }
            return false;
        }

        #endregion

        #region AddBackgroundImage

        /// <summary>
        /// Needs an open slide. The slide first gets its own background and is filled from the
        /// component's brush; if DefineFill cannot express the brush, the slide goes back to the
        /// master background and the image file is placed over the whole slide instead.
        /// </summary>
        public override void AddBackgroundImage(string filename)
        {
            if (this.objSlide == null)
                throw new InvalidOperationException("BeginPage wurde zuvor nicht aufgerufen.");

            // The slide's own background fill can only be changed once it no longer follows the
            // master.
            this.objSlide.FollowMasterBackground = MsoTriState.msoFalse;

            ShapeRange rgBackShp = this.objSlide.Background;
            FillFormat fillFmt = rgBackShp.Fill;

            if (!this.DefineFill(fillFmt))
            {
                //Hintergrund als Bild über die gesamte Folie einfügen
                this.objSlide.FollowMasterBackground = MsoTriState.msoTrue;
                PageSetup psSlide = this.objPres.PageSetup;
                RectangleF frtSlide = new RectangleF(0f, 0f, psSlide.SlideWidth, psSlide.SlideHeight);
                // The slide rectangle is mapped back to centimetres because AddImage expects
                // centimetres and applies CurrentCmToPixelMatrix again.
                Matrix pixToCmMatrix = this.CurrentCmToPixelMatrix.Inverted();
                frtSlide = frtSlide.TransformRect(pixToCmMatrix);
                Marshal.ReleaseComObject(psSlide);
                this.AddImage(filename, frtSlide);
            }
            // The fill and background range are released in the reverse order they were fetched.
            if (fillFmt != null)
                Marshal.ReleaseComObject(fillFmt);
            fillFmt = null;
            if (rgBackShp != null)
                Marshal.ReleaseComObject(rgBackShp);
            rgBackShp = null;
        }

        #endregion

        /// <summary>
        /// Rahmen um Komponente definieren (falls vorhanden)
        /// </summary>
        /// <param name="newShape">
        /// Pointer auf das neue Shape-Objekt, für das der Rahmen definiert werden soll
        /// </param>
        private void DefineBorder(Shape newShape)
        {
            // Leaves the shape without a line when there is no component, no border, or a fully
            // transparent border colour.
            if (newShape == null)
                throw new ArgumentNullException("newShape");

            //If no CurrentComponent or border or border is invisible 
            if (this.CurrentComponent == null
                || this.CurrentComponent.Border == null
                || this.CurrentComponent.Border.Color.A == 0)
                return;

            // When DrawComponentBorder returns true, no PowerPoint line is set on the shape.
            if (this.DrawComponentBorder(this.CurrentComponent))
                return;

            LineFormat lineFmt = newShape.Line;
            float weight = 1;

            // Weight stays 1 unless the border is visible; then the border width is passed through
            // the component's outer composite transform.
            if (this.CurrentComponent.IsBorderVisible)
                weight = this.CurrentComponent.OuterCompositeTransform.TransformSize(this.CurrentComponent.Border.Width);

            lineFmt.Weight = weight;

            ColorFormat clrBorder = lineFmt.ForeColor;
            // The ColorFormat and LineFormat are released right after use, innermost first.
            clrBorder.RGB = ColorTranslator.ToOle(this.CurrentComponent.Border.Color);

            Marshal.ReleaseComObject(clrBorder);
            clrBorder = null;
            Marshal.ReleaseComObject(lineFmt);
            lineFmt = null;
        }

        /// <summary>
        /// Derzeitigen Umrechnungsfaktor für cm->pix zurückgeben
        /// </summary>
        private float CmToPixFactor
        {
            // Constant divisor used by ScaleAndCropImage to turn the matrix entries into scale
            // factors.
            get
            {
                return 28.34645669291338585f;
            }
        }

        /// <summary>
        /// Die pix-Dimensionen eines neuen Shape-Objektes skalieren und die Bilddimensionen so ändern, dass
        /// kein Text ausgeschnitten wird
        /// </summary>
        /// <param name="newShape"></param>
        private void ScaleAndCropImage(Shape newShape)
        {
            // Scales the inserted picture relative to its original size, from its middle, by
            // Elements[0] and Elements[3] of CurrentCmToPixelMatrix divided by CmToPixFactor.
            // Example: an Elements[0] of twice CmToPixFactor doubles the width. scalingFaktor
            // stays 1 and so changes nothing.
            float scalingFaktor = 1f;

            try
            {
                newShape.ScaleWidth(
                    this.CurrentCmToPixelMatrix.Elements[0] / this.CmToPixFactor * scalingFaktor,
                    MsoTriState.msoCTrue, MsoScaleFrom.msoScaleFromMiddle);

                newShape.ScaleHeight(
                    this.CurrentCmToPixelMatrix.Elements[3] / this.CmToPixFactor * scalingFaktor,
                    MsoTriState.msoCTrue, MsoScaleFrom.msoScaleFromMiddle);
            }
            catch (Exception e)
            {
                // Each block is caught on its own, so a failed scale still lets the crop reset run
                // and neither stops the export.
                BriveVik.Common.Logging.TraceHelper.TraceError(e, true);
            }

            try
            {
                // Zero crop on every side keeps the whole picture visible.
                newShape.PictureFormat.CropTop = 0f;
                newShape.PictureFormat.CropBottom = 0f;
                newShape.PictureFormat.CropLeft = 0f;
                newShape.PictureFormat.CropRight = 0f;
            }
            catch (Exception e)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(e, true);
            }
        }

        /// <summary>
        /// Bild einfügen
        /// </summary>
        /// <param name="filename">Dateipfad des Bildes</param>
        /// <param name="cmLocation">Position und -Ausdehnung des Bildes</param>
        public override void AddImage(string filename, RectangleF cmLocation)
        {
            // Any failure is rethrown wrapped in an exception whose message adds the installed
            // version and the CLSID registered for the ProgID.
            try
            {
                AddImageInternal(filename, cmLocation);
            }
            catch (Exception e)
            {
                string msg = string.Format(
                    "Fehler beim Export nach PowerPoint:\n{0}\n" +
                    "PowerPoint-Version:{1}\n" +
                    "CLSID:{2}",
                    e.Message,
                    InstalledVersion,
                    MSOfficeInstallation.GetActualCLSID(ProgID)
                    );
                Exception ex = new Exception(msg, e);
                throw ex;
            }
        }

        /// <summary>
        /// Maps the centimetre rectangle onto the slide, inserts the picture, scales it and resets
        /// its crop, locks the aspect ratio, adds the border and alternative text, optionally
        /// ungroups it, and finally releases the shape.
        /// </summary>
        private void AddImageInternal(string filename, RectangleF cmLocation)
        {
            if (this.objShapes == null)
                throw new InvalidOperationException("BeginPage wurde zuvor nicht aufgerufen.");

            //Umwandlung cm -> pix 
            cmLocation = cmLocation.TransformRect(this.CurrentCmToPixelMatrix);

            Shape newShape = null;
            try
            {
                // The picture is embedded in the presentation (not linked, saved with the
                // document) at the mapped position and size.
                newShape = this.objShapes.AddPicture(filename, MsoTriState.msoFalse, MsoTriState.msoTrue,
                    cmLocation.Left, cmLocation.Top, cmLocation.Width, cmLocation.Height);
            }
            catch (ArgumentException e)
            {
                // An ArgumentException from AddPicture is reported as a file-not-found error for
                // this file name.
                Exception ex = new Exception(
                    string.Format("Datei {0} nicht gefunden", filename), e);
                throw ex;
            }

            this.ScaleAndCropImage(newShape);

            newShape.LockAspectRatio = MsoTriState.msoTrue;

            this.DefineBorder(newShape);

            try
            {
                // Any failure here, such as a component that is not an LTComponent, only leaves
                // the alternative text unset.
                newShape.AlternativeText = ((LTComponent)this.CurrentComponent).Caption;
            }
            catch
            { }

            // Ungrouping is tried only for text elements and only when UngroupTextElements is set;
            // failures are ignored.
            if (this.UngroupTextElements && this.CurrentComponent is TextElement)
            {
                try
                {
                    //Objekt in enthaltene Formen zerlegen
                    newShape.Ungroup();
                }
                catch (Exception)
                {
                    //Ungruppierung nicht durchgeführt, unkritisch, daher keine Fehlerabbruch.
                }
            }

            // Released here because the shape is not kept after it has been added.
            Marshal.ReleaseComObject(newShape);
            newShape = null;
        }

        /// <summary>
        /// Gibt den Inhalts-Platzhalter falls vorhanden zurück.
        /// </summary>
        /// <returns></returns>
        private Shape GetContentPlaceholder()
        {
            // The chart layout uses the chart placeholder and the text layout uses the body
            // placeholder; other layouts, including blank, have no content area and return null.
            if (this.PageLayoutMode == PpSlideLayout.ppLayoutChart)
            {
                return GetPlaceholder(PpPlaceholderType.ppPlaceholderChart);
            }
            else if (this.PageLayoutMode == PpSlideLayout.ppLayoutText)
            {
                return GetPlaceholder(PpPlaceholderType.ppPlaceholderBody);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the indexed frame relative to the ContentPlaceholder
        /// </summary>
        private RectangleF GetContentPlaceholderRect(RectangleF frtDefault)
        {
            // Returns the bounds of the content placeholder, or the given default when there is
            // none. The placeholder is deleted at once, so it must be called only once per slide,
            // as DoPageSetup does.
            RectangleF frtCpRect = frtDefault;

            Shape cpShape = this.GetContentPlaceholder();
            if (cpShape == null)
                return frtDefault;

            frtCpRect = new RectangleF(cpShape.Left, cpShape.Top, cpShape.Width, cpShape.Height);

            //Platzhalter löschen, darf nicht exportiert werden
            cpShape.Delete();
            ReleaseComObject(cpShape);

            return frtCpRect;
        }
        /// <summary>
        /// Searches the current slide's placeholders for the first one of the given type. The
        /// matching shape is returned unreleased, so the caller owns it; every non-matching shape
        /// and the collection itself are released here. Null means no match.
        /// </summary>
        private Shape GetPlaceholder(PpPlaceholderType pht)
        {
            Placeholders phsc = this.objShapes.Placeholders;
            Shape shp = null;
            PlaceholderFormat phf = null;

            try
            {
                // Needs objShapes, so StartPage must fetch the slide's shapes before DoPageSetup.
                for (int i = 0; i < phsc.Count; i++)
                {
                    //Achtung: COM-Sammlungsobjekte sind 1-basiert
                    shp = phsc[i + 1];
                    phf = shp.PlaceholderFormat;
                    try
                    {
                        if (shp.PlaceholderFormat.Type == pht)
                            return shp;
                    }
                    finally
                    {
                        ReleaseComObject(phf);
                    }
                    ReleaseComObject(shp); //sonst Exception: "Invalid enumerator access, current index points to a deleted item"
                }
            }
            finally
            {
                ReleaseComObject(phsc);
            }

            return null;
        }

        /// <summary>
        /// Writes the title into the slide's title placeholder; layouts without one, such as blank,
        /// are left unchanged.
        /// </summary>
        private void SetPageTitle(string title)
        {
            Shape shpTitle = this.GetPlaceholder(PpPlaceholderType.ppPlaceholderTitle);

            // The title shape returned by GetPlaceholder is released in finally.
            if (shpTitle == null)
                return;

            TextFrame txfObj = null;
            TextRange txrObj = null;

            try
            {
                txfObj = shpTitle.TextFrame;
                txrObj = txfObj.TextRange;
                txrObj.Text = title;
            }
            finally
            {
                ReleaseComObject(txrObj);
                ReleaseComObject(txfObj);
                ReleaseComObject(shpTitle);
            }
        }

        /// <summary>
        /// Sets up the slide and computes the page-to-slide mapping for the current page. It also
        /// sets e.OutputScale from the ratio between the slide size and the exported page area. The
        /// presentation must already exist.
        /// </summary>
        private void DoPageSetup(ImportExportExportDocumentFormat.BasePaperElementsDocumentFormat.StartPageArgs e)
        {
            if (this.objPres == null)
                throw new InvalidOperationException();

            PageSetup psClipboard = null;
            RectangleF frtCurrentComponentPageCm, frtSlideCm;

            //PowerPoint-Seite einrichten (nur einmal)
            if (!bPageSetupDone)
            {
                if (SlideOrientation == SlideOrientationModes.Auto)
                {
                    //Seitengröße wird von Komponente vorgegeben
                    SizeF sizPageCm = e.PageCmSize;
                    // Converts the page size to slide units by dividing each side by this factor
                    // before writing it to the page setup.
                    sizPageCm.Width /= 0.035277776f;
                    sizPageCm.Height /= 0.035277776f;
                    psClipboard = this.objPres.PageSetup;
                    psClipboard.SlideWidth = sizPageCm.Width;
                    psClipboard.SlideHeight = sizPageCm.Height;
                    Marshal.ReleaseComObject(psClipboard);
                }
                else if (SlideOrientation == SlideOrientationModes.KeepDefault)
                {
                    psClipboard = this.objPres.PageSetup;
                    Marshal.ReleaseComObject(psClipboard);
                }
                else
                {
                    psClipboard = this.objPres.PageSetup;
                    // Horizontal and Vertical only set the orientation; the slide size is left to
                    // PowerPoint.
                    psClipboard.SlideOrientation = (MsoOrientation)
                        ((this.SlideOrientation == SlideOrientationModes.Horizontal)
                            ? Microsoft.Office.Core.MsoOrientation.msoOrientationHorizontal
                            : Microsoft.Office.Core.MsoOrientation.msoOrientationVertical);
                    Marshal.ReleaseComObject(psClipboard);
                }
                bPageSetupDone = true;
            }

            // Defaults to the whole page; a Paper component narrows it to its usable area.
            frtCurrentComponentPageCm = new RectangleF(PointF.Empty, e.PageCmSize);

            //Force export of content only when CurrentComponent is a paper
            if (this.CurrentComponent is BriveVik.WindowlessComponents.Special.Predefined.Paper)
            {
                frtCurrentComponentPageCm = this.CurrentComponent.UsableArea.Bounds;
            }

            // Starts from the full slide size in the units PageSetup reports and narrows it to the
            // content placeholder if the layout has one.
            psClipboard = this.objPres.PageSetup;
            frtSlideCm = new RectangleF(0, 0, psClipboard.SlideWidth, psClipboard.SlideHeight);
            frtSlideCm = this.GetContentPlaceholderRect(frtSlideCm);
            System.Runtime.InteropServices.Marshal.ReleaseComObject(psClipboard);

            // IsotropicFitEnlarge adjusts the page rectangle against the slide rectangle before
            // the transformation between them is built.
            frtCurrentComponentPageCm = frtSlideCm.IsotropicFitEnlarge(frtCurrentComponentPageCm);

            //Transformation zwischen den Koord.-Sys. für Seiteninhalt
            CurrentCmToPixelMatrix = RectangleFExtensions.GetTransformation(frtCurrentComponentPageCm, frtSlideCm);

            // Slide width and height are converted with ChangeUnit from Centimeter to Percentage
            // before being compared with the page area.
            float outputCmWidth = 
                frtSlideCm.Width.ChangeUnit(BriveVik.Common.Graphics.Metric.MetricUnit.Centimeter,
                    BriveVik.Common.Graphics.Metric.MetricUnit.Percentage);
            float outputCmHeight =
                frtSlideCm.Height.ChangeUnit(BriveVik.Common.Graphics.Metric.MetricUnit.Centimeter,
                    BriveVik.Common.Graphics.Metric.MetricUnit.Percentage);

            // The output scale is the mean of the two axis ratios. Example: ratios 0.8 and 0.6
            // give 0.7.
            float scaleWidth = outputCmWidth / frtCurrentComponentPageCm.Width;
            float scaleHeight = outputCmHeight / frtCurrentComponentPageCm.Height;
            e.OutputScale = (scaleWidth + scaleHeight) / 2f;
        }

        #region Page Operations

        /// <summary>
        /// Zu exportieren Seite einrichten
        /// </summary>
        public override void StartPage(ImportExportExportDocumentFormat.BasePaperElementsDocumentFormat.StartPageArgs e)
        {
            // Lazy start: the first page creates PowerPoint and the presentation, later pages
            // reuse them.
            this.InitExport();

            if (this.objSlides == null)
                throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");

            //Neue Folie anlegen
            int numSlides = this.objSlides.Count + 1;
            // Index Count + 1 appends the slide, since COM collections are 1-based; the layout
            // comes from PageLayoutMode.
            this.objSlide = this.objSlides.Add(numSlides, this.PageLayoutMode);

            // Must be set before DoPageSetup, because the placeholder search there reads
            // objShapes.
            this.objShapes = this.objSlide.Shapes;

            // Runs before the title is set, so the content placeholder is already deleted and only
            // the title placeholder is left for SetPageTitle.
            this.DoPageSetup(e);

            try
            {
                // A missing caption or a component that is not an LTComponent only leaves title
                // and slide name unset.
                this.SetPageTitle(((LTComponent)this.CurrentComponent).Caption);
                this.objSlide.Name = ((LTComponent)this.CurrentComponent).Caption;
            }
            catch
            { }
        }

        /// <summary>
        /// Seite beenden
        /// </summary>
        public override void EndPage()
        {
            // Releases the slide's shapes and the slide and nulls both, so image calls throw until
            // the next StartPage.
            if (this.objShapes == null)
                throw new InvalidOperationException("BeginPage wurde nicht aufgerufen.");

            //Folie abschließen
            Marshal.ReleaseComObject(this.objShapes);
            this.objShapes = null;

            Marshal.ReleaseComObject(this.objSlide);
            this.objSlide = null;
        }

        /// <summary>
        /// Saves in PowerPoint's default format without embedding TrueType fonts. Only COM error
        /// 0x80004005 with a parent window leads to a Retry/Cancel prompt; Retry repeats SaveAs,
        /// Cancel leaves the loop without saving and without an exception. Any other error is
        /// rethrown.
        /// </summary>
        public override void Save(string filename)
        {
            if (this.objPres == null)
                throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");

            for (;;)
            {
                try
                {
                    this.objPres.SaveAs(filename, PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoFalse);
                    break;
                }
                catch (COMException e)
                {
                    if (e.ErrorCode != unchecked((int)0x80004005))
                        throw;

                    IWin32Window iw = this.ParentWindow;
                    // Without a parent window no prompt can be shown, so the error propagates
                    // after the first failure.
                    if (iw == null)
                        throw;
                    // The message is built from a resource format with the file name.
                    string msg = string.Format(Resources.ErrPPTOpen, filename);
                    if (MessageBox.Show(iw,
                        msg,
                        System.Windows.Forms.Application.ProductName,
                        MessageBoxButtons.RetryCancel, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button2)
                        == DialogResult.Cancel)
                        break;
                }
            }
        }

        #endregion

        #region

        /// <summary>
        /// Read only in Close, where it allows PowerPoint to be quit.
        /// </summary>
        public bool CallQuit { get; set; }

        /// <summary>
        /// Gibt alle Objekte frei, die in den Public Variablen der DLL
        /// deklariert sind. 
        /// </summary>
        private void Close()
        {
            if (this.objSlides != null)
                Marshal.ReleaseComObject(this.objSlides);
            this.objSlides = null;

            if (this.objPres != null)
            {
                this.objPres.Close();
                Marshal.ReleaseComObject(this.objPres);
            }
            this.objPres = null;

            // Counted after this presentation was closed, so it shows whether other presentations
            // are still open in the same PowerPoint instance.
            int numPresentations = this.objPresSet?.Count ?? 0;

            if (this.objPresSet != null)
                Marshal.ReleaseComObject(this.objPresSet);
            this.objPresSet = null;

            if (this.objApp != null)
            {
                // PowerPoint is quit only when CallQuit is set and no presentation is left open.
                if (numPresentations == 0 && this.CallQuit)
                    this.objApp.Quit();

                Marshal.ReleaseComObject(this.objApp);
            }
            this.objApp = null;

            // Objekt explizit freigeben
            System.GC.Collect();
            // Collecting and waiting for finalizers lets wrappers that were not released
            // explicitly be finalized now.
            System.GC.WaitForPendingFinalizers();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The filter, default extension and description are fixed by the constructor from the
        /// installed version.
        /// </summary>
        public override string Filter
        {
            get { return m_filter; }
        }

        public override string DefaultExtension
        {
            get { return m_defaultExtension; }
        }

        public override string FormatDescription
        {
            get { return m_formatDescription; }
        }

        #endregion

        #region IXmlSerializable

        /// <summary>
        /// Returning null is the usual result of GetSchema in IXmlSerializable.
        /// </summary>
        public XmlSchema GetSchema() { return null; }
        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper hp = new LTXmlReaderHelper(reader);

            // Each attribute read falls back to the current property value.
            this.DoExportBackground = hp.GetAttribute("DoExportBackground", this.DoExportBackground);
            this.ExportUngrouped = hp.GetAttribute("ExportUngrouped", this.ExportUngrouped);
            // SlideOrientation is read before PageLayoutMode; because of the linked setters, a
            // stored non-blank layout, read last, resets the orientation to KeepDefault.
            this.SlideOrientation = hp.GetEnumValue<SlideOrientationModes>("SlideOrientation");
            this.PageLayoutMode = hp.GetEnumValue<PpSlideLayout>("PageLayoutMode");
            this.VorlageFilename = hp.GetAttribute("VorlageFilename", this.VorlageFilename);

            hp.ReadElements(null);
        }

        /// <summary>
        /// Writes the same attribute names that ReadXml reads; both lists must be changed together.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper hp = new LTXmlWriterHelper(writer);

            hp.WriteAttributeString("DoExportBackground", this.DoExportBackground);
            hp.WriteAttributeString("ExportUngrouped", this.ExportUngrouped);
            hp.WriteEnumValue<SlideOrientationModes>("SlideOrientation", this.SlideOrientation);
            hp.WriteEnumValue<PpSlideLayout>("PageLayoutMode", this.PageLayoutMode);
            hp.WriteAttributeString("VorlageFilename", this.VorlageFilename);
        }

        #endregion

        /// <summary>
        /// Read from the registry through the ProgID on every access, not cached.
        /// </summary>
        private static OfficeVersions InstalledVersion
        {
            get
            {
                string ver = MSOfficeInstallation.GetInstalledVersionExByRegistryProgID(PowerPointExportDocument.ProgID);
                return (OfficeVersions)MSOfficeInstallation.GetInstalledVersionByRegistryProgID(PowerPointExportDocument.ProgID);
            }
        }

        /// <summary>
        /// True for Office XP or later; drives both RegisterFormat and Available.
        /// </summary>
        private static bool _Available
        {
            get
            {
                return (InstalledVersion >= OfficeVersions.OfficeXP);
            }
        }

        /// <summary>
        /// Starts a separate PowerPoint instance only to read its version, build and bitness, for
        /// example "&lt;version&gt;, Build=&lt;build&gt;, 64-Bit", and then quits it. Any failure
        /// leaves the result null.
        /// </summary>
        public static string GetAutomationVersion()
        {
            Application app = null;
            string sInstance = null;

            try
            {
                app = (Application)Activator.CreateInstance(
                    Marshal.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));

                int bit = Is64BitOffice(app) ? 64 : 32;

                sInstance = string.Format("{0}, Build={1}, {2}-Bit", app.Version, app.Build, bit);
            }
            catch
            {

            }
            finally
            {
                if (app != null)
                {
                    app.Quit();

                    Marshal.ReleaseComObject(app);
                }
                app = null;

                // Objekt explizit freigeben
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }

            return sInstance;
        }

        private static bool Is64BitOffice(Application app)
        {
            // The executable is looked up in the folder that the running application reports; if
            // it is missing the result is false, which the caller reports as 32-bit.
            string powerPointExePath = Path.Combine(app.Path, "POWERPOINT.EXE");
            if (!File.Exists(powerPointExePath))
                return false;

            BriveVik.WinApi.Win32.Kernel32.BinaryType bt;

            BriveVik.WinApi.Win32.Kernel32.GetBinaryType(powerPointExePath, out bt);
            return bt == BriveVik.WinApi.Win32.Kernel32.BinaryType.SCS_64BIT_BINARY;
        }

        #region IDisposable

        /// <summary>
        /// Delegates to Close; a second call finds every reference null and only runs the garbage
        /// collection.
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }
        #endregion
    }
}
