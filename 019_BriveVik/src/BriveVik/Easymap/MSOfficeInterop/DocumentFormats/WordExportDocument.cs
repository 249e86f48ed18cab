/*
 * Exports pages as a Word document by automating Word over COM. StartPage starts Word and opens an
 * empty document on its first call. Every page after the first begins with a next-page section
 * break, and a Paper component sets that page's size and margins. AddImage places image files as
 * shapes, converting their centimetre positions to points with the matrix built during page setup.
 * Save writes .doc or .docx, and Dispose quits Word. The calls share objApp, objDoc,
 * objCurrentRange and CurrentCmToPointMatrix, so StartPage must run before AddImage on every page.
 */
using System;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Common.Registry;
using BriveVik.Common;
using BriveVik.ImportExport.Export.DocumentFormat;
using BriveVik.Common.PropertyGrid;
using System.Xml;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Reflection;
using BriveVik.Export;
using BriveVik.Drawing;
using BriveVik.Drawing.Printing;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using System.Windows.Forms;
using BriveVik.Common.Serialization;
using BriveVik.Easymap.App;
using Microsoft.Office.Interop.Word;
using BriveVik.Export.ImageFormats;
using System.Runtime.InteropServices;

namespace BriveVik.Easymap.MSOfficeInterop.DocumentFormats
{
        [DefaultResourceClass(typeof(Resources))]
        public class WordExportDocument
                : MSOfficeExportDocument, IDisposable, IXmlSerializable, BriveVik.Easymap.App.IEMPluginState
        {
                /// <summary>
                /// The Word instance and its single document are created together in InitDoc and
                /// released together in Close; a null objApp is what lets InitDoc start Word.
                /// </summary>
                private Microsoft.Office.Interop.Word.Application objApp;
                private Microsoft.Office.Interop.Word.Document objDoc;
		/// <summary>
		/// Anchor range for new shapes; StartPage leaves it at the document end so pictures attach
		/// to the page being built.
		/// </summary>
		private Range objCurrentRange;
                /// <summary>
                /// Passed by reference wherever a Word COM method takes an optional argument that
                /// should keep its default.
                /// </summary>
                private object vtMissing = Missing.Value;
                private object objVisible = false;
                /// <summary>
                /// Starts at -1 so the first StartPage raises it to 0, which selects the document
                /// start instead of inserting a section break.
                /// </summary>
                private int CurrentPage = -1;
                /// <summary>
                /// Each instance copies the static default at construction, so only instances
                /// created after RegisterFormat see the configured value.
                /// </summary>
                private bool m_bAddCanvasToImages = s_bDefAddCanvasToImages;
                /// <summary>
                /// Cleared when the user answers No to the oversized-page message, which hides that
                /// message for the rest of this export.
                /// </summary>
                private bool m_bShowSeiteZuGrossMsg = true;

                private const string ProgID = "Word.Application";
                /// <summary>
                /// Adds the type to the export list only when Word 10 or later is found; it also
                /// reads the AddCanvasToImages default from configuration, comparing
                /// case-insensitively with "true".
                /// </summary>
                public static void RegisterFormat()
                {
                        System.Diagnostics.Trace.TraceInformation(string.Format("WordExportDocument.RegisterFormat aufgerufen; _Available={0}; InstalledVersion={1}",
                                _Available, InstalledVersion));
                        if (_Available)
                        {
                                BasePaperBasedDocumentFormat.RegisteredDocumentExport.Add(typeof(WordExportDocument));
                        }
                        else if (InstalledVersion > 0)
                        {
                                System.Diagnostics.Trace.TraceInformation(string.Format("PowerPoint-Export nicht verfügbar, da Office-Version {0} < 10", InstalledVersion));
                        }
                        s_bDefAddCanvasToImages = Registry.GetConfigSectionValue("BriveVik.Easymap.MSOfficeInterop", "AddCanvasToImages", "false").ToLower() == "true";
                }

                private static bool s_bDefAddCanvasToImages = false;

                private const int HRESULT_TYPE_E_ELEMENTNOTFOUND = -2147319765;
                #region erzeugung / dispose

                private BriveVik.Drawing.Drawing2D.Matrix CurrentCmToPointMatrix = null;

                /// <summary>
                /// With Word 12 or later the default extension becomes .docx and the filter offers
                /// separate .doc and .docx entries; older versions offer .doc only, and the filter
                /// reuses DefaultExtension, which still holds ".doc" at that point.
                /// </summary>
                public WordExportDocument()
                {
                        m_defaultExtension = ".doc";
                        if ((int)InstalledVersion >= 12)
                        {
                                m_defaultExtension = ".docx";
                                m_formatDescription =
                                        string.Format("{0} (*.doc;*.docx)", Resources.WordDokument);
                                m_filter =
                                        string.Format("{0} (*{1})|*{2}|{3} (*{4})|*{5}", Resources.WordDokumente, ".doc", ".doc",
                                                Resources.Word2007Dokumente, ".docx", ".docx");
                        }
                        else
                        {
                                m_formatDescription = string.Format("{0} (*.doc)", Resources.WordDokument);
                                m_filter =
                                        string.Format("{0} (*{1})|*{2}", Resources.WordDokumente, DefaultExtension, DefaultExtension);
                        }
                }

                public override bool Available
                {
                        get
                        {
                                return _Available;
                        }
                }
                #endregion erzeugung / dispose

                /// <summary>
                /// Uses an EMF+ metafile only when Word 12 or later is present and ExportUngrouped
                /// is off; otherwise it uses a plain metafile.
                /// </summary>
                protected override BaseImageFormat CreateContentImageFormat(IDrawingFactory fact)
                {
                        MetafileImageFormat eft = null;
                        if ((int)InstalledVersion >= 12 && ExportUngrouped == false)
                        {
                                eft = new EMFPlusImageFormat(fact);
                        }
                        else
                        {
                                eft = new MetafileImageFormat(fact);
                        }
                        eft.TextRenderingHint = BriveVik.Drawing.Text.TextRenderingHint.SystemDefault;
                        return eft;
                }

                /// <summary>
                /// Runs on every StartPage but does its work only once, because objApp stays set
                /// after the first success.
                /// </summary>
                private void InitDoc()
                {
                        if (objApp != null) return;

                        try
                        {
                                // objApp is assigned only after creation and the version trace
                                // both succeed, so a failed start leaves it null and the caller
                                // gets an OfficeNotInstalledException.
                                Microsoft.Office.Interop.Word.Application theApp =
                                        (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));

                                System.Diagnostics.Trace.TraceInformation(string.Format("Word-Export: Verwendete Version ist {0}, Bittigkeit: {1}",
                                        theApp.Version, Is64BitOffice(theApp) ? 64 : 32));

                                objApp = theApp;
                        }
                        catch (System.Runtime.InteropServices.COMException comex)
                        {
                                string sDesc = string.Format("{0}: {1}", comex.ErrorCode, comex.Message);
                                throw new Easymap.App.Export.DocumentExport.OfficeNotInstalledException("Microsoft Word", sDesc, comex);
                        }
                        catch (Exception ex)
                        {
                                throw new Easymap.App.Export.DocumentExport.OfficeNotInstalledException("Microsoft Word", ex);
                        }
                        // The document is created outside the try, so a failure here is not
                        // wrapped as OfficeNotInstalledException.
                        objDoc = objApp.Documents.Add(ref vtMissing, ref vtMissing, ref vtMissing, ref vtMissing);
                }

                public override void AddBackgroundImage(string filename)
                {
                }

                /// <summary>
                /// Converts centimetres to points through inches, for example 2.54 cm gives 1 inch
                /// and so 72 points; it needs a running Word instance because Word itself does the
                /// conversion.
                /// </summary>
                private float ScaleSize(float fCm)
                {
                        if (objApp == null)
                        {
                                throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");
                        }
                        return objApp.InchesToPoints(fCm / 2.54f);
                }

                /// <summary>
                /// Chooses between inserting each picture directly and placing it inside a drawing
                /// canvas; see AddImageInternal.
                /// </summary>
                public bool AddCanvasToImages
                {
                        get
                        {
                                return m_bAddCanvasToImages;
                        }
                        set
                        {
                                m_bAddCanvasToImages = value;
                        }
                }

		/// <summary>
		/// Applies the current component's border colour and width to the shape's line, unless the
		/// border is missing or fully transparent, the component is a Paper, or DrawComponentBorder
		/// returns true.
		/// </summary>
		private void DefineBorder(Shape newShape)
		{
			if (newShape == null)
			{
				throw new ArgumentNullException("newShape");
			}
			if (CurrentComponent == null || CurrentComponent.Border == null || CurrentComponent.Border.Color.A == 0 ||
				CurrentComponent is Paper)
			{
				return;
			}
			if (DrawComponentBorder(CurrentComponent))
                        {
                                return;
                        }
			Microsoft.Office.Interop.Word.LineFormat linf = newShape.Line;
			float fWeight = 1;
			// A width of zero or less falls back to a 1-point line; otherwise the width is scaled
			// by the component's outer transform.
			if (CurrentComponent.Border.Width > 0)
			{
				fWeight = CurrentComponent.OuterCompositeTransform.TransformSize(CurrentComponent.Border.Width);
			}
			linf.Weight = fWeight;
			ColorFormat cf = linf.ForeColor;
			cf.RGB = BriveVik.Drawing.ColorTranslator.ToOle(CurrentComponent.Border.Color);
			// Word COM wrappers are released right away so that Word can quit cleanly later.
			Marshal.ReleaseComObject(cf);
			cf = null;
			Marshal.ReleaseComObject(linf);
			linf = null;
		}


                /// <summary>
                /// A COMException is only recorded with AddExceptionEntry, so the export goes on
                /// with the next image; any other exception ends the export, wrapped with the Word
                /// version and CLSID to help diagnosis.
                /// </summary>
                public override void AddImage(string filename, BriveVik.Drawing.RectangleF cmLocation)
                {
                        try
                        {
                                AddImageInternal(filename, cmLocation);
                        }
			catch (COMException exp)
			{
				AddExceptionEntry(string.Format(Resources.AktionEinfuegenDerGrafikX, filename), exp);
			}
			catch (Exception exp)
                        {
                                string sMsg = string.Format("Fehler beim Export nach Word:\n{0}\nWord-Version:{1}\nCLSID:{2}",
                                        exp.Message, InstalledVersion, MSOfficeInstallation.GetActualCLSID(ProgID));
                                throw new Exception(sMsg, exp);
			}
		}

		/// <summary>
		/// Needs a running Word instance and a page matrix from DoPageSetup; both checks throw
		/// InvalidOperationException instead of placing a shape at an undefined position.
		/// </summary>
		private void AddImageInternal(string filename, BriveVik.Drawing.RectangleF cmLocation)
		{
			// zuvor geforderte Dimension in Punkten; dabei Umrechnung in Punkte:
			if (objApp == null)
			{
				throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");
			}
			if (CurrentCmToPointMatrix == null)
			{
				throw new InvalidOperationException("Es wurde zuvor nicht BeginPage aufgerufen.");
			}

			// Maps the component's centimetre rectangle into Word points on the current page,
			// including any shrink factor applied in DoPageSetup.
			RectangleF relocSource = cmLocation.TransformRect(CurrentCmToPointMatrix);

			object left = relocSource.Left;
			object top = relocSource.Top;
			object width = relocSource.Width;
			object height = relocSource.Height;

			object rngAnchor2 = Missing.Value;
			// Without a current range the anchor stays Missing and Word picks the anchor itself.
			if (objCurrentRange != null) rngAnchor2 = objCurrentRange;

			Microsoft.Office.Interop.Word.Shapes objShps = (Microsoft.Office.Interop.Word.Shapes)objDoc.Shapes;
			Microsoft.Office.Interop.Word.Shape newCanvas = null;
			Microsoft.Office.Interop.Word.Shape newShape = null;
			if (AddCanvasToImages == false)
			{
				newShape = objShps.AddPicture(filename, ref vtMissing,
					ref vtMissing, ref left, ref top, ref width, ref height, ref rngAnchor2);
			}
			else
			{
				// The canvas takes the full target rectangle, and the picture is then added at 0,0
				// with the canvas size so that it fills it; relOriginal and linkOnSave go in place
				// of the defaults used in the direct path.
				newCanvas = objShps.AddCanvas(relocSource.Left, relocSource.Top, relocSource.Width, relocSource.Height, ref rngAnchor2);

				object relOriginal = false;
				object linkOnSave = true;
				left = (float)0;
				top = (float)0;
				width = newCanvas.Width;
				height = newCanvas.Height;

				Microsoft.Office.Interop.Word.CanvasShapes objCS = newCanvas.CanvasItems;
				newShape = objCS.AddPicture(filename, ref relOriginal, ref linkOnSave, ref left, ref top, ref width, ref height);
				ReleaseComObject(objCS);
			}

			// Hier besteht das Risiko einer LThost-Exception, falls
			// das Handle zur Komponente nicht bestimmt werden kann.
			try
			{
				// A caption that cannot be read or is rejected by Word leaves the shape with its
				// default name.
				newShape.Name = CurrentComponent.Caption;
			}
			catch
			{
			}

			// Preferences
			DefineBorder(newShape);

			// Ungroup AFTER DefineBorder, since borders are also prones to be grouped
			if (UngroupTextElements && (CurrentComponent is TextElement))
			{
				try
				{
					// Shapes that cannot be ungrouped stay grouped, and the failure is ignored.
					newShape.Ungroup();
				}
				catch (System.Exception)
				{
				}
			}

			// The shape, the canvas (null on the direct path) and the Shapes collection are all
			// released before returning, so no COM references build up across many images.
			ReleaseComObject(newShape);
			newShape = null;
			ReleaseComObject(newCanvas);
			newCanvas = null;
			ReleaseComObject(objShps);
			objShps = null;
		}

                /// <summary>
                /// Always configures the last section, which StartPage has just added, so earlier
                /// pages keep their own size and margins.
                /// </summary>
                private void DoPageSetup(Paper paper)
                {
                        if (objDoc == null)
                        {
                                throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");
                        }
                        Microsoft.Office.Interop.Word.PageSetup CurrentPageSetup =
                                objDoc.Sections[objDoc.Sections.Count].PageSetup;
                        float ZoomFactor = 1;
                        // beachte die maximal zulässige Größe der Seite:
                        if (paper.LogicalPageSettings.OuterBounds.Height > 55.87f)
                        {
                                ZoomFactor = Math.Min(ZoomFactor, 55.87f / paper.LogicalPageSettings.OuterBounds.Height);
                        }
                        if (paper.LogicalPageSettings.OuterBounds.Width > 55.87f)
                        {
                                ZoomFactor = Math.Min(ZoomFactor, 55.87f / paper.LogicalPageSettings.OuterBounds.Width);
                        }
                        if (ZoomFactor != 1 && m_bShowSeiteZuGrossMsg)
                        {
                                string sMsgBox = string.Format(
                                        Resources.Fmt_DieSeite0KannNichtInOriginalgroesseNachWordExportiertWerdenDaSieDieMaximalErlaubteHoeheOderBreite22Inch5587CmUeberschreitetDieSeiteWirdProportionalVerkleinertExportiertSollenWeitereMeldungenDiesesTypsAngezeigtWerden,
                                        paper.Caption);
                                // Only a Yes answer keeps the message enabled for later oversized
                                // pages.
                                m_bShowSeiteZuGrossMsg =
                                        System.Windows.Forms.MessageBox.Show(sMsgBox, null, System.Windows.Forms.MessageBoxButtons.YesNo) ==
                                        System.Windows.Forms.DialogResult.Yes;
                        }
                        try
                        {
                                // If Word rejects a value, the error is reported and setup goes
                                // on, so the matrix below is built from whatever page size Word
                                // actually holds.
                                CurrentPageSetup.PaperSize = Microsoft.Office.Interop.Word.WdPaperSize.wdPaperCustom;
                                CurrentPageSetup.PageHeight = ScaleSize(paper.LogicalPageSettings.OuterBounds.Height * ZoomFactor);
                                CurrentPageSetup.PageWidth = ScaleSize(paper.LogicalPageSettings.OuterBounds.Width * ZoomFactor);
                                // Margins are indexed left, top, right, bottom.
                                CurrentPageSetup.LeftMargin = ScaleSize(paper.LogicalPageSettings.Margins[0] * ZoomFactor);
                                CurrentPageSetup.TopMargin = ScaleSize(paper.LogicalPageSettings.Margins[1] * ZoomFactor);
                                CurrentPageSetup.RightMargin = ScaleSize(paper.LogicalPageSettings.Margins[2] * ZoomFactor);
                                CurrentPageSetup.BottomMargin = ScaleSize(paper.LogicalPageSettings.Margins[3] * ZoomFactor);
                        }
                        catch (COMException comex)
                        {
                                Common.Logging.TraceHelper.TraceAndReportError(comex, true, true);
                        }

                        // hier wird das Seiten-Koordinatensystem von meinem Elementesystem nach
                        // dem aktuellen Koordinatensystem von Word verschoben:

                        BriveVik.Drawing.RectangleF relocDest = new BriveVik.Drawing.RectangleF(0, 0,
                                CurrentPageSetup.PageWidth, CurrentPageSetup.PageHeight);

                        // The outer page bounds, shifted by the inner bounds' origin, are mapped
                        // onto the Word page from 0,0 to its size in points; this matrix is what
                        // AddImageInternal uses for every image on the page.
                        BriveVik.Drawing.RectangleF relocSource = paper.LogicalPageSettings.OuterBounds;
                        relocSource.Offset(
                                paper.LogicalPageSettings.InnerBounds.X,
                                paper.LogicalPageSettings.InnerBounds.Y);
                        CurrentCmToPointMatrix = relocSource.GetTransformation(relocDest);
                }

                /// <summary>
                /// Returns a range placed past the end of the whole document; for example, with an
                /// End of 10 the steps set Start to 10, End to 11 and then Start to 11.
                /// </summary>
                private Range GetDokumentEnde()
                {
                        if (objDoc == null)
                        {
                                throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");
                        }
                        Range r = objDoc.Range(ref vtMissing, ref vtMissing);
                        r.Start = r.End;
                        r.End = r.End + 1;
                        r.Start = r.Start + 1;
                        return r;
                }

                /// <summary>
                /// Returns an empty range at position 0, used to anchor the first page.
                /// </summary>
                private Range GetDokumentAnfang()
                {
                        if (objDoc == null)
                        {
                                throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");
                        }
                        object anfang = 0;
                        object ende = 0;
                        return objDoc.Range(ref anfang, ref ende);
                }

                /// <summary>
                /// Each call opens a new page in the same Word document, so calls must come one per
                /// page and in order.
                /// </summary>
                public override void StartPage(StartPageArgs e)
                {
                        InitDoc();

                        if (objApp == null)
                        {
                                throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");
                        }
                        // markiere das Ende des Dokumentes:
                        CurrentPage++;
                        // From the second page on, a next-page section break gives each page its
                        // own section, which DoPageSetup can then size on its own.
                        if (CurrentPage > 0)
                        {
                                objCurrentRange = GetDokumentEnde();
                                object nextpage = WdBreakType.wdSectionBreakNextPage;
                                objCurrentRange.InsertBreak(ref nextpage);
                        }
                        else
                        {
                                objCurrentRange = GetDokumentAnfang();
                        }
                        // When the current component is not a Paper, the page matrix from the
                        // previous page, or none at all, is kept and used by AddImage.
                        if (CurrentComponent is Paper)
                        {
                                DoPageSetup((Paper)CurrentComponent);
                        }
                        // The range used for the break is released and replaced by a fresh
                        // end-of-document range, which then anchors this page's shapes.
                        ReleaseComObject(objCurrentRange);
                        objCurrentRange = GetDokumentEnde();
                }

                public override void EndPage()
                {
                }

                /// <summary>
                /// Chooses the save format from the file extension: ".docx" in any letter case uses
                /// format 12, and every other name uses the binary Word format.
                /// </summary>
                public override void Save(string filename)
                {
                        if (objDoc == null)
                        {
                                throw new InvalidOperationException("Objekt wurde nicht korrekt initialisiert oder disposed.");
                        }
                        object outfile = filename;
                        object format = WdSaveFormat.wdFormatDocument;
                        if (filename.ToUpper().EndsWith(".DOCX"))
                        {
                                format = 12;
                        }
                        // Loops only while the user keeps choosing Retry for the specific error
                        // code handled below; other error codes, or a missing parent window, end
                        // the loop with an exception.
                        while (true)
                        {
                                try
                                {
                                        objDoc.SaveAs(ref outfile, ref format,
                                                ref vtMissing, ref vtMissing, ref vtMissing, ref vtMissing,
                                                ref vtMissing, ref vtMissing, ref vtMissing,
                                                ref vtMissing, ref vtMissing, ref vtMissing,
                                                ref vtMissing, ref vtMissing, ref vtMissing, ref vtMissing);
                                }
                                catch (COMException comex)
                                {
                                        IWin32Window window = ParentWindow;
                                        string sMsg = string.Format(Resources.Fmt_BeimSpeichernVon0IstEinFehlerAufgetretenEventuellIstDieDateiNochInEinerAnderenAnwendungGeoeffnet, filename);
                                        Exception ex = new Exception(sMsg, comex);

                                        if (comex.ErrorCode != -2146823192)
                                        {
                                                throw ex;
                                        }

                                        // Sodann -2146823192 == Datei ist geöffnet --> Erneut versuchen:
                                        if (window == null)
                                        {
                                                throw ex;
                                        }
                                        string msg = string.Format(
                                                Resources.FmtDateiGeoeffnetSpeichernNichtMoeglich,
                                                filename);

                                        // The default button is Cancel, which ends the loop
                                        // without saving and without throwing.
                                        DialogResult result = System.Windows.Forms.MessageBox.Show(
                                                window, msg, Resources.Fehler, MessageBoxButtons.RetryCancel,
                                                MessageBoxIcon.Hand, System.Windows.Forms.MessageBoxDefaultButton.Button2);

                                        if (result == System.Windows.Forms.DialogResult.Cancel)
                                                break;
                                        continue;
                                }
                                break;
                        }
                }

                /// <summary>
                /// Releases the range, the document and the application in that order, then quits
                /// Word without saving; every step checks for null, so calling it again only
                /// repeats the garbage collection.
                /// </summary>
                private void Close()
                {
                        if (objCurrentRange != null) ReleaseComObject(objCurrentRange);
                        objCurrentRange = null;
                        object nosavechanges = false; // == wdDoNotSaveChanges
                        object original_format = Missing.Value;
                        object routeDocument = Missing.Value;
                        if (objDoc != null) ReleaseComObject(objDoc);
                        objDoc = null;
                        object valTrue = true;
                        if (objApp != null) objApp.Quit(ref nosavechanges, ref original_format, ref routeDocument);
                        if (objApp != null) ReleaseComObject(objApp);
                        objApp = null;
                        // Forcing collection and running finalizers makes any leftover
                        // runtime-callable wrappers let go of Word so that the process can end.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                }

                public override string Filter
                {
                        get
                        {
                                return m_filter;
                        }
                }

                private string m_filter;

                public override string DefaultExtension
                {
                        get
                        {
                                return m_defaultExtension;
                        }
                }

                private string m_defaultExtension;

                public override string FormatDescription
                {
                        get { return m_formatDescription; }
                }

                private string m_formatDescription;
                #region IDisposable-Member

                /// <summary>
                /// Disposing goes through Close and so discards any unsaved document; Save must be
                /// called first.
                /// </summary>
                public void Dispose()
                {
                        Close();
                }

                #endregion

                #region IXmlSerializable Members

                public XmlSchema GetSchema()
                {
                        return null;
                }

                /// <summary>
                /// Only the ExportUngrouped attribute is read, keeping its current value when the
                /// attribute is absent; ReadElements(null) then moves past the element's content.
                /// </summary>
                public void ReadXml(XmlReader reader)
                {
                        LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);
                        ExportUngrouped = readerHelper.GetAttribute("ExportUngrouped", ExportUngrouped);
                        readerHelper.ReadElements(null);
                }

                /// <summary>
                /// Writes only ExportUngrouped, matching ReadXml.
                /// </summary>
                public void WriteXml(XmlWriter writer)
                {
                        LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
                        writerHelper.WriteAttributeString("ExportUngrouped", ExportUngrouped);
                }
                #endregion

                /// <summary>
                /// Queries the registry through the ProgID each time it is read, so a change to the
                /// installation shows up without a restart.
                /// </summary>
                internal static MSOfficeExportDocument.OfficeVersions InstalledVersion
                {
                        get
                        {
                                return (MSOfficeExportDocument.OfficeVersions)MSOfficeInstallation.GetInstalledVersionByRegistryProgID(ProgID);
                        }
                }

                private const int wdFormatXMLDocument = 12;

                /// <summary>
                /// Word 10 or later counts as available; RegisterFormat and the Available property
                /// both depend on it.
                /// </summary>
                private static bool _Available
                {
                        get
                        {
                                return (int)InstalledVersion >= 10;

                        }
                }

                /// <summary>
                /// Starts a separate Word instance only to report its version, build and bitness;
                /// any failure returns null, and the finally block always quits and releases that
                /// instance.
                /// </summary>
                public static string GetAutomationVersion()
                {
                        string sRes = null;
                        Microsoft.Office.Interop.Word.Application theApp = null;
                        try
                        {
                                theApp = (Microsoft.Office.Interop.Word.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("000209FF-0000-0000-C000-000000000046")));
                                int n64Bit = Is64BitOffice(theApp) ? 64 : 32;
                                sRes = string.Format("{0}, Build={1}, {2}-Bit", theApp.Version, theApp.Build, n64Bit);
                        }
                        catch
                        {
                        }
                        finally
                        {
                                if (theApp != null)
                                {
                                        object nosavechanges = false; // == wdDoNotSaveChanges
                                        object original_format = Missing.Value;
                                        object routeDocument = Missing.Value;
                                        theApp.Quit(ref nosavechanges, ref original_format, ref routeDocument);
                                        Marshal.ReleaseComObject(theApp);
                                }
                                theApp = null;
                                GC.Collect();
                                GC.WaitForPendingFinalizers();
                        }
                        return sRes;
                }

                /// <summary>
                /// Checks WINWORD.EXE in Word's install folder; when the file is missing the result
                /// is false, so callers report 32 bit.
                /// </summary>
                private static bool Is64BitOffice(Microsoft.Office.Interop.Word.Application app)
                {
                        string sPathExe = System.IO.Path.Combine(app.Path, "WINWORD.EXE");
                        if (!System.IO.File.Exists(sPathExe))
                        {
                                return false;
                        }

                        BriveVik.WinApi.Win32.Kernel32.BinaryType bt;
                        // Only a 64-bit executable type counts as 64 bit; any other type, or a
                        // failed query, counts as 32 bit.
                        BriveVik.WinApi.Win32.Kernel32.GetBinaryType(sPathExe, out bt);
                        return bt == BriveVik.WinApi.Win32.Kernel32.BinaryType.SCS_64BIT_BINARY;
                }
        }
}
