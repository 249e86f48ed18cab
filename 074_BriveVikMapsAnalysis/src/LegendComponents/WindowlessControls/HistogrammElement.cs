/*
 * Draws a histogram legend with one bar per class of a classification description, where each
 * bar's height comes from that class's hit count, against horizontal scale lines labelled in steps
 * of Intervall. GetSizes computes the layout from the font size, or from Location.Height / 15
 * while no font has been set, the scale factors and the largest evaluated label sizes. Both
 * internalDrawContent and GetCorrectedLocation rely on it. Each draw first clears the hit-info
 * manager and then registers every bar rectangle, and later hit tests and highlight queries use
 * that list. Above and below labels are evaluated through scripting support, with a per-entry
 * context provider set before each evaluation and reset afterwards. Vertical orientation turns the
 * whole drawing by 90 degrees and swaps the corrected width and height.
 */
using System;
using System.Collections.Generic;

using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.Graphics.Text;

using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Text;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;
using BriveVik.WindowlessComponents.Special.Scripting;

using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting;


namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls {
    /// <summary>
    /// Stellt ein  Histogramm dar.
    /// Die Anzahl der Balken ist gleich der Anzahl der Klassen
    /// </summary>
    public partial class HistogrammElement : WindowlessComponent, IFixableLocation,
                                     ISubordinateComponent, ILegendEntryHitInfo, IHighlightableRegions {

        #region static fields
        /// <summary>
        /// Shared by all instances and cloned from GenericTypographic, so setting alignments here
        /// leaves the generic format unchanged.
        /// </summary>
        private static StringFormat sf_rightAligned;
        private static StringFormat sf_leftAligned;
        private static StringFormat sf_centerAligned;
        /// <summary>
        /// All three formats centre text vertically and differ only in horizontal alignment. Right
        /// alignment ends the axis numbers at the axis, and centre alignment is used for bar
        /// labels.
        /// </summary>
        static HistogrammElement() {
            sf_rightAligned = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf_rightAligned.Alignment = StringAlignment.Far;
            sf_rightAligned.LineAlignment = StringAlignment.Center;
            
            sf_leftAligned = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf_leftAligned.Alignment = StringAlignment.Near;
            sf_leftAligned.LineAlignment = StringAlignment.Center;
            
            sf_centerAligned = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf_centerAligned.Alignment = StringAlignment.Center;
            sf_centerAligned.LineAlignment = StringAlignment.Center;
        }
        #endregion

        #region members
        /// <summary>
        ///  gibt an, ob diese Legende fixiert werden soll
        /// </summary>
        private bool				m_bFixedLocation;

        /// <summary>
        /// Created lazily by the EntryHitInfoManager property.
        /// </summary>
        private EntryHitInfoManager	_hitInfoMgr;
        /// <summary>
        /// Font zum Zeichnen der Legende.
        /// Es wird ein Standardwert eingetragen; solange kein Font
        /// gesetzt wurde, wird die Größe aus der Höhe ermittelt
        /// </summary>
        private Font m_font;
        /// <summary>
        /// Becomes true only through the Font setter. The constructor assigns m_font directly, so
        /// until Font is set, GetSizes derives the base size from the element height instead of the
        /// font.
        /// </summary>
        private bool m_bFontInitialized;
        
        private ClassificationDescription		m_description;
        private CustomSymbolPlacement		m_customSymbolPlacement;
        /// <summary>
        /// These bounds are enforced by the BarScale and LineScale setters, which throw outside the
        /// range [0.1, 10].
        /// </summary>
        public const float	DefaultBarScale	= 1.5f;
        public const float	MinimumBarScale	= 0.1f;
        public const float	MaximumBarScale	= 10.0f;
        public const float	DefaultLineScale	= 1.5f;
        public const float	MinimumLineScale	= 0.1f;
        public const float	MaximumLineScale    = 10.0f;
        private ShowRestklasseModes	m_showRestklasseMode;
        #endregion

        #region constructer
        /// <summary>
        /// The default font is stored without marking it as initialized, so layout still follows
        /// the element height.
        /// </summary>
        public HistogrammElement() {
            this.m_font			= new Font("Arial", 10);
        }
        #endregion

        #region private methods

        private BriveVik.WindowlessComponents.Special.Scripting.ScriptingSupport _scriptingSupport = new ScriptingSupport();
        
        /// <summary>
        /// Indexes into Belegungen, whose last element is the rest class. A negative index, as
        /// produced by ShowBefore with nFrom = -1, selects that last element, and an index past the
        /// end yields 0. Example: with 3 classes plus the rest class, GetBelegung(-1) returns
        /// arr[3].
        /// </summary>
        private int GetBelegung(int nKlasse) {
            List<int> arr = this.Belegungen;

            int nMax = arr.Count - 1;
            if (nKlasse < 0)
                nKlasse = nMax;

            if (nKlasse < arr.Count) {
                return arr[nKlasse];
            }
            return 0;
        }


        /// <summary>
        /// The forced value acts as a lower bound on the axis maximum. Example: counts 3, 12, 7
        /// with ForcedMaxBelegung 20 give 20, and with 5 they give 12. Without a forced value, the
        /// result starts at 0.
        /// </summary>
        private int MaxBelegung {
            get {
                int nMax = this.ForcedMaxBelegung.HasValue ?  this.ForcedMaxBelegung.Value : 0;
                foreach (int n in this.Belegungen)
                    nMax = Math.Max(nMax, n);
                return nMax;
            }
        }

        /// <summary>
        /// Average features per class, rounded up, used when no hit counts exist. Example: 23
        /// features over 5 classes gives ceil(4.6) = 5. Returns -1 when the statistics or the
        /// entries are missing or empty.
        /// </summary>
        private int EstimatedAvgBelegung {
            get {
                int nFeatures = this.KlassifizierungDescription?.Statistics?.Count ?? 0;
                int nClasses = this.KlassifizierungDescription?.Entries?.Count ?? 0;
                if (nFeatures == 0 || nClasses == 0) {
                    return -1;
                }
                return (int)Math.Ceiling(nFeatures / (double)nClasses);
            }
        }

        public bool FixLocation {
            get {
                return this.m_bFixedLocation;
            }
            set {
                this.m_bFixedLocation = value;
            }
        }

        /// <summary>
        /// Optional. When null, labels are evaluated with a null context provider.
        /// </summary>
        public IWerteklasseEntryContextProvider WerteklasseEntryContextProvider { get; set; } = null;

        /// <summary>
        /// The provider is set for this entry only around the Eval call and reset to null
        /// afterwards, so the next evaluation does not see this entry's context.
        /// </summary>
        private string GetLabelEvaluated(ILegendListEntry entry, string text) {
            var cp = this.WerteklasseEntryContextProvider?.GetWerteklasseEntryContextProvider(this.KlassifizierungDescription, entry);
            this._scriptingSupport.SetScriptingContextProvider(cp);

            string result = this._scriptingSupport.Eval(text);

            this._scriptingSupport.SetScriptingContextProvider(null);
            return result;
        }

        /// <summary>
        /// Replaces every '|' with a tab and writes tab stops into sf, which is one of the shared
        /// static formats. ColumnSplitter derives those stops from the LabelsAbove template, also
        /// when the text is a below label. Returns the text unchanged when the option is off or the
        /// text is null.
        /// </summary>
        private string HandleTabstops(string text, Font font,StringFormat sf) {
            if (!this.TreatPipesAsTabstops || text == null)
                return text;

            text = text.Replace('|', '\t');
            ColumnSplitter.SetTabStops(this.LabelsAbove, font, sf);
            return text;
        }
        #endregion


        #region IParentControlMouseInfo Member

        /// <summary>
        /// Created on first use, so hit tests before the first draw see an empty manager.
        /// </summary>
        private EntryHitInfoManager EntryHitInfoManager {
            get {
                if (null == this._hitInfoMgr)
                    this._hitInfoMgr = new EntryHitInfoManager();
                return this._hitInfoMgr;
            }
        }

        /// <summary>
        /// Answers from the bar rectangles registered during the most recent draw.
        /// </summary>
        LegendBuilderHitInfo ILegendEntryHitInfo.GetHitInfosForPoint(PointF pt) {
            return this.EntryHitInfoManager.GetHitInfo(pt);
        }

        IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions() {
            return ((IHighlightableRegions)this.EntryHitInfoManager).GetHighlightableRegions();
        }
        #endregion

        /// <summary>
        /// Hit infos are cleared before the null check, so an element without a description reports
        /// no hits. The bar loop walks class indices, stacks bars left to right on a common
        /// baseline, and registers each rectangle for hit testing.
        /// </summary>
        protected override void internalDrawContent(PaintArgs e) {
            base.internalDrawContent(e);
            this.EntryHitInfoManager.Clear();

            if (this.KlassifizierungDescription == null)
                return;
            var theme = this.KlassifizierungDescription.GetEditedFeature(EditedFeature.Werteklassifizierung);

            IGraphics g = e.Graphics;

            Sizes pSizes = this.GetSizes(g);
            // Horizontal draws unrotated; vertical turns the whole diagram by 90 degrees. The
            // pivot is offset by half the total height in both directions, and
            // GetCorrectedLocation swaps width and height for this case.
            var rot = new Rotation(this.m_orientation == Orientation.Horizontal ? 0 : 90);
            var pp = new PointF(this.Location.Bounds.Left + pSizes.fAllHeight / 2, this.Location.Bounds.Top + pSizes.fAllHeight / 2);
            rot.StartRotation(g, pp);

            // Linien zeichnen
            for (int i = 0; i <= pSizes.nMaxLine; i++) {
                float nLineY = pSizes.fDiagramTop + (pSizes.nMaxLine - i) * pSizes.fLineHeight;
                float nLineX = pSizes.fLeft + pSizes.fSplitterX;

                int nAnzToDraw = i * (int)this.Intervall;
                // In vertical mode each tick label is turned -45 degrees about its anchor, partly
                // countering the 90-degree turn of the diagram.
                float angle = (this.m_orientation == Orientation.Vertical ? -45 : 0);
                Rotation rot2 = new Rotation(angle);
                string text = nAnzToDraw.ToString();
                rot2.StartRotation(g, new PointF(nLineX, nLineY));
                // Right-aligned at the axis x, so the text occupies the fSplitterX column to its
                // left, which is sized from the width of the MaxBelegung string.
                TextPaint.Draw(g, text, this.m_font, this.m_brushForeColor, new PointF(nLineX, nLineY), sf_rightAligned);
                rot2.EndRotation(g);

                g.DrawLine(this.m_penForeColor, nLineX, nLineY, nLineX + pSizes.fLinesWidth, nLineY);
            }

            // Balken zeichnen
            RectangleF frtBar = new RectangleF();
            // The first bar starts one padding width right of the axis.
            frtBar.X = pSizes.fLeft + pSizes.fSplitterX + pSizes.fBarPadding;
            frtBar.Width = pSizes.fBarWidth;
            // Vertical pixels per hit. Example: line height 15 and Intervall 10 give 1.5, so 12
            // hits draw an 18-pixel bar. Intervall is at least 1, so this never divides by zero.
            float fPixelProHoehe = pSizes.fLineHeight / this.Intervall;
            float fCurrentBottom = pSizes.fDiagramBottom;

            // ShowAfter adds index Count, which lies past Entries and maps to the rest class.
            // ShowBefore adds index -1, which GetBelegung maps to the last count.
            int nFrom = 0, nTo = KlassifizierungDescription.Entries.Count;
            if (this.ShowRestklasse == ShowRestklasseModes.ShowAfter)
                nTo++;
            if (this.ShowRestklasse == ShowRestklasseModes.ShowBefore)
                nFrom--;

            for (int i = nFrom; i < nTo; i++) {
                // Descending reverses the index. Example: 3 classes with ShowAfter give nTo 4 and
                // nCurr 3, 2, 1, 0, so the rest class comes first. With ShowBefore, descending
                // also starts at index 3, past Entries, which again maps to the rest class.
                int nCurr = this.SortOrder == SortOrder.Ascending ? i : nTo - 1 - i;
                // Any index outside Entries uses UnclassifiedEntry, which may be null; the later
                // accesses use null checks.
                ClassEntry entry = nCurr >= 0 && nCurr < KlassifizierungDescription.Entries.Count ?
                                KlassifizierungDescription.Entries[nCurr] : KlassifizierungDescription.UnclassifiedEntry;


                frtBar.Height = this.GetBelegung(nCurr) * fPixelProHoehe;
                // Bars grow upward from the shared bottom.
                frtBar.Y = fCurrentBottom - frtBar.Height;

                // A null brush skips the fill but still draws the outline and registers the hit
                // rectangle.
                var barBrush = DisplayHelper.GetBrush(entry?.Display, this.KlassifizierungDescription.DisplayDefaults,theme, this.BarFill);
                if (null != barBrush) {
                    // The brush is prepared for this bar's rectangle inside a using scope before
                    // filling.
                    using (var disp = new PrepareBrushInplaceScope(barBrush)) {
                        disp.PrepareForDrawing(g, frtBar);
                        g.FillRectangle(disp.Brush, frtBar);
                    }
                }

                if (entry != null) {
                    // A custom symbol is drawn only when the entry's display carries a CustomTag;
                    // its position follows CustomSymbolPlacement.
                    if (entry.Display?.CustomTag != null) {
                        var args = this.GetDrawClassEntryArgs(e.Graphics, frtBar);
                        entry.DrawEntryAligned(args);
                    }
                }

                // The outline is drawn after the fill and the symbol, so it stays on top.
                g.DrawRectangle(this.m_penForeColor, frtBar.Left, frtBar.Top, frtBar.Width, frtBar.Height);

                // The rectangle is registered in the coordinates used before the orientation
                // rotation.
                this.EntryHitInfoManager.Add(frtBar, new LegendBuilderHitInfo(this.KlassifizierungDescription, entry));


                // Labels
                if (!String.IsNullOrEmpty(this.LabelsAbove)) {
                    // Evaluated per entry, so scripts can produce different text for each bar.
                    string s = this.GetLabelEvaluated(entry, this.LabelsAbove);
                    s = this.HandleTabstops(s, this.Font, sf_centerAligned);
                    RotatedTextPaint.DrawAboveRect(g, s, this.m_font, this.m_brushForeColor, Brushes.Transparent, frtBar, sf_centerAligned, this.LabelsAboveAngle);
                }

                if (!String.IsNullOrEmpty(this.LabelsBelow)) {
                    string s = this.GetLabelEvaluated(entry, this.LabelsBelow);
                    s = this.HandleTabstops(s, this.Font, sf_centerAligned);
                    RotatedTextPaint.DrawBelowRect(g, s, this.m_font, this.m_brushForeColor, Brushes.Transparent, frtBar, sf_centerAligned, this.LabelsBelowAngle);
                }

                // nach Rechts wandern
                frtBar.Offset(pSizes.fBarWidth + pSizes.fBarPadding, 0f);
            }

            // Ends the orientation rotation started before the scale lines.
            rot.EndRotation(g);
        }

        /// <summary>
        /// Defaults give a square area of 80 percent of the bar width with a gap of one tenth of
        /// that width. Example: bar width 20 allows 16 x 16 with space 2. For placements not
        /// matched by the switch, Anchor and Location keep their defaults.
        /// </summary>
        private DrawClassEntryArgs GetDrawClassEntryArgs(IGraphics g, RectangleF frtBar) {
            var args = new DrawClassEntryArgs();
            args.Graphics = g;
            args.MaxAvailableSize = new SizeF(frtBar.Width * 0.8f, frtBar.Width * 0.8f); // quadratischer Raum
            args.Pen = this.m_penForeColor;
            args.SizeAdaption = SizeAdaption.AdaptHeight;
            args.Space = frtBar.Width / 10;

            switch (this.CustomSymbolPlacement) {
                case CustomSymbolPlacement.CenteredInRect:
                    args.Anchor = Anchor.Center;
                    args.Location = frtBar.Center;
                    args.Space = 0f;
                    // Inside the bar, the symbol is also limited by the bar height, and it is
                    // centred with no gap.
                    args.MaxAvailableSize = new SizeF(frtBar.Width * 0.8f, frtBar.Height * 0.8f); // hoechstens das Symbol in den Balke zeihen
                    break;
                // Anchored at its top to the bar's top edge, so it hangs inside the bar.
                case CustomSymbolPlacement.TopInRect:
                    args.Anchor = Anchor.Top;
                    args.Location = new PointF(frtBar.Center.X, frtBar.Y);
                    args.MaxAvailableSize = new SizeF(frtBar.Width * 0.8f, frtBar.Height * 0.8f); // hoechstens das Symbol in den Balke zeihen
                    break;
                // Anchored at its bottom to the bar top, so the symbol sits above the bar.
                case CustomSymbolPlacement.AboveRect:
                    args.Anchor = Anchor.Bottom;
                    args.Location = new PointF(frtBar.Center.X, frtBar.Y);
                    break;
                // Anchored at its top to the bar bottom, so the symbol sits below the bar.
                case CustomSymbolPlacement.BelowRect:
                    args.Anchor = Anchor.Top;
                    args.Location = new PointF(frtBar.Center.X, frtBar.Bottom);
                    break;
            }

            return args;
        }

        #region properties
        public Font Font {
            get {
                return this.m_font;
            }
            // Setting a font switches GetSizes from the height-derived size to this font's size.
            set {
                this.m_font = value;
                this.m_bFontInitialized = true;
            }
        }

        Color m_foreColor		= Color.Black;
        Brush m_brushForeColor	= Brushes.Black;
        Pen m_penForeColor		= new Pen(Brushes.Black, 0f);
        public Color ForeColor {
            get { return this.m_foreColor; }
            // Each assignment creates a new brush and pen of the colour, used for the text, the
            // scale lines and the bar outlines.
            set {
                this.m_foreColor = value;
                this.m_brushForeColor = new SolidBrush(value);
                this.m_penForeColor = new Pen(value, 0f);
            }
        }

        Brush m_barFill 		= Brushes.Transparent;
        /// <summary>
        /// Gibt die Füllung der einzelnen Balken an
        /// </summary>
        public Brush BarFill {
            get { return this.m_barFill; }
            // Triggers a repaint only; the layout does not depend on the fill.
            set {
                this.m_barFill = value;
                this.Invalidate();
            }
        }

        public ClassificationDescription KlassifizierungDescription {
            get {
                return this.m_description;
            }
            // The class count changes the bar count, so the layout is invalidated and the location
            // is adapted to the new size.
            set {
                this.m_description = value;
                this.InvalidateLayout();
                this.AdaptLocation();
            }
        }

        private SortOrder m_sortOrder = SortOrder.Ascending;
        /// <summary>
        /// Gibt die Sortierreihenfolge der Balken an
        /// </summary>
        public SortOrder SortOrder {
            get { return this.m_sortOrder; }
            // An unchanged value causes no repaint.
            set {
                if (this.SortOrder == value)
                    return;
                this.m_sortOrder = value;
                this.Invalidate();
            }
        }

        uint m_intervall = 10;

        public uint Intervall {
            get {
                return this.m_intervall;
            }
            // Zero is rejected because Intervall divides in Lines and in the pixels-per-hit
            // factor.
            set {
                if (value < 1)
                    throw new ArgumentException(WindowlessControls_Resources.DerWertFuerIntervallMussGroessergleich1Sein);
                m_intervall = value;
            }
        }

        /// <summary>
        /// Number of scale lines above zero. Example: maximum 23 and Intervall 10 give ceil(2.3) =
        /// 3, so the top line reads 30. A maximum of 0 gives 0.
        /// </summary>
        public uint Lines {
            get {
                return (uint)Math.Ceiling(this.MaxBelegung / (double)this.Intervall);
            }
        }

        private bool m_bDrawXLabels				= true;
        /// <summary>
        /// Gibt an, ob entlang der X-Achse die Beschriftungen
        /// gezeichnet werden sollen.
        /// </summary>
        public bool DrawXLabels {
            get {return this.m_bDrawXLabels;}
            set {this.m_bDrawXLabels = value;}
        }

        public CustomSymbolPlacement CustomSymbolPlacement {
            get {
                return this.m_customSymbolPlacement;
            }
            set {
                this.m_customSymbolPlacement = value;
            }
        }

        /// <summary>
        /// Gibt die Belegung der Klassen im Array an.
        /// Die letzte Klasse ist dabei die Restklasse.
        /// </summary>
        protected List<int> Belegungen {
            // Rebuilt on every access, with one count per entry including the rest class as
            // returned by GetEntriesIncludeRestklasse(true). An entry without statistics
            // contributes -1. Without a description, the list is empty.
            get {
                List<int> arr = new List<int>();
                if (this.KlassifizierungDescription == null)
                    return arr;

                foreach (var cls in this.KlassifizierungDescription.GetEntriesIncludeRestklasse(true)) {
                    if (cls.Statistics == null)
                        arr.Add(-1);
                    else
                        arr.Add(cls.Statistics.HitCount);
                }

                return arr;
            }
        }
        #endregion

        #region scaling

        bool	m_bBarPadding = true;
        float	m_fBarScale = HistogrammElement.DefaultBarScale;
        float	m_fLineScale = HistogrammElement.DefaultLineScale;

        /// <summary>
        /// When false, or when the origin is continuous, bars touch with no gap.
        /// </summary>
        public bool BarPadding {
            get { return this.m_bBarPadding; }
            set { this.m_bBarPadding = value; }
        }

        /// <summary>
        /// Gibt an, um wie viel die Balkenbreite in Relation zur
        /// Schriftgröße skaliert werden soll.
        /// </summary>
        [System.ComponentModel.DefaultValue(1.5f)]
        public float BarScale {
            // Multiplies the base size to get the bar width.
            get { return this.m_fBarScale; }
            set {
                if (value < MinimumBarScale || value > MaximumBarScale)
                    throw new ArgumentOutOfRangeException();
                this.m_fBarScale = value;
            }
        }
        /// <summary>
        /// Gibt an, um wie viel die Höhe einer Achseneinteilung in Relation zur
        /// Schriftgröße skaliert werden soll.
        /// </summary>
        [System.ComponentModel.DefaultValue(1.5f)]
        public float LineScale {
            // Multiplies the base size to get the distance between scale lines.
            get { return this.m_fLineScale; }
            set {
                if (value < MinimumLineScale || value > MaximumLineScale)
                    throw new ArgumentOutOfRangeException();
                this.m_fLineScale = value;
            }
        }
        #endregion

        /// <summary>
        /// Gibt an, ob die "unklassifiziert Klasse" auch am Diagramm abgebildet werden soll.
        /// </summary>
        public ShowRestklasseModes ShowRestklasse {
            // Controls whether GetSizes reserves an extra bar, where the drawing loop places the
            // rest class, and whether its labels are measured.
            get {
                return this.m_showRestklasseMode;
            }
            set {
                this.m_showRestklasseMode = value;
            }
        }

        private Orientation m_orientation = Orientation.Horizontal;
        /// <summary>
        /// Gibt an, ob das Balkendiagramm horizontal oder vertikal gezeichnet werden soll
        /// </summary>
        public Orientation Orientation {
            get {
                return this.m_orientation;
            }
            set {
                this.m_orientation = value;
            }
        }

        private int? _forcedMaxBelegung;
        /// <summary>
        /// Gibt einen Mindestwert für die maximale Belegung an, nach der die Achse bemessen wird.
        /// Wenn nicht angegeben, wird die größte tatsächliche Belegung verwendet.
        /// </summary>
        public int? ForcedMaxBelegung {
            // Only raises the axis maximum; actual counts above it still win.
            get {
                return _forcedMaxBelegung;
            }
            set {
                _forcedMaxBelegung = value;
            }
        }
        #region resizing code
        /// <summary>
        /// Guards OnResize against re-entering while AdaptLocation resizes the element.
        /// </summary>
        protected bool m_bInResize = false;
        protected override void OnResize(BriveVik.Drawing.Drawing2D.ParallelogramF sizeOld, BriveVik.Drawing.Drawing2D.ParallelogramF sizeNew) {
            base.OnResize(sizeOld, sizeNew);

            // Only a fixed element re-adapts its location when resized.
            if (this.m_bFixedLocation && !this.m_bInResize) {
                this.m_bInResize = true;
                this.AdaptLocation();
                this.m_bInResize = false;
            }
        }

        /// <summary>
        /// Measures with a desktop graphics object carrying the component's composite transform,
        /// disposed in the finally block. Returns a copy of parCurr resized to the computed extent,
        /// with width and height swapped in vertical orientation to match the rotated drawing.
        /// </summary>
        public override ParallelogramF GetCorrectedLocation(ParallelogramF parCurr) {
            var g = BriveVik.Drawing.Winforms.Desktop.GetGraphics();
            Sizes size;
            try {
                g.Transform = this.CompositeTransform;

                size = this.GetSizes(g);
            } finally {
                g.Dispose();
            }

            ParallelogramF par2 = (ParallelogramF)parCurr.Clone();
            if (this.Orientation == Orientation.Horizontal) {
                par2.Width  = size.fAllWidth;
                par2.Height = size.fAllHeight;
            } else {
                par2.Width  = size.fAllHeight;
                par2.Height = size.fAllWidth;
            }
            return par2;
        }
        #endregion

        /// <summary>
        /// Gibt die Breite des Textes an der oberen Begrenzung an.
        /// </summary>
        private float GetMaxTextWidth(IGraphics g) {
            // Width of the MaxBelegung number in the current font; it sets the width of the axis
            // label column.
            return g.MeasureString(this.MaxBelegung.ToString(), this.m_font).Width;
        }

        /// <summary>
        /// Ermittelt die Größe des "Label" Textes.
        /// Der Text kann per Script bestimmt werden. Der Scriptkontext
        /// muss durch diese Methode <i>nicht</i> gesetzt sein.
        /// </summary>
        private SizeF GetMaxLabelSize(IGraphics g, string label, float winkel, StringFormat sf) {
            // Without a label template or a description, no space is reserved.
            if (String.IsNullOrEmpty(label) || this.KlassifizierungDescription == null)
                return SizeF.Empty;

            SizeF szMax = SizeF.Empty;

            // The graphics state is saved and restored around the transform change, so the
            // caller's transform is preserved even on exceptions.
            var gs = g.Save();
            try {
                if (this.Control != null)
                    g.Transform = this.CompositeTransform;

                // Measures the rest class too unless it is hidden, matching the bars that are
                // drawn.
                var list = (this.ShowRestklasse != ShowRestklasseModes.Hide ?
                                this.KlassifizierungDescription.GetEntriesIncludeRestklasse(true) as IEnumerable<ClassEntry> :
                                this.KlassifizierungDescription.Entries as IEnumerable<ClassEntry>);

                foreach (var entry in list) {
                    string text = this.GetLabelEvaluated(entry, label);
                    text = this.HandleTabstops(text, this.Font, sf);
                    var sz = RotatedTextPaint.MeasureString(g, text, this.Font, sf, winkel);
                    // The width and height maxima may come from different entries, so the result
                    // bounds every label.
                    szMax = SizeF.Max(szMax, sz);
                }

                return szMax;
            } finally {
                g.Restore(gs);
            }
        }

        private SizeF GetMaxLabelAboveSize(IGraphics g) {
            return this.GetMaxLabelSize(g, this.LabelsAbove, this.LabelsAboveAngle, sf_centerAligned);
        }

        private SizeF GetMaxLabelBelowSize(IGraphics g) {
            return this.GetMaxLabelSize(g, this.LabelsBelow, this.LabelsBelowAngle, sf_centerAligned);
        }
        /// <summary>
        /// Dieses Struct stellt die angenommenen Informationen über die Ausdehnung pro Element im Diagramm dar.
        /// </summary>
        protected struct Sizes {
            /// <summary> Maximale Ausdehnung auf der Y-Achse </summary>
            public int nMaxLine;

            /// <summary> Höhe einer Achseneinteilung in Pixel </summary>
            public float fLineHeight;

            /// <summary> Gesamthöhe des Diagramms </summary>
            public float fAllHeight;

            /// <summary> Oben Fuß des Diagramms			</summary>
            public float fDiagramTop;
            /// <summary> Unterer Fuß des Diagramms		</summary>
            public float fDiagramBottom;

            /// <summary> Anzahl der Balken im Diagramm </summary>
            public int nBars;

            /// <summary> Breite der Spalte für Balkendiagramm </summary>
            public float fSplitterX;

            /// <summary> Breite eines Balken		</summary>
            public float fBarWidth;

            /// <summary> Padding der Balken			</summary>
            public float fBarPadding;

            /// <summary> Gesamtbreite des Diagramms </summary>
            public float fLinesWidth;

            /// <summary> Breite der Ausdehnung der Balken und des linken Labels </summary>
            public float fAllWidth;

            /// <summary> Linke x-Koordinate des Diagramms </summary>
            public float fLeft;
        }

        /// <summary>
        /// Derives every extent from one base size, so font or height changes scale the whole
        /// diagram.
        /// </summary>
        private Sizes GetSizes(IGraphics g) {
            Sizes ret = new Sizes();

            // At a scale of 1, the (m_fScale - 1) offsets below are zero and the final
            // multiplications leave the sizes unchanged.
            float m_fScale = 1f;

            ret.nMaxLine = (int)this.Lines;

            // dieses Attribut muss unbedingt zuerst verwendet werden!
            float size = this.m_bFontInitialized ? this.m_font.Size : this.Location.Height / 15f;
            // The base size is the font size, or the element height divided by 15. Example: height
            // 300 gives 20, and LineScale 1.5 gives a line height of 30.
            ret.fLineHeight		= size * this.LineScale;
            ret.fAllHeight		= ret.nMaxLine * ret.fLineHeight;
            float fDiagramHeight = ret.fAllHeight;
            // One base size of extra height is reserved above the lines for the text at the top
            // scale line.
            ret.fAllHeight	   += size; // Platz für die Beschriftungen überschrift

            // Without a description, five bars are assumed so the element still has a size; the
            // rest class adds one more.
            ret.nBars = this.KlassifizierungDescription == null ? 5 : this.KlassifizierungDescription.Entries.Count;
            if (this.ShowRestklasse != ShowRestklasseModes.Hide)
                ret.nBars++;

            ret.fSplitterX		= this.GetMaxTextWidth(g) * m_fScale;
            // A continuous origin shrinks bars to a quarter width and drops the padding. Example:
            // size 10 and BarScale 1.5 give 15 wide bars with padding 3, so 4 bars span 4 * 18 + 3
            // = 75.
            ret.fBarWidth		= size * this.BarScale * (this.OriginIsKontinuierlich ? 0.25f : 1);
            ret.fBarPadding		= this.BarPadding && !this.OriginIsKontinuierlich ? ret.fBarWidth / 5 : 0f;
            ret.fLinesWidth 	= (ret.nBars * (ret.fBarWidth + ret.fBarPadding)) + ret.fBarPadding;
            ret.fAllWidth		= ret.fSplitterX + ret.fLinesWidth;

            SizeF szTop = this.GetMaxLabelAboveSize(g);
            ret.fAllHeight += szTop.Height;

            SizeF szBottom = this.GetMaxLabelBelowSize(g);
            ret.fAllHeight += szBottom.Height;

            // The widest above or below label is added to the total width.
            var labWidth = Math.Max(szTop.Width,szBottom.Width);
            ret.fAllWidth += labWidth;

            // Abstände berechnen
            ret.fDiagramTop		= this.Location.Bounds.Top + ret.fAllHeight * (m_fScale - 1) / 2 + szTop.Height + size / 2;
            // The diagram top lies below the above-labels plus half the base size; the bottom is
            // that top plus the scale-line height only.
            ret.fLeft			= this.Location.Bounds.Left + ret.fAllWidth * (m_fScale - 1) / 2;
            ret.fDiagramBottom	= ret.fDiagramTop + fDiagramHeight;

            // Endgültige Abmessungen skalieren
            ret.fAllWidth	*= m_fScale;
            ret.fAllHeight	*= m_fScale;

            return ret;
        }

        #region proposal of interval

        /// <summary>
        /// Aims at about five scale lines, with at least 1. Example: maximum 47 passes 9.4 to
        /// MathEx.GetNearestMoneySystemNumber.
        /// </summary>
        public uint GetProposedInterval() {
            int nMax = this.MaxBelegung;

            if (nMax > 0) {
                return (uint)Math.Max(1,MathEx.GetNearestMoneySystemNumber(nMax / 5.0));
            } else {
                // nur Einträge (ohne Statustiken)
                int nAvg = this.EstimatedAvgBelegung;
                if (nAvg > 0) {
                    return (uint)Math.Max(1,MathEx.GetNearestMoneySystemNumber(nAvg * 1.5 / 5.0));
                } else
                    return 20; // standard
            }
        }
        #endregion

        #region Labels

        /// <summary>
        /// Gibt an, ob '|' in den Beschriftungen als Tabstopp behandelt wird.
        /// </summary>
        public bool TreatPipesAsTabstops { get; set; } = true;

        public string LabelsAbove { get; set; } = null;
        public float LabelsAboveAngle { get; set; } = 0;
        public string LabelsBelow { get; set; } = null;
        public float LabelsBelowAngle { get; set; } = 0;

        /// <summary>
        /// Narrows bars to a quarter width and removes the padding between them.
        /// </summary>
        public bool OriginIsKontinuierlich { get; set; } = false;
        #endregion
    }
}
