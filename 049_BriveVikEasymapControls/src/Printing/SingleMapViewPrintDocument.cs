using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using BriveVik.Common.Logging;
using BriveVik.Common.Printing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Layout;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents.Special.Predefined.Paging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.Printing
{
    /// <summary>
    /// Kapselt das Drucken einer einzelnen Karte bzw einer einzelnen Instanz von MapView.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Wenn die Karte größer ist als die physische Seite (<see cref="PrintDocument.DefaultPageSettings"/>.<see cref="PageSettings.PrintableArea"/>) des Druckers wird auf mehrere Seiten gedruckt.
    /// Die Anzahl der Seiten wird in <see cref="PageCount"/> gespeichert.
    /// </para>
    /// <see cref="PageCount"/> wird mit <see cref="PrintDocument.BeginPrint"/> bzw. <see cref="PrintDocument.QueryPageSettings"/> gesetzt.
    /// </remarks>
    [ToolboxItem(false)]
    public class SingleMapViewPrintDocument : PrintDocument
    {
        /// <summary>
        /// Anzahl der Seiten die der Drucker drucken wird.
        /// </summary>
        public int PageCount;
        /// <summary>
        /// Nummer der Seite die gedruckt wird
        /// </summary>
        public int CurrentPage;

        /// <summary>
        /// Zeichenfläche aus dem die Karte genommen wird
        /// </summary>
        private Paper m_zf;
        /// <summary>
        /// When true and the drawing surface has no children, the page count is zero.
        /// </summary>
        private bool m_bIgnoreEmptyZeichenflaeche;
        /// <summary>
        /// Gibt an ob die Karte ohne Berücksicheigung der Seitengröße des Druckers gedruckt wird.
        /// Dann wird die Karte auf eine einzige Seite gestreckt.
        /// </summary>
        public bool StretchIntoOnePage;

        /// <summary>
        /// When true, each page is clipped to the printer's oriented printable area in
        /// OnBeforePrintPage and restored in OnAfterPrintPage.
        /// </summary>
        public bool ClipAtPhysicalBounds;

        /// <summary>
        /// One saved clip state is pushed per page before drawing and popped after it, so the stack
        /// is empty between pages as long as ClipAtPhysicalBounds is not changed in between.
        /// </summary>
        private Stack<IGraphicsStateEx> m_clipRegions = new Stack<IGraphicsStateEx>();


        /// <summary>
        /// Initializes a new instance of the <see cref="SingleMapViewPrintDocument"/> class.
        /// </summary>
        public SingleMapViewPrintDocument()
        {
            // Binds the document to the printer that the default page settings belong to.
            PrinterSettings = DefaultPageSettings.PrinterSettings;
            PrintPage += SingleMapViewPrintDocument_PrintPage;
            BeginPrint += SingleMapViewPrintDocument_BeginPrint;
            QueryPageSettings += SingleMapViewPrintDocument_QueryPageSettings;
        }
        /// <summary>
        /// Zeichenfläche aus dem die Karte genommen wird
        /// </summary>
        public Paper Zeichenflaeche
        {
            get { return m_zf; }
            set { m_zf = value; }
        }

        public bool IgnoreEmptyZeichenflaeche
        {
            get { return m_bIgnoreEmptyZeichenflaeche; }
            set { m_bIgnoreEmptyZeichenflaeche = value; }
        }
        /// <summary>
        /// Gibt an, ob die Seitenausrichtung nach der Seite des Elements ausgerichtet werden soll
        /// </summary>
        public bool AutoDetectOrientation { get; set; }

        private bool m_bUsePrintArea;
        /// <summary>
        /// Gibt an, ob nur der Bereich des Elements <see cref="PrintAreaName"/> gedruckt werden soll. Wenn die Property false zurück gibt wird die Karte ganzseitig gedruckt.
        /// </summary>
        public bool UsePrintArea
        {
            get { return m_bUsePrintArea; }
            set { m_bUsePrintArea = value; }
        }

        private string m_printAreaName;
        /// <summary>
        /// Name des Elements, dessen Bereich gedruckt werden soll.
        /// </summary>
        public string PrintAreaName
        {
            get { return m_printAreaName; }
            set { m_printAreaName = value; }
        }
        private WindowlessComponent PrintArea
        {
            get
            {
                // Resolved by name on every access, so renaming or removing the element changes
                // the result immediately; yields null when no component of that name exists.
                return LTComponentHelper.FindComponentByName(Zeichenflaeche, m_printAreaName) as WindowlessComponent;
            }
        }
        private PageDivision PrintAreaPageDivision
        {
            get
            {
                // Null when the element's parent chain never reaches the drawing surface; callers
                // then get no page division.
                ParallelogramF para = ElementArea;
                if (para == null)
                    return null;
                //Der maximale Bereich der Karte ist der Bereich des Elements.
                RectangleF elemBounds = para.Bounds;

                //Die physischen Einstellungen des Papiers auf die Logischen umrechnen
                DeviceIndependentPageSettings dips = Zeichenflaeche.LogicalPageSettings;

                // Working on a clone keeps the drawing surface's own logical page settings
                // unchanged.
                DeviceIndependentPageSettings logPageSettings = (DeviceIndependentPageSettings)dips.Clone();
                //Um den Wert von z.B. linker Rand innere Grenze konstant zu halten muss wegen
                // der Veränderung des oberen rechten Punktes der inneren Grenze das Koordinatensystem mit migeschoben werden
                logPageSettings.OuterBounds = RectangleF.Inflate(
                    elemBounds,
                    dips.InnerBounds.Left - dips.OuterBounds.Left,
                    dips.InnerBounds.Top - dips.OuterBounds.Top,
                    -dips.InnerBounds.Right + dips.OuterBounds.Right,
                    -dips.InnerBounds.Bottom + dips.OuterBounds.Bottom);
                // The element's bounds become the inner bounds, so pages are laid out over the
                // element only, while the outer bounds keep the original margin widths around it.
                logPageSettings.InnerBounds = elemBounds;

                // The overlap of the drawing surface also applies between the pages of the element
                // area.
                PageDivision pd = new PageDivision(Zeichenflaeche.PhysicalPageSettings, logPageSettings, Zeichenflaeche.Overlap);

                return pd;
            }
        }
        /// <summary>
        /// Gibt den Rechteckigen Bereich des ausgewählten Elements in der Zeichenfläche zurück.
        /// </summary>
        private ParallelogramF ElementArea
        {
            get
            {
                // Throws when PrintArea is null, so callers check PrintArea before using this
                // property.
                ParallelogramF para = PrintArea.Location;
                WindowlessContainer parent = PrintArea.Parent;
                //Die Elemente auf oberster Ebene liegen genau auf der Zeichenfläche, weil die die Zeichenfläche
                // im Koordinatensystem des Fensters liegt.
                while (parent != null && parent != Zeichenflaeche)
                {
                    //Transformation des umschließenden Containers auf dessen Inhalt anwenden
                    para = para.Transform(parent.Transform);

                    //Die Transformation, die für das Positionieren im Container Parent verwendet wird, ebenfalls anwenden.
                    if (parent.Parent != null)
                    {
                        // Applied after the container's own transform, because a position inside
                        // the parent is expressed in the parent's coordinates.
                        para = para.Transform(parent.Parent.GetChildSpecificTransform(parent));
                    }
                    parent = parent.Parent;//to container
                }
                //Für den Fall dass parent vorher schon null war
                if (parent == null)
                    return null;
                // The area is now in drawing-surface coordinates, because the loop stopped at the
                // drawing surface itself.
                return para;
            }
        }
        /// <summary>
        /// Freigabe des Speichers
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Detaches the handlers that the constructor attached.
            PrintPage -= SingleMapViewPrintDocument_PrintPage;
            BeginPrint -= SingleMapViewPrintDocument_BeginPrint;
            QueryPageSettings -= SingleMapViewPrintDocument_QueryPageSettings;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Berechnet die Anzahl der Seiten die gedruckt werden muss.
        /// </summary>
        /// <param name="p"></param>
        public void CalcPageCount(Paper p)
        {
            // Order matters: an empty surface beats stretching, and stretching beats the element
            // area, matching the order of the branches in PrintPage.
            if (IgnoreEmptyZeichenflaeche && p.Childs.Count == 0)
            {
                PageCount = 0;
            }
            else if (StretchIntoOnePage)
            {
                PageCount = 1;
            }
            else if (UsePrintArea && PrintArea != null)
            {
                // This branch runs only with a resolvable element, so PrintAreaPageDivision is
                // non-null here.
                PageCount = PrintAreaPageDivision.GetPageCount();
            }
            //In dieser anderen Methode ist das Zerlegen in Seiten nach 
            // Physikalischer Größe und Druckbereich (Seitenmargin) angewendet.
            else
            {
                PageCount = p.GetPageCount();
            }
        }
        /// <summary>
        /// Delegate der beim drucken als QueryPageSettings aufgerufen wird und Eigenschaften setzt.
        /// </summary>
        /// <param name="sender">Das Objekt von dem die events kommen</param>
        /// <param name="e">Die Args des events (enthalten Die Seitenattribute)</param>
        public void DoQueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            SingleMapViewPrintDocument_QueryPageSettings(sender, e);
        }

        /// <summary>
        /// Delegate der beim drucken als QueryPageSettings aufgerufen wird und Eigenschaften setzt.
        /// </summary>
        /// <param name="sender">Das Objekt von dem die events kommen</param>
        /// <param name="e">Die Args des events (enthalten Die Seitenattribute)</param>

        void SingleMapViewPrintDocument_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            if (Zeichenflaeche == null)
            {
                throw new Exception("Keine Zeichenflaeche gesetzt");
            }

            WindowlessComponent zfOrPrintAreaFP = Zeichenflaeche;
            // With UsePrintArea set but no matching element this becomes null, and orientation is
            // then left unchanged.
            if (UsePrintArea) zfOrPrintAreaFP = PrintArea;//Andernfalls wird der Ausdruck immer auf die Seite des Printareas rotiert.
            if (AutoDetectOrientation && zfOrPrintAreaFP != null)
            {
                // Landscape only when strictly wider than high; a square area prints in portrait.
                e.PageSettings.Landscape = (zfOrPrintAreaFP.Location.Width > zfOrPrintAreaFP.Location.Height);
            }
           
            //Papierformat setzen, d.h. Breite und Länge: Infoobjekt physikalsiche Größe auf die einzelnen Seiten vorbereiten
            Zeichenflaeche.PhysicalPageSettings = 
                new DeviceIndependentPageSettings(e.PageSettings);

            // Runs after PhysicalPageSettings is set, because the page count depends on the
            // printer's page size.
            CalcPageCount(Zeichenflaeche);
        }

        /// <summary>
        /// Delegate der beim drucken als BeginPrint aufgerufen wird und Eigenschaften setzt.
        /// </summary>
        /// <param name="sender">Das Objekt von dem die events kommen</param>
        /// <param name="e">Die Args des events (enthalten Die Seitenattribute)</param>
        public void DoBeginPrint(object sender, PrintEventArgs e)
        {
            SingleMapViewPrintDocument_BeginPrint(sender, e);
        }

        /// <summary>
        /// Delegate der beim drucken als BeginPrint aufgerufen wird und Eigenschaften setzt.
        /// </summary>
        /// <param name="sender">Das Objekt von dem die events kommen</param>
        /// <param name="e">Die Args des events (enthalten Die Seitenattribute)</param>
        void SingleMapViewPrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            CurrentPage = 0;

            if (Zeichenflaeche == null)
            {
                throw new Exception("Keine Zeichenflaeche gesetzt");
            }

            //Papierformat setzen, d.h. Breite und Länge: Infoobjekt physikalsiche Größe auf die einzelnen Seiten vorbereiten
            // Set as QueryPageSettings sets it, with the orientation chosen there, so a caller that
            // runs BeginPrint again before each page keeps that page's division.
            SingleMapViewPrintDocument_QueryPageSettings(sender, new QueryPageSettingsEventArgs((PageSettings)DefaultPageSettings.Clone()));
        }


        /// <summary>
        /// Delegate der beim drucken als EndPrint aufgerufen wird.
        /// </summary>
        /// <param name="sender">Das Objekt von dem die events kommen</param>
        /// <param name="e">Die Args des events (enthalten Die Seitenattribute)</param>

        public void DoEndPrint(object sender, PrintEventArgs e)
        {
            SingleMapViewPrintDocument_EndPrint(sender, e);
        }

        void SingleMapViewPrintDocument_EndPrint(object sender, PrintEventArgs e)
        {
        }

        private void DoDraw(PrintPageEventArgs e)
        {
            // Saved so the unit change and any transforms applied during drawing do not leak into
            // the caller's Graphics.
            System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
            PrinterGraphicsUnitHelper.ChangePageUnitWithTransformAdjustment(e.Graphics.FromGDI(), GraphicsUnit.Pixel);

            PaintArgs pa = new PaintArgs(e);
            pa.PaintComponentCallback = this.PaintComponentCallback;

            try
            {
                OutputMeasurementExtensions.SetVirtualUnitsPerRealUnit(Zeichenflaeche, new OutputSettings(pa.Graphics));
                Zeichenflaeche.PerformLayout();
                Zeichenflaeche.Draw(pa);

            }
            catch(UserAbortDrawException)
            {
                // An abort by the user while drawing cancels the whole print job rather than
                // failing it.
                e.Cancel = true;
            }
            finally
            {
                e.Graphics.Restore(state);
            }
        }

        Rectangle GetPhysicalOffsetPageBounds(PrintPageEventArgs e)
        {
            System.Drawing.Rectangle rect = e.PageBounds;
            // Wenn nicht im Druckvorabanzeigedielog, dann abziehen eines ggf Versatz bedingt durch unterschiedlich bedruckbare Seite des Printers
            if(!PrintController.IsPreview)
            {
                // Outside preview the printer origin sits at the hard margin, so the page bounds
                // are shifted to match; preview has no hard margin.
                rect.X -= (int)e.PageSettings.HardMarginX;
                rect.Y -= (int)e.PageSettings.HardMarginY;
            }

            return rect.FromGDI();
        }

        /// <summary>
        /// Druckt den Bereich des Print Elements auf eine einzige Seite gestreckt aus.
        /// </summary>
        /// <param name="e"></param>
        private void PrintElementStretched(PrintPageEventArgs e)
        {
            // The element area is checked for null before it is normalized.
            ParallelogramF eleArea = ElementArea;
            if (eleArea == null)
            {
                Trace.TraceError("");
                TraceHelper.Assert(false, false);
                e.HasMorePages = false;
                return;
            }
            eleArea = eleArea.Normalized;

            ParallelogramF srcPara = new ParallelogramF(GetPhysicalOffsetPageBounds(e));
            // Fits the element's shape into the page aspect and enlarges it, so mapping it onto
            // the page keeps the proportions.
            ParallelogramF tgtPara = srcPara.IsotropicFitEnlarge(eleArea);
            Matrix m = tgtPara.GetTransformation(srcPara);

            System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();

            e.Graphics.Transform = m.ToGDI();
            // The clip keeps neighbouring content outside the element from appearing on the page.
            e.Graphics.Clip = eleArea.ToRgn(e.Graphics.FromGDI().DrawingFactory).ToGDI();
            try
            {
                DoDraw(e);
            }
            finally
            {
                e.Graphics.Restore(state);
            }

            e.HasMorePages = false;
            CurrentPage++;
        }
        /// <summary>
        /// Druckt die Zeichenfläche auf eine einzige Seite gestreckt aus.
        /// Davon wird die Transformation auf den Ausschnitt berechnet.
        /// Durch die konstante Transformation wird die Karte auf der augedruckten Seite gestreckt bzw. gequetscht.
        /// </summary>
        /// <param name="e"></param>
        void PrintZeichenflaecheStretched(PrintPageEventArgs e)
        {
            //Skalierung für den Ausschnitt der Zeichenfläche auf die Seitengrenzen.
            RectangleF physicalNew = RectangleFExtensions.IsotropicFitEnlarge((RectangleF)GetPhysicalOffsetPageBounds(e), Zeichenflaeche.Location.Bounds);
            // Maps the enlarged surface bounds onto the page bounds.
            Matrix m = physicalNew.GetTransformation((RectangleF)GetPhysicalOffsetPageBounds(e));

            //Den UsableUserArea Bereich auf den bedruckbaren Bereich des Druckers dehnen.
            RectangleF returnArea = Zeichenflaeche.UsableUserArea;
            RectangleF returnAreaBounds = e.PageSettings.GetOrientedPrintableArea().FromGDI();

            if (!PrintController.IsPreview)
                returnAreaBounds.Location = BriveVik.Drawing.PointF.Empty;
            returnArea = RectangleFExtensions.IsotropicFitEnlarge(returnAreaBounds, returnArea);
            Matrix n = returnArea.GetTransformation(returnAreaBounds);

            //Überprüfen, ob der transformierte Bereich innerhalb des bedruckbaren Bereichs liegt.
            RectangleF pageAreaTranformed = returnArea.TransformRect(m);
            // The page-based transform is used only when it keeps the usable user area inside the
            // printable area; otherwise the printable-area transform is used.
            bool physicalTargetAreaIsBiggerThanPageArea = returnAreaBounds.Contains(pageAreaTranformed);

            // For example, if m would push part of the user area past the printable edge, n is
            // used instead and the user area fills the printable area.
            Matrix physicalDeterminedTransformAdjusted = physicalTargetAreaIsBiggerThanPageArea ? m : n;

            IGraphicsStateEx state = e.Graphics.SaveTransform();
            try
            {
                e.Graphics.Transform = physicalDeterminedTransformAdjusted.ToGDI();
                DoDraw(e);
            }
            finally
            {
                e.Graphics.RestoreTransform(state);
            }

            e.HasMorePages = false;
            CurrentPage++;
        }

        /// <summary>
        /// Zerlegt die map in physische Teilseiten der DoDrawVisibleArea des printers 
        /// und druckt diese aus. Dabei wird CurrentPage gezählt.
        /// </summary>
        /// <param name="e">gibt Informationen über das Druckgerät und die Seitenausrichtungen an</param>
        void PrintZeichenflaecheSpecified(PrintPageEventArgs e)
        {
            // A page whose clip is already empty is not drawn, but it still counts as printed.
            if (!e.Graphics.Clip.IsEmpty(e.Graphics))
            {
                //geht um die Seite, die ausgegeben werden soll
                PointF pageTopLeft = new PointF(0, 0);

                //Mach aus cm inch (Echte Größenanzeigen im Druck).
                const float MuchFac = (float)(1 / 2.54 * 100);

                // Page units are hundredths of an inch, so 1/2.54*100 ≈ 39.37 scales centimetres
                // to page units.
                e.Graphics.IntersectClip(e.PageBounds);

                //Zentimeter Skalieren
                e.Graphics.ScaleTransform(MuchFac, MuchFac, System.Drawing.Drawing2D.MatrixOrder.Prepend);

                //verschiebe output
                pageTopLeft = Zeichenflaeche.GetPagetTopLeft(CurrentPage);
                // Shifts the content so that the current page's top-left corner lands at the
                // origin.
                e.Graphics.TranslateTransform(-pageTopLeft.X, -pageTopLeft.Y);

                //Einmal rückrechnen
                e.Graphics.MultiplyTransform(Zeichenflaeche.InverseTransform.ToGDI(),
                    System.Drawing.Drawing2D.MatrixOrder.Prepend);

                //Die harten Ränder des Druckers heraus rechnen
                if (!PrintController.IsPreview)
                    e.Graphics.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY, System.Drawing.Drawing2D.MatrixOrder.Append);

                DoDraw(e);
            }

            // Pre-increment: with PageCount 3, pages 0 and 1 report more pages and page 2 ends the
            // job.
            e.HasMorePages = (++CurrentPage < PageCount);
        }
        /// <summary>
        /// Zerlegt die map in physische Teilseiten der DoDrawVisibleArea des printers 
        /// und druckt diese aus. Dabei wird CurrentPage gezählt.
        /// </summary>
        /// <param name="e">gibt Informationen über das Druckgerät und die Seitenausrichtungen an</param>
        void PrintElementSpecified(PrintPageEventArgs e)
        {
            // Only reached when PrintArea resolves, because PrintPage checks it first.
            PageDivision pd = PrintAreaPageDivision;

            if (!e.Graphics.Clip.IsEmpty(e.Graphics))
            {
                //geht um die Seite, die ausgegeben werden soll
                PointF pageTopLeft = new PointF(0, 0);

                //Mach aus cm inch
                float MuchFac = (float)(1 / 2.54 * 100);

                // Die physikalischen vom Drucker unterstützten Sichtgrenzen (harte Ränder) heraus rechnen.
                if (!PrintController.IsPreview)
                    e.Graphics.TranslateTransform(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY);
                    

                //Zentimeter Skalieren
                e.Graphics.ScaleTransform(MuchFac, MuchFac, System.Drawing.Drawing2D.MatrixOrder.Prepend);

                //verschiebe output
                pageTopLeft = pd.GetPagetTopLeft(CurrentPage);

                //Den Bereich des Elements auf die Seite verschieben und darauf beschneiden
                ParallelogramF printAreaPara = ElementArea;
                // The clip is built in the same shifted coordinates as the drawing transform
                // applied next.
                printAreaPara = printAreaPara.Translate(-pageTopLeft.X, -pageTopLeft.Y);
                e.Graphics.Clip = printAreaPara.ToRgn(e.Graphics.FromGDI().DrawingFactory).ToGDI();

                // Applied after the clip is set, so the clip region is interpreted under the
                // scaled transform only.
                e.Graphics.TranslateTransform(-pageTopLeft.X, -pageTopLeft.Y);

                //Einmal rückrechnen
                e.Graphics.MultiplyTransform(Zeichenflaeche.InverseTransform.ToGDI(),
                    System.Drawing.Drawing2D.MatrixOrder.Prepend);


                DoDraw(e);
            }
            // Same counting as for the whole drawing surface, using the page count from the
            // element's page division.
            e.HasMorePages = (++CurrentPage < PageCount);
        }
        /// <summary>
        /// Wird von DoPrintPage aufgerufen, vor der DoDraw Funktion (Virtuell um das hooken von dieser Funktion zu ermöglichen).
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnBeforePrintPage(PrintPageEventArgs e)
        {
            if (this.ClipAtPhysicalBounds)
            {
                IGraphicsStateEx clip = e.Graphics.SaveClip();
                m_clipRegions.Push(clip);

                System.Drawing.RectangleF orientedPrintableArea = e.PageSettings.GetOrientedPrintableArea();
                
                // Intersects with the existing clip, so any earlier clip narrowing still applies.
                e.Graphics.IntersectClip(orientedPrintableArea);
            }
            
        }
        /// <summary>
        /// Wird von DoPrintPage aufgerufen, nach der DoDraw Funktion (Virtuell um das hooken von dieser Funktion zu ermöglichen).
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnAfterPrintPage(PrintPageEventArgs e)
        {
            if (this.ClipAtPhysicalBounds)
            {
                // Pops the state pushed in OnBeforePrintPage; this relies on ClipAtPhysicalBounds
                // holding the same value in both calls.
                IGraphicsStateEx clip = m_clipRegions.Pop();
                e.Graphics.RestoreClip(clip);
            }
        }

        /// <summary>
        /// Delegate der ausgiebig zum drucken aufgerufen wird
        /// </summary>
        /// <param name="sender">Das Objekt von dem die events kommen</param>
        /// <param name="e">Die Args des events (enthalten Die Graphics usw)</param>
        public void DoPrintPage(object sender, PrintPageEventArgs e)
        {
            SingleMapViewPrintDocument_PrintPage(sender, e);
        }
        /// <summary>
        /// Delegate der ausgiebig zum drucken aufgerufen wird
        /// </summary>
        /// <param name="sender">Das Objekt von dem die events kommen</param>
        /// <param name="e">Die Args des events (enthalten Die Graphics usw)</param>
        void SingleMapViewPrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (Zeichenflaeche == null)
            {
                throw new Exception("Keine Zeichenflaeche gesetzt");
            }

            // Layoutoptimierungsevents feuern (Sonst wird z.B. 
            // Text nicht initial geschrieben falls nur einmal gedruckt wird.)
            if (Zeichenflaeche.Control != null) Zeichenflaeche.Control.DoPerformLayout();

            OnBeforePrintPage(e);
            try
            {
                if (StretchIntoOnePage)
                {
                    if (UsePrintArea && PrintArea != null)
                        PrintElementStretched(e);
                    else
                        PrintZeichenflaecheStretched(e);
                }
                else
                {
                    if (UsePrintArea && PrintArea != null)
                        PrintElementSpecified(e);
                    else
                        PrintZeichenflaecheSpecified(e);
                }
            }
            finally
            {
                // Runs even when printing fails, so the clip stack stays balanced.
                OnAfterPrintPage(e);
            }
        }
        
        private PaintComponentCallback m_paintComponentCallback;
        public PaintComponentCallback PaintComponentCallback { get { return m_paintComponentCallback; } set { m_paintComponentCallback = value; } }
    }
}
