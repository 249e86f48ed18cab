/*
 * Draws a classification legend as a grid of cells, one per class entry, placed along an X and a Y
 * axis by the entry's bounds: vector values supply both axes, and scalar values only the axis that
 * Orientation selects. Setting KlassifizierungDescription, Orientation or ShowOffeneKlassengrenzen
 * rebuilds two IntervallManager instances, one per axis, from the entries' bounds. Open bounds can
 * be closed with the overall minimum and maximum. Both layout and painting start from a cell size
 * that grows with the font, the scale factors and the measured box labels, multiplied by the
 * interval counts. GetCorrectedLocation adds room for axis captions and boundary labels, while
 * internalDrawContent puts the grid at the right of the viewport and paints cells, captions and
 * labels. Each paint clears the hit-test store and refills it with the cells it draws, whereas
 * tooltips recompute cell rectangles directly.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Common;
using BriveVik.Common.Graphics.Text;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Scripting;
using BriveVik.Common.Graphics;
using BriveVik.Classify;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting;
using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.BostonGridMatrixInternals;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions.BostonGrid;
using BriveVik.Drawing.Winforms;
using System.Linq;
using Special = BriveVik.WindowlessComponents.Special;
using Intervall = BriveVik.Maps.Analysis.LegendComponents.WindowlessControls.BostonGridMatrixInternals.IntervallManager.Intervall;
using GraphicsStateHelper = BriveVik.Drawing.GraphicsStateHelper;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Analysis.LegendComponents.WindowlessControls
{
    public partial class BostonGridMatrix : WindowlessComponent, BriveVik.WindowlessComponents.Special.Predefined.Decoration.IFixableLocation,
        BriveVik.WindowlessComponents.Special.Predefined.ITextualMultilineElement, ISubordinateComponent, BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse.ILegendEntryHitInfo, IHighlightableRegions
    {
        /// <summary>
        /// Selects which measured caption dimension AddAxisCaptionSpace adds. FontHeight adds
        /// caption heights as extra rows or columns. FontWidth widens the extent so that caption
        /// lengths fit. Layout combines both in separate passes.
        /// </summary>
        [Flags]
        public enum AxisCaptionSpaceParts
        {
            FontHeight = 1,
            FontWidth = 2,
        }

        /// <summary>
        /// Shared by every instance. Right-aligned, vertically centered and unwrapped, it draws Y
        /// boundary labels so that they end at the label column left of the grid.
        /// </summary>
        private static StringFormat sf_rightAligned;
        /// <summary>
        /// Used for X boundary labels, which are drawn rotated by 90 degrees, so left alignment
        /// makes each label start at the line below the grid.
        /// </summary>
        private static StringFormat sf_leftAligned;
        /// <summary>
        /// Centered format for box labels inside cells. It is static and ColumnSplitter.SetTabStops
        /// writes tab stops into it, so the last label template applied affects every instance that
        /// measures or draws with it.
        /// </summary>
        private static StringFormat s_sfCenter;
        /// <summary>
        /// For axis captions: NoClip and FitBlackBox let a caption that is longer than its band
        /// overhang it rather than being cut.
        /// </summary>
        private static StringFormat s_sfCenterNoClipNoBreak;

        /// <summary>
        /// Interval layout of the horizontal axis, rebuilt by UpdateIntervalle. Null while no
        /// description is set, and drawing is skipped in that case.
        /// </summary>
        private IntervallManager m_intervalleX;
        private IntervallManager m_intervalleY;

        /// <summary>
        /// True when any entry carries a VectorValue bound. It then shows labels on both axes and
        /// draws arrowed axis lines.
        /// </summary>
        private bool m_bZweidimensional;
        private bool m_bFixedLocation;
        private Brush m_textBrush = SystemBrushes.WindowText;
        /// <summary>
        /// Extra spacing as a fraction of Font.Size. It scales the base cell size by (1 +
        /// LineSpacing) and widens the gap between the grid and the labels when no axis caption is
        /// shown.
        /// </summary>
        float m_fLineSpacing;

        /// <summary>
        /// Evaluates the BoxLabel template per entry. Its context provider is set just before each
        /// evaluation and cleared afterwards.
        /// </summary>
        private ScriptingSupport _scriptingSupport = new ScriptingSupport();

        /// <summary>
        /// Lazily created by the EntryHitInfoManager property. It holds the rectangles of the cells
        /// drawn by the last paint.
        /// </summary>
        private EntryHitInfoManager _hitInfoMgr;

        public bool TreatPipesAsTabstops { get; set; } = true;

        private bool m_bUsedScaledFields;
        /// <summary>
        /// Template placeholder used both by the default box label and by the label built for old
        /// files that only stored ShowBelegung.
        /// </summary>
        public static string BelegungMakro = "{Anzahl}";
        public static string DefaultBelegungLabel = BelegungMakro;

        private bool m_bShowKlassengrenzen = true;
        private bool m_bShowOffeneKlassengrenzen = true;
        private bool m_bShowBezeichnung = false;
        private bool m_bShowNonemptyOnly = false;
        private Orientation m_orientation = Orientation.Vertical;
        private SortOrder m_sortOrder = SortOrder.Ascending;
        Font _font = new Font("Arial", 10);
        private string m_BoxLabel = DefaultBelegungLabel;

        /// <summary>
        /// Base cell width in multiples of Font.Size, kept between MinimumCellSizeScale and
        /// MaximumCellSizeScale by the property setter.
        /// </summary>
        private float m_fCellSizeScaleX = DefaultCellSizeScale;
        private float m_fCellSizeScaleY = DefaultCellSizeScale;

        public const float DefaultCellSizeScale = 2f;
        public const float MinimumCellSizeScale = 0.1f;
        public const float MaximumCellSizeScale = 10f;
        public const float OldDefaultCellSizeScale = 1.5f;

        private Brush m_matrixBackgroundBrush = Brushes.Transparent;
        private Brush m_neutralBrush = DiagramLegendDefaults.DefaultNeutralBrush;

        static BostonGridMatrix()
        {
            // Each format is cloned from GenericTypographic so that changing alignment or flags
            // leaves the shared system instance untouched.
            sf_rightAligned = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf_rightAligned.Alignment = StringAlignment.Far;
            sf_rightAligned.LineAlignment = StringAlignment.Center;
            sf_rightAligned.FormatFlags |= StringFormatFlags.NoWrap;

            sf_leftAligned = (StringFormat)StringFormat.GenericTypographic.Clone();
            sf_leftAligned.Alignment = StringAlignment.Near;
            sf_leftAligned.LineAlignment = StringAlignment.Center;
            sf_leftAligned.FormatFlags |= StringFormatFlags.NoWrap;

            s_sfCenter = (StringFormat)StringFormat.GenericTypographic.Clone();
            s_sfCenter.Alignment = StringAlignment.Center;
            s_sfCenter.LineAlignment = StringAlignment.Center;
            s_sfCenter.FormatFlags |= StringFormatFlags.NoWrap;

            s_sfCenterNoClipNoBreak = (StringFormat)StringFormat.GenericTypographic.Clone();
            s_sfCenterNoClipNoBreak.Alignment = StringAlignment.Center;
            s_sfCenterNoClipNoBreak.LineAlignment = StringAlignment.Center;
            s_sfCenterNoClipNoBreak.FormatFlags |= StringFormatFlags.NoWrap;
            s_sfCenterNoClipNoBreak.FormatFlags |= StringFormatFlags.NoClip;
            s_sfCenterNoClipNoBreak.FormatFlags |= StringFormatFlags.FitBlackBox;

        }

        public BostonGridMatrix()
        {
        }

        #region BaseClass Helper Elements like Interval Calculation

        /// <summary>
        /// A discrete entry occupies a single value on each axis, so it uses the same value as both
        /// lower and upper bound.
        /// </summary>
        private RectangleF GetCellRect(RectangleF gridBounds, DiscreteClassEntry we)
        {
            return GetCellRect(gridBounds, we.Value as IComparable, we.Value as IComparable);
        }

        private RectangleF GetCellRect(RectangleF gridBounds, IntervalClassEntry we)
        {
            return GetCellRect(gridBounds, we.From as IComparable, we.To as IComparable);
        }

        /// <summary>
        /// Maps an entry's bounds to a rectangle inside gridBounds. Each bound is split into an X
        /// and a Y part, each axis manager gives the position range, and Descending sort mirrors
        /// both ranges. Y is measured upward from the grid bottom, so the height comes out negative
        /// before normalization. Example: Left 10, Width 100, X AnteilVon 0.25 and AnteilBis 0.5
        /// give X 35 and width 25. Bottom 200, Height 100, Y AnteilVon 0 and AnteilBis 0.5 give Y
        /// 200 and height −50, which normalizes to Y 150 and height 50.
        /// </summary>
        private RectangleF GetCellRect(RectangleF gridBounds, IComparable von, IComparable bis)
        {
            var vonX = Dim1ValueSelector(von, Orientation);
            var vonY = Dim2ValueSelector(von, Orientation);
            var bisX = Dim1ValueSelector(bis, Orientation);
            var bisY = Dim2ValueSelector(bis, Orientation);

            var rngX = m_intervalleX.GetRange(vonX, bisX, this.UseScaledFields);
            var rngY = m_intervalleY.GetRange(vonY, bisY, this.UseScaledFields);

            // Inversion happens here at draw time instead of in the managers, which is why
            // changing SortOrder only needs a relayout and no interval rebuild.
            if (SortOrder == SortOrder.Descending)
            {
                rngX = rngX.GetInverted();
                rngY = rngY.GetInverted();
            }
            RectangleF rc;
            rc = new RectangleF();
            rc.X = gridBounds.Left + rngX.AnteilVon * gridBounds.Width;
            rc.Y = gridBounds.Bottom - rngY.AnteilVon * gridBounds.Height;

            rc.Width = (rngX.AnteilBis - rngX.AnteilVon) * gridBounds.Width;
            rc.Height = -(rngY.AnteilBis - rngY.AnteilVon) * gridBounds.Height;
            rc = rc.GetNormalized();

            return rc;
        }

        /// <summary>
        /// X part of a value. A VectorValue gives its ValueX. A scalar counts for X only in
        /// Horizontal orientation and otherwise yields null, so a vertical one-dimensional legend
        /// has no X values at all.
        /// </summary>
        private static IComparable Dim1ValueSelector(IComparable obj, Orientation oriantation)
        {
            if (obj is VectorValue bgdv)
                return bgdv.ValueX;
            else
                return oriantation == Orientation.Horizontal ? obj : null;
        }

        /// <summary>
        /// Mirror of Dim1ValueSelector for the Y part: a scalar lands on Y only in Vertical
        /// orientation.
        /// </summary>
        private static IComparable Dim2ValueSelector(IComparable obj, Orientation oriantation)
        {
            if (obj is VectorValue bgdv)
                return bgdv.ValueY;
            else
                return oriantation == Orientation.Vertical ? obj : null;
        }

        /// <summary>
        /// Returns whichever argument wins for the sign of compareResult, ignoring nulls: −1 picks
        /// the smaller and +1 the larger. Example: a 5, b 3, −1 gives Sign(1) ≠ −1, so it returns
        /// 3. With equal values it returns b.
        /// </summary>
        private static IComparable GetMinMax(IComparable a, IComparable b, int compareResult)
        {
            if (b == null) return a;
            if (a == null) return b;
            if (Math.Sign(a.CompareTo(b)) != Math.Sign(compareResult)) return b;
            return a;
        }

        /// <summary>
        /// Overall extent on one axis: starts from the projected statistics minimum and maximum,
        /// then widens by every non-null entry bound, so entries outside the statistics still fit.
        /// </summary>
        private (IComparable min, IComparable max) GetRealMinMax(Func<IComparable, Orientation, IComparable> valueSelector)
        {
            IComparable min = valueSelector(KlassifizierungDescription.Statistics?.Minimum as IComparable, Orientation);
            IComparable max = valueSelector(KlassifizierungDescription.Statistics?.Maximum as IComparable, Orientation);

            foreach (ClassEntry entry in KlassifizierungDescription.Entries)
            {
                Intervall intervall = ToIntervall(entry, valueSelector);
                if (intervall == null) continue;

                min = GetMinMax(min, intervall.Von, -1);
                min = GetMinMax(min, intervall.Bis, -1);

                max = GetMinMax(max, intervall.Von, +1);
                max = GetMinMax(max, intervall.Bis, +1);
            }

            return (min, max);
        }

        /// <summary>
        /// Clears the manager and adds one interval per interval or discrete entry. Open bounds are
        /// closed by ApplyMinMax using the extent from GetRealMinMax. The two-dimensional flag is
        /// recomputed from scratch on each call.
        /// </summary>
        private void FillIntervallManager(IntervallManager im, Func<IComparable, Orientation, IComparable> valueSelector)
        {
            im.Clear();
            m_bZweidimensional = false;
            bool bMincheckFailed = false;

            var compartors = GetRealMinMax(valueSelector);

            foreach (ClassEntry entry in KlassifizierungDescription.Entries)
            {
                Intervall intervall = ToIntervall(entry, valueSelector);
                if (intervall == null) continue;

                // Tracks an interval whose bounds were both null before ApplyMinMax. The assertion
                // below expects the manager to hold at most one interval in that case.
                bMincheckFailed |= (intervall.Von == null) && (intervall.Bis == null);

                ApplyMinMax(intervall, compartors.min, compartors.max);

                this.m_bZweidimensional |= IsZweidimensional(entry);

                // ToIntervall returns null for entry types other than interval or discrete; those
                // entries get no interval and are skipped above.
                if (intervall != null)
                {
                    im.AddIntervall(intervall);
                }
            }

            TraceHelper.Assert(!bMincheckFailed || im.Intervalle.Count() <= 1);
        }

        /// <summary>
        /// Replaces a null (open) lower or upper bound with the overall minimum or maximum, but
        /// only while ShowOffeneKlassengrenzen is on; otherwise open bounds stay null. The result
        /// must still be ordered lower ≤ upper.
        /// </summary>
        private void ApplyMinMax(Intervall intervall, IComparable compMin, IComparable compMax)
        {
            if (!ShowOffeneKlassengrenzen)
            {
                return;
            }

            if (intervall.Von == null && compMin != null)
            {
                intervall.Von = compMin;
            }
            if (intervall.Bis == null && compMax != null)
            {
                intervall.Bis = compMax;
            }

            TraceHelper.Assert(intervall.Von == null || intervall.Bis == null || intervall.Von.CompareTo(intervall.Bis) <= 0);
        }

        /// <summary>
        /// Projects an entry onto one axis. Interval entries keep their projected From and To. A
        /// discrete value becomes a single-value interval, or a both-null interval when it has no
        /// part on this axis. Any other entry type gives null and is skipped by callers.
        /// </summary>
        private Intervall ToIntervall(ClassEntry entry, Func<IComparable, Orientation, IComparable> valueSelector)
        {
            IntervalClassEntry ice = entry as IntervalClassEntry;
            DiscreteClassEntry dce = entry as DiscreteClassEntry;

            if (ice != null)
            {
                var from = valueSelector(ice.From as IComparable, this.Orientation);
                var to = valueSelector(ice.To as IComparable, this.Orientation);

                return IntervallManager.ToIntervall(from, to);
            }
            else if (dce != null)
            {
                var value = valueSelector(dce.Value as IComparable, this.Orientation);
                if (value != null)
                {
                    return IntervallManager.ToIntervall(value);
                }
                else
                {
                    return IntervallManager.ToIntervall(null, null);
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// An entry counts as two-dimensional when any of its bounds is a VectorValue, regardless
        /// of orientation.
        /// </summary>
        private static bool IsZweidimensional(LegendDescriptions.ClassEntry entry)
        {
            IntervalClassEntry ice = entry as IntervalClassEntry;
            DiscreteClassEntry dce = entry as DiscreteClassEntry;

            if (ice != null)
            {
                return ice.From is VectorValue || ice.To is VectorValue;
            }
            else if (dce != null)
            {
                return dce.Value is VectorValue;
            }

            return false;
        }

        /// <summary>
        /// Rebuilds both axis managers. Minimum and Maximum come from the description statistics
        /// projected onto each axis; the managers are then filled from the entries. Callers must
        /// run this after any change to the description, orientation or open-bound setting.
        /// </summary>
        private void UpdateIntervalle()
        {
            if (KlassifizierungDescription == null)
            {
                m_intervalleX = null;
                m_intervalleY = null;
                return;
            }

            m_intervalleX = new IntervallManager();
            m_intervalleX.Minimum = Dim1ValueSelector(KlassifizierungDescription.Statistics?.Minimum as IComparable, this.Orientation);
            m_intervalleX.Maximum = Dim1ValueSelector(KlassifizierungDescription.Statistics?.Maximum as IComparable, this.Orientation);
            FillIntervallManager(m_intervalleX, Dim1ValueSelector);


            m_intervalleY = new IntervallManager();
            m_intervalleY.Minimum = Dim2ValueSelector(KlassifizierungDescription.Statistics?.Minimum as IComparable, this.Orientation);
            m_intervalleY.Maximum = Dim2ValueSelector(KlassifizierungDescription.Statistics?.Maximum as IComparable, this.Orientation);
            FillIntervallManager(m_intervalleY, Dim2ValueSelector);
        }

        /// <summary>
        /// Derives the axis captions from DataDescription. With the delimiter present, the first
        /// part labels X and the second labels Y. With one part, it labels only the axis that
        /// carries scalar values: Y when Vertical, X when Horizontal.
        /// </summary>
        private void UpdateAxisLabels()
        {
            var descr = KlassifizierungDescription?.DataDescription;
            if (descr == null)
            {
                XAxisLabel = null;
                YAxisLabel = null;
            }
            else
            {
                var dataDescriptions = descr.Split(BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal.BostonGridAnalysisLegendDescriptionProvider.DataDescriptionDelimiter);

                if (dataDescriptions.Length > 1)
                {
                    XAxisLabel = dataDescriptions[0];
                    YAxisLabel = dataDescriptions[1];
                }
                else
                {
                    XAxisLabel = Orientation == Orientation.Vertical ? null : dataDescriptions[0];
                    YAxisLabel = Orientation == Orientation.Horizontal ? null : dataDescriptions[0];
                }

            }
        }

        #endregion

        #region Public Properties

        public bool FixLocation
        {
            get { return m_bFixedLocation; }
            set { m_bFixedLocation = value; }
        }

        /// <summary>
        /// Compatibility default for files without BelegungLabel: a true ShowBelegung attribute
        /// yields the count placeholder followed by a newline and the localized word, otherwise an
        /// empty label.
        /// </summary>
        public static string GetOldVersionBelegung(LTXmlReaderHelper ltReader)
        {
            bool bBelegung = ltReader.GetAttribute("ShowBelegung", false);
            if (!bBelegung)
                return string.Empty;
            else
                return $"{BelegungMakro}\n{WindowlessControls_Resources.Faelle}";
        }


        /// <summary>
        /// Attributes are read before the base elements. BoxLabel's setter triggers a relayout. The
        /// cell scale defaults are the current values, and an out-of-range stored scale makes the
        /// setter throw.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper ltReader = new LTXmlReaderHelper(reader);

            this.BoxLabel = ltReader.GetAttribute("BelegungLabel", GetOldVersionBelegung(ltReader));
            this.ShowKlassengrenzen = ltReader.GetAttribute("ShowKlassengrenzen", true);
            this.ShowBezeichnung = ltReader.GetAttribute("ShowBezeichnung", false);
            this.ShowNonemptyOnly = ltReader.GetAttribute("ShowNonemptyOnly", false);

            this.CellSizeScaleX = ltReader.GetAttribute("CellSizeScaleX", this.CellSizeScaleX);

            this.CellSizeScaleY = ltReader.GetAttribute("CellSizeScaleY", this.CellSizeScaleY);

            ltReader.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        /// <summary>
        /// Writes the same attributes ReadXml reads, then delegates the element content to the base
        /// class.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper ltWriter = new LTXmlWriterHelper(writer);

            ltWriter.WriteAttributeString("BelegungLabel", this.BoxLabel);
            ltWriter.WriteAttributeString("ShowKlassengrenzen", this.ShowKlassengrenzen);
            ltWriter.WriteAttributeString("ShowBezeichnung", this.ShowBezeichnung);
            ltWriter.WriteAttributeString("ShowNonemptyOnly", this.ShowNonemptyOnly);

            ltWriter.WriteAttributeString("CellSizeScaleX", this.CellSizeScaleX);
            ltWriter.WriteAttributeString("CellSizeScaleY", this.CellSizeScaleY);

            ltWriter.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }

        #endregion

        #region Properties

        // Anteil der Font.Size als 'LineSpacing'
        public float LineSpacing
        {
            // Not validated; a value of −1 would make the base cell size zero in GetCellSize.
            get { return m_fLineSpacing; }
            set { m_fLineSpacing = value; }
        }

        public Brush TextBrush
        {
            get { return m_textBrush; }
            set { m_textBrush = value; }
        }

        #endregion



        #region Tooltip Support

        /// <summary>
        /// Hit test for tooltips. It rebuilds the grid bounds under the composite transform so that
        /// they match the painted layout, then returns the first entry whose cell contains the
        /// point. Entries that are neither interval nor discrete keep an empty rectangle and never
        /// match.
        /// </summary>
        private LegendDescriptions.ClassEntry GetIntervalEntryAt(PointF pt)
        {
            if (KlassifizierungDescription == null) return null;

            RectangleF rc = RectangleF.Empty;

            using (IGraphics g = CreateGraphics())
            {
                g.Transform = CompositeTransform;
                rc = GetGridBounds(g, false);
            }


            foreach (ClassEntry d in KlassifizierungDescription.Entries)
            {
                IntervalClassEntry ice = d is IntervalClassEntry i ? i : null;
                DiscreteClassEntry dce = d is DiscreteClassEntry dc ? dc : null;

                RectangleF frtCell = RectangleF.Empty;

                if (ice != null)
                {
                    frtCell = GetCellRect(rc, ice);
                }
                else if (dce != null)
                {
                    frtCell = GetCellRect(rc, dce);
                }

                if (frtCell.Contains(pt))
                {
                    return d;
                }
            }

            return null;
        }

        /// <summary>
        /// Position of the hit entry in the description's entry sequence, or −1 when no cell
        /// contains the point.
        /// </summary>
        public int GetCommonIndex(PointF pt)
        {
            var entry = GetIntervalEntryAt(pt);
            if (entry == null)
            {
                return -1;
            }
            else
            {
                return KlassifizierungDescription.Entries.ToList().IndexOf(entry);
            }
        }

        public string GetTooltip(PointF pt)
        {
            var entry = GetIntervalEntryAt(pt);
            if (entry == null)
            {
                return null;
            }
            else
            {
                return entry.Label;
            }
        }

        public IWerteklasseEntryContextProvider WerteklasseEntryContextProvider { get; set; }

        /// <summary>
        /// Created on first use so that hit queries before the first paint still have a store to
        /// ask, which is empty at that point.
        /// </summary>
        private EntryHitInfoManager EntryHitInfoManager
        {
            get
            {
                if (_hitInfoMgr == null)
                {
                    _hitInfoMgr = new EntryHitInfoManager();
                }

                return _hitInfoMgr;
            }
        }


        /// <summary>
        /// Answers from the rectangles recorded during the last paint, not from a fresh layout.
        /// </summary>
        LegendBuilderHitInfo BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse.ILegendEntryHitInfo.GetHitInfosForPoint(PointF pt)
        {
            return this.EntryHitInfoManager.GetHitInfo(pt);
        }

        IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
        {
            return ((IHighlightableRegions)this.EntryHitInfoManager).GetHighlightableRegions();
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Boundary text for one axis value: empty when boundaries are hidden or the value is null.
        /// Otherwise it uses the converter if it can produce strings, else ToString.
        /// </summary>
        private string FormatAxisLabel(object obj, TypeConverter c)
        {
            if (!ShowKlassengrenzen) return String.Empty;
            if (obj == null) return String.Empty;

            if (c != null && c.CanConvertTo(typeof(string)))
            {
                return c.ConvertToString(obj);
            }
            else
            {
                return obj.ToString();
            }
        }

        /// <summary>
        /// Gives cells without area a visible size in scaled mode. gap is 5 pixels at 96 dpi
        /// converted to local units, so 10 device pixels at 192 dpi. A zero-height cell is grown by
        /// half the gap above and below, and a zero-width cell likewise sideways. The result is
        /// clipped to the grid. Without scaled mode a zero-size cell stays zero-size and drawing
        /// skips it.
        /// </summary>
        private RectangleF HandleDiscreteEntryRect(RectangleF frtCell, RectangleF clip, float dpi)
        {
            if (UseScaledFields || frtCell.Width <= 0 || frtCell.Height <= 0)
            {
                float gap = InverseCompositeTransform.TransformSize(5 * dpi / 96);

                if (this.UseScaledFields && frtCell.Width > 0 && frtCell.Height == 0)
                {
                    frtCell.Inflate(0, gap / 2);
                }

                if (this.UseScaledFields && frtCell.Height > 0 && frtCell.Width == 0)
                {
                    frtCell.Inflate(gap / 2, 0);
                }

                frtCell.Intersect(clip);
            }

            return frtCell;
        }

        /// <summary>
        /// For vector data the description's formatter holds one converter per axis; scalar data
        /// uses the single converter for both axes.
        /// </summary>
        private TypeConverter GetTypeConverterX()
        {
            var converter = KlassifizierungDescription.GetTypeConverter();

            if (converter is VectorFormatter vConverter)
            {
                return vConverter.ConverterX;
            }

            return converter;
        }

        private TypeConverter GetTypeConverterY()
        {
            var converter = KlassifizierungDescription.GetTypeConverter();

            if (converter is VectorFormatter vConverter)
            {
                return vConverter.ConverterY;
            }

            return converter;
        }

        /// <summary>
        /// Paint order matters: hit info is cleared first, then background, cells, axis captions,
        /// boundary labels, outline and axes. Captions move fLabelsTop and fLabelsRight outward, so
        /// labels must be placed after them. Early returns leave the hit store empty.
        /// </summary>
        protected override void internalDrawContent(BriveVik.WindowlessComponents.PaintArgs e)
        {
            EntryHitInfoManager.Clear();

            if (this.KlassifizierungDescription == null || this.Initializing) return;

            if (m_intervalleX == null || m_intervalleY == null) return;

            // Width 0 gives the thinnest line the device draws, independent of the transform
            // scale.
            Pen penLines = new Pen(ForeColor, 0);

            penLines.StartCap = LineCap.Flat;
            penLines.EndCap = LineCap.Flat;

            bool bColorLegend = true;

            RectangleF rc = GetGridBounds(e.Graphics, false);

            // legacy option -> better use the None/TransparentBrush for the matrix
            EditedFeature editedBg = this.KlassifizierungDescription.GetEditedFeature(EditedFeature.Nothing);
            // The matrix background is filled only when the description flags its background as
            // edited; otherwise the fill is transparent.
            Brush bgOrig = Brushes.Transparent;

            if ((editedBg & EditedFeature.Bg) == EditedFeature.Bg)
            {
                bgOrig = this.MatrixBackgroundBrush;
            }

            if (bgOrig != null)
            {
                e.Graphics.FillRectangle(bgOrig, rc);
            }

            foreach (ClassEntry entry in KlassifizierungDescription.Entries)
            {
                InternalDrawEntry(e.Graphics, rc, penLines, entry, ref bColorLegend);
            }

            // Start positions of the label bands: just below the grid for X labels and just left
            // of it for Y labels, before the captions push them further out.
            float fLabelsTop = rc.Bottom;
            float fLabelsRight = rc.Left;

            InternalDrawXAxisDescription(e.Graphics, rc, ref fLabelsTop);
            InternalDrawYAxisDescription(e.Graphics, rc, ref fLabelsRight);

            MultiTextOutput mto = new MultiTextOutput();

            TypeConverter converter = GetTypeConverterX();

            foreach (var intervall in m_intervalleX.Intervalle)
            {
                InternalDrawXAxisLabel(mto, intervall, rc, fLabelsTop, converter);
            }

            // X labels are collected first and drawn in one pass rotated by 90 degrees, so they
            // run downward from fLabelsTop.
            mto.Draw(e.Graphics, Font, TextBrush, sf_leftAligned, +90);

            mto.Clear();

            converter = GetTypeConverterY();

            foreach (var intervall in m_intervalleY.Intervalle)
            {
                InternalDrawYAxisLabel(mto, intervall, rc, fLabelsRight, converter);
            }
            mto.Draw(e.Graphics, Font, TextBrush, sf_rightAligned, 0);

            // Stays true only when every drawn cell was a plain color fill; cells drawn as symbols
            // already draw their own inner lines.
            if (bColorLegend)
            {
                e.Graphics.DrawRectangle(penLines, rc.Left, rc.Top, rc.Width, rc.Height);
            }

            // Axis arrows are 2 device units wide, converted to local units. PreparePenInplace
            // adapts the pen so that the arrow caps suit this width.
            if (m_bZweidimensional)
            {
                float barWidth = InverseCompositeTransform.TransformSize(2);

                penLines.Width = barWidth;
                penLines.EndCap = LineCap.ArrowAnchor;
                WideLineCapSupport.PreparePenInplace(e.Graphics.DrawingFactory, penLines, 3);


                e.Graphics.DrawLine(penLines, rc.Left, rc.Bottom, rc.Left, rc.Top);
                e.Graphics.DrawLine(penLines, rc.Left, rc.Bottom, rc.Right, rc.Bottom);
            }
            penLines.Dispose();
        }

        /// <summary>
        /// Draws one cell. The rectangle is computed and fixed for zero size, empty cells and (when
        /// ShowNonemptyOnly) unhit cells are skipped, and the brush is chosen. The cell is then
        /// filled or the entry symbol drawn inside it, the hit rectangle is recorded, and the box
        /// label goes on top. isColorLegend is cleared when a symbol is drawn.
        /// </summary>
        private void InternalDrawEntry(IGraphics g, RectangleF frtGrid, Pen penLines, ClassEntry entry, ref bool isColorLegend)
        {
            IntervalClassEntry ice = entry is IntervalClassEntry i ? i : null;
            DiscreteClassEntry dce = entry is DiscreteClassEntry dc ? dc : null;

            RectangleF frtCell = RectangleF.Empty;

            if (ice != null)
            {
                frtCell = GetCellRect(frtGrid, ice);
            }
            else if (dce != null)
            {
                frtCell = GetCellRect(frtGrid, dce);
            }

            frtCell = HandleDiscreteEntryRect(frtCell, frtGrid, g.DpiY);

            if(frtCell.IsEmpty)
            {
                return;
            }

            // −1 means the entry has no statistics. Such entries get no box label and are hidden
            // under ShowNonemptyOnly.
            int hitCount = entry.Statistics?.HitCount ?? -1;

            if (m_bShowNonemptyOnly && hitCount <= 0)
            {
                return;
            }

            // Fallback chain: the entry's own brush, then the description default (only in
            // UseAnalysisSettingIfUniform mode), then NeutralBrush.
            Brush bgOrig = entry?.Display?.Brush;

            if (bgOrig == null && this.UniformAspectDisplayMode == UniformAspectDisplayModes.UseAnalysisSettingIfUniform)
            {
                bgOrig = this.KlassifizierungDescription.DisplayDefaults?.Brush;
            }

            if (bgOrig == null)
            {
                bgOrig = NeutralBrush;
            }

            // For PDF output the cell grows by one device unit, derived from the X scale of the
            // transform, so that neighbouring fills overlap. Because the flag is static it affects
            // every instance.
            if(UsingPdfConverter)
            {
                if(g != null)
                {
                    frtCell.Height += 1 / g.Transform.Elements[0];
                    frtCell.Width += 1 / g.Transform.Elements[0];
                }
            }

            bool hasCustomTag = entry?.Display?.CustomTag != null;

            if (bgOrig != null && !hasCustomTag)
            {
                using (var pbc = new PrepareBrushInplaceScope(bgOrig))
                {
                    pbc.PrepareForDrawing(g, frtCell);

                    g.FillRectangle(pbc.Brush, frtCell);
                }
            }
            else if(entry?.Display != null)
            {
                // A custom tag means the entry draws its own symbol. The chosen brush is swapped
                // into the display only for this call and then restored, so the entry's stored
                // settings stay unchanged.
                using (Pen pen = new Pen(this.TextBrush, 0))
                {
                    Brush saved = entry.Display?.Brush;
                    entry.Display.Brush = bgOrig;
                    entry.DrawEntryAligned(GetDrawClassEntryArgs(g, frtCell, pen));
                    entry.Display.Brush = saved;
                }
                isColorLegend = false;

                // Separator lines are drawn only along an axis that has more than one interval; a
                // single row or column needs no inner edges.
                if (m_intervalleY.Intervalle.Count() > 1)
                {
                    g.DrawLine(penLines, frtCell.Left, frtCell.Top, frtCell.Right, frtCell.Top);
                    g.DrawLine(penLines, frtCell.Left, frtCell.Bottom, frtCell.Right, frtCell.Bottom);
                }

                if (m_intervalleX.Intervalle.Count() > 1)
                {
                    g.DrawLine(penLines, frtCell.Left, frtCell.Top, frtCell.Left, frtCell.Bottom);
                    g.DrawLine(penLines, frtCell.Right, frtCell.Top, frtCell.Right, frtCell.Bottom);
                }
            }
            // Recorded even for symbol cells, so hit tests cover the whole cell rather than the
            // symbol alone.
            this.EntryHitInfoManager.Add(frtCell, new BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse.LegendBuilderHitInfo(this.KlassifizierungDescription, entry));

            if (!string.IsNullOrWhiteSpace(this.BoxLabel) && hitCount >= 0)
            {
                string text = GetBoxLabelEvaluated(entry);
                // Tab stops are set from the raw template so that columns line up across cells.
                // GetBoxLabelEvaluated has already turned pipes into tabs.
                if (TreatPipesAsTabstops)
                {
                    BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting.ColumnSplitter.SetTabStops(this.BoxLabel, this.Font, s_sfCenter);
                }

                TextPaint.Draw(g, text, Font, TextBrush, frtCell, s_sfCenter);
            }
        }


        /// <summary>
        /// The symbol is centered in the cell, limited to 80% of the cell in each direction, and
        /// adapts its height. Example: a 30 × 20 cell allows at most 24 × 16.
        /// </summary>
        private static DrawClassEntryArgs GetDrawClassEntryArgs(IGraphics g, RectangleF frtCell, Pen pen)
        {
            DrawClassEntryArgs args = new DrawClassEntryArgs();

            args.Graphics = g;

            args.Anchor = Anchor.None;

            args.Location = frtCell.Center;

            args.MaxAvailableSize = new SizeF(frtCell.Width * 0.8f, frtCell.Height * 0.8f);

            args.Pen = pen;

            args.SizeAdaption = SizeAdaption.AdaptHeight;

            return args;
        }

        /// <summary>
        /// A one-dimensional vertical legend stacks all cells in a single column, so X labels would
        /// carry nothing.
        /// </summary>
        private bool HideXAxisLabels
        {
            get
            {
                return !m_bZweidimensional && Orientation == Orientation.Vertical;
            }
        }

        /// <summary>
        /// Places X labels for one interval. Bounds with distinct objects (the != compares
        /// references, as both sides are IComparable) get labels at the left and right cell edges.
        /// Otherwise the single value becomes a caption centered under the cell, and the entry name
        /// can be appended below it. Example: ascending, Left 0, Width 100, range 0.2 to 0.4 puts
        /// labels at x 20 and x 40 and any caption at x 30.
        /// </summary>
        private void InternalDrawXAxisLabel(MultiTextOutput mto, Intervall intervall, RectangleF frtGrid, float fLabelsTop, TypeConverter converter)
        {
            if (HideXAxisLabels) return;

            var rng = m_intervalleX.GetRange(intervall.Von, intervall.Bis, this.UseScaledFields);

            if (SortOrder == SortOrder.Descending)
            {
                rng = rng.GetInverted();
            }

            float fVon = frtGrid.Left + rng.AnteilVon * frtGrid.Width;
            float fBis = frtGrid.Left + rng.AnteilBis * frtGrid.Width;

            IComparable obj = intervall.Von;

            string draw = String.Empty;

            if (obj != null)
            {
                draw = FormatAxisLabel(obj, converter);
            }

            string caption = null;

            // Both edges are labelled for every interval, so shared edges of adjacent intervals
            // receive a label from each side.
            if (intervall.Von != intervall.Bis && ShowKlassengrenzen)
            {
                PointF pt = new PointF(fVon, fLabelsTop);

                mto.Add(draw, pt);

                obj = intervall.Bis;
                draw = String.Empty;

                if (obj != null)
                {
                    draw = FormatAxisLabel(obj, converter);
                }

                pt = new PointF(fBis, fLabelsTop);

                mto.Add(draw, pt);
            }
            else if (this.ShowKlassengrenzen)
            {
                caption = draw;
            }

            if (ShowBezeichnung)
            {
                caption = AppendNewline(caption, GetEntryFor(intervall, Dim1ValueSelector)?.Label ?? String.Empty);
            }

            if (!string.IsNullOrEmpty(caption))
            {
                PointF pt = new PointF((fBis + fVon) / 2, fLabelsTop);

                mto.Add(caption, pt);
            }
        }

        /// <summary>
        /// A one-dimensional horizontal legend lays all cells out in a single row, so Y labels
        /// would carry nothing.
        /// </summary>
        private bool HideYAxisLabels
        {
            get
            {
                return !m_bZweidimensional && Orientation == Orientation.Horizontal;
            }
        }

        /// <summary>
        /// Same scheme as InternalDrawXAxisLabel turned upright: positions run up from the grid
        /// bottom, so fVon lies below fBis. Labels are right-aligned at fLabelsRight.
        /// </summary>
        private void InternalDrawYAxisLabel(MultiTextOutput mto, Intervall intervall, RectangleF frtGrid, float fLabelsRight, TypeConverter converter)
        {
            if (HideYAxisLabels) return;

            var rng = m_intervalleY.GetRange(intervall.Von, intervall.Bis, this.UseScaledFields);

            if (SortOrder == SortOrder.Descending)
            {
                rng = rng.GetInverted();
            }

            float fVon = frtGrid.Bottom - rng.AnteilVon * frtGrid.Height;
            float fBis = frtGrid.Bottom - rng.AnteilBis * frtGrid.Height;

            IComparable obj = intervall.Von;

            string draw = String.Empty;

            if (obj != null)
            {
                draw = FormatAxisLabel(obj, converter);
            }

            string caption = null;

            if (intervall.Von != intervall.Bis && ShowKlassengrenzen)
            {
                PointF pt = new PointF(fLabelsRight, fVon);

                mto.Add(draw, pt);

                obj = intervall.Bis;
                draw = String.Empty;

                if (obj != null)
                {
                    draw = FormatAxisLabel(obj, converter);
                }

                pt = new PointF(fLabelsRight, fBis);

                mto.Add(draw, pt);
            }
            else if (this.ShowKlassengrenzen)
            {
                caption = draw;
            }

            if (ShowBezeichnung)
            {
                caption = AppendNewline(caption, GetEntryFor(intervall, Dim2ValueSelector)?.Label ?? String.Empty);
            }

            if (!string.IsNullOrEmpty(caption))
            {
                PointF pt = new PointF(fLabelsRight, (fBis + fVon) / 2);

                mto.Add(caption, pt);
            }
        }

        /// <summary>
        /// With a caption, a band 1.2 font heights tall is reserved under the grid and the caption
        /// is centered in it. Without one, a gap of (0.5 + LineSpacing) × Font.Size is left, e.g.
        /// 10 × 0.7 = 7 for size 10 and spacing 0.2.
        /// </summary>
        private void InternalDrawXAxisDescription(IGraphics g, RectangleF frtGrid, ref float fLabelsTop)
        {
            if (this.ShowAxisCaptions && !string.IsNullOrEmpty(XAxisLabel))
            {
                RectangleF captionRect = new RectangleF(frtGrid.Left, frtGrid.Bottom, frtGrid.Width, (Font.Height * 1.2f));

                fLabelsTop += captionRect.Height;

                TextPaint.Draw(g, this.XAxisLabel, Font, TextBrush, captionRect, s_sfCenterNoClipNoBreak);
            }
            else
            {
                fLabelsTop += (0.5f + LineSpacing) * Font.Size;
            }
        }

        /// <summary>
        /// The caption band lies left of the grid, 1.2 font heights wide. Text is drawn with the
        /// transform rotated 90 degrees about the band center and the band rotated along with it,
        /// so the caption runs vertically.
        /// </summary>
        private void InternalDrawYAxisDescription(IGraphics g, RectangleF frtGrid, ref float fLabelsRight)
        {
            if (this.ShowAxisCaptions && !string.IsNullOrEmpty(YAxisLabel))
            {
                RectangleF captionRect = new RectangleF(frtGrid.Left - (Font.Height * 1.2f), frtGrid.Top, (Font.Height * 1.2f), frtGrid.Height);

                fLabelsRight -= captionRect.Width;

                // The transform is restored in finally, so a failure cannot leave the rotation on
                // the graphics for later drawing. Text errors are only traced.
                var state = GraphicsStateHelper.SaveTransform(g);

                try
                {
                    Matrix texttransf = new Matrix();

                    texttransf.RotateAt(+90, captionRect.GetCenter());
                    g.MultiplyTransform(texttransf);
                    captionRect = captionRect.TransformRect(texttransf);

                    try
                    {
                        TextPaint.Draw(g, this.YAxisLabel, Font, TextBrush, captionRect, s_sfCenterNoClipNoBreak);
                    }
                    catch(Exception ex)
                    {
                        TraceHelper.TraceError(ex, true);
                    }
                    texttransf.Dispose();
                }
                finally
                {
                    GraphicsStateHelper.RestoreTransform(g, state);
                }
            }
            else
            {
                fLabelsRight -= (0.5f + LineSpacing) * Font.Size;
            }
        }

        /// <summary>
        /// Finds the entry behind an axis interval by rebuilding each entry's interval exactly as
        /// FillIntervallManager did, open bounds included, and comparing with Equals. Each call
        /// walks all entries twice, so calling it per interval costs time quadratic in the entry
        /// count.
        /// </summary>
        private LegendDescriptions.ClassEntry GetEntryFor(Intervall intervall, Func<IComparable, Orientation, IComparable> valueSelector)
        {
            var compartors = GetRealMinMax(valueSelector);
            foreach (ClassEntry entry in KlassifizierungDescription.Entries)
            {
                Intervall itvCurr = ToIntervall(entry, valueSelector);
                if (itvCurr == null) continue;

                ApplyMinMax(itvCurr, compartors.min, compartors.max);

                if (Equals(intervall, itvCurr))
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Joins with a newline only when both parts are non-empty; otherwise it returns the
        /// non-empty part, so no stray blank line appears.
        /// </summary>
        private static string AppendNewline(string current, string append)
        {
            if (string.IsNullOrEmpty(current))
            {
                return append;
            }

            if (string.IsNullOrEmpty(append))
            {
                return current;
            }

            return current + "\n" + append;
        }

        public Orientation Orientation
        {
            get
            {
                return m_orientation;
            }
            set
            {
                // Order matters: the change is announced with old and new values, then the field
                // is set, because the label split and both selectors read the current orientation.
                // Intervals are rebuilt and layout recalculated last.
                if (Equals(Orientation, value))
                    return;

                RaisePropertyChanged("Orientation", Orientation, value);

                m_orientation = value;

                UpdateAxisLabels();

                UpdateIntervalle();

                CalcRects();
            }
        }

        public SortOrder SortOrder
        {
            get
            {
                return m_sortOrder;
            }
            set
            {
                // Only layout follows, because GetCellRect and the label methods apply the
                // inversion at draw time.
                if (SortOrder == value)
                    return;

                m_sortOrder = value;
                CalcRects();
            }
        }

        public Font Font
        {
            get
            {
                return _font;
            }
            set
            {
                // Null is rejected because sizing and drawing read Font without checks. Setting
                // the font does not trigger a relayout.
                if (value == null)
                    throw new ArgumentNullException("Font");

                _font = value;
            }
        }

        protected string XAxisLabel
        {
            get;
            set;
        }

        protected string YAxisLabel
        {
            get;
            set;
        }

        public bool ShowAxisCaptions
        {
            get;
            set;
        }

        /// <summary>
        /// Derived from TextBrush, so grid lines and axes share the text color.
        /// </summary>
        public Color ForeColor
        {
            get { return this.TextBrush.GetRepresentativeColor(); }
        }

        public bool UseScaledFields
        {
            get
            {
                return m_bUsedScaledFields;
            }

            // Passed to every GetRange call and to HandleDiscreteEntryRect; layout is recalculated
            // even when the value is unchanged.
            set
            {
                m_bUsedScaledFields = value;
                CalcRects();
            }
        }

        public string BoxLabel
        {
            get
            {
                return m_BoxLabel;
            }
            set
            {
                if (m_BoxLabel == value)
                {
                    return;
                }

                m_BoxLabel = value;

                CalcRects();
            }
        }

        /// <summary>
        /// Box labels take part in cell sizing whenever the template is non-empty.
        /// </summary>
        private bool ShowBelegung
        {
            get
            {
                return !string.IsNullOrEmpty(this.m_BoxLabel);
            }
        }

        public bool ShowKlassengrenzen
        {
            get { return m_bShowKlassengrenzen; }
            set
            {
                m_bShowKlassengrenzen = value;
                CalcRects();
            }
        }

        public bool ShowOffeneKlassengrenzen
        {
            get
            {
                return m_bShowOffeneKlassengrenzen;
            }
            // Open bounds are filled while intervals are built, so a change needs a full interval
            // rebuild.
            set
            {
                if (m_bShowOffeneKlassengrenzen == value)
                {
                    return;
                }

                m_bShowOffeneKlassengrenzen = value;
                UpdateIntervalle();
            }
        }


        public bool ShowBezeichnung
        {
            get { return m_bShowBezeichnung; }
            set
            {
                m_bShowBezeichnung = value;
                CalcRects();
            }
        }

        public bool ShowNonemptyOnly
        {
            get { return m_bShowNonemptyOnly; }
            set
            {
                m_bShowNonemptyOnly = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Accepts 0.1 to 10 inclusive and throws outside that range. Assignment alone does not
        /// recalculate the layout.
        /// </summary>
        [DefaultValue(DefaultCellSizeScale)]
        public float CellSizeScaleX
        {
            get
            {
                return m_fCellSizeScaleX;
            }
            set
            {
                if (value < MinimumCellSizeScale || value > MaximumCellSizeScale)
                {
                    throw new ArgumentOutOfRangeException();
                }

                m_fCellSizeScaleX = value;
            }
        }


        [DefaultValue(DefaultCellSizeScale)]
        public float CellSizeScaleY
        {
            get
            {
                return m_fCellSizeScaleY;
            }
            set
            {
                if (value < MinimumCellSizeScale || value > MaximumCellSizeScale)
                {
                    throw new ArgumentOutOfRangeException();
                }

                m_fCellSizeScaleY = value;
            }
        }


        public Brush MatrixBackgroundBrush
        {
            get
            {
                return this.m_matrixBackgroundBrush;
            }
            set
            {
                m_matrixBackgroundBrush = value;
                Invalidate();
            }
        }

        public UniformAspectDisplayModes UniformAspectDisplayMode { get; set; }

        /// <summary>
        /// Last brush in the fallback chain of InternalDrawEntry; a change only repaints.
        /// </summary>
        public Brush NeutralBrush
        {
            get
            {
                return this.m_neutralBrush;
            }
            set
            {
                m_neutralBrush = value;
                Invalidate();
            }
        }

        public LegendDescriptions.ClassificationDescription KlassifizierungDescription
        {
            get => m_description;
            // Accepts null, which clears both axis managers and the labels. Labels and intervals
            // are rebuilt before the layout is invalidated and the location adapted, since sizing
            // reads the interval counts.
            set
            {
                this.m_description = value;

                UpdateAxisLabels();

                UpdateIntervalle();

                this.InvalidateLayout();

                AdaptLocation();
            }
        }

        public static bool UsingPdfConverter { get; set; }

        /// <summary>
        /// 1 when no intervals exist, so grid sizes never collapse to zero from a missing manager.
        /// </summary>
        public int CellCountHorizontal => this.m_intervalleX?.Intervalle?.Count() ?? 1;

        public int CellCountVertical => this.m_intervalleY?.Intervalle?.Count() ?? 1;

        /// <summary>
        /// Base size is Font.Size × scale × (1 + LineSpacing), e.g. 10 × 2 × 1.2 = 24 per side.
        /// With box labels, each dimension becomes at least the largest measured label.
        /// quadraticCells makes the label extent square before the comparison.
        /// </summary>
        private SizeF GetCellSize(IGraphics g, bool quadraticCells)
        {
            float h = Font.Size * CellSizeScaleX * (1 + this.LineSpacing);
            float v = Font.Size * CellSizeScaleY * (1 + this.LineSpacing);

            SizeF result = new SizeF(h, v);

            if (ShowBelegung)
            {
                // note: for empty box labels, no change to cell size
                // BoxLabel=="" -> ShowBelegung == false

                SizeF sz = GetMaxTextExtentBoxes(g);

                if (quadraticCells)
                {
                    sz.Width = Math.Max(sz.Width, sz.Height);
                    sz.Height = Math.Max(sz.Width, sz.Height);
                }

                result = SizeF.Max(result, sz);
            }

            return result;
        }

        /// <summary>
        /// Whole grid size: cell size times the interval counts. Example: 24 × 24 cells with 3
        /// columns and 4 rows give 72 × 96.
        /// </summary>
        public SizeF GetCellGridSize(IGraphics g, bool quadraticCells)
        {
            SizeF sz = GetCellSize(g, quadraticCells);
            var szGrid = new SizeF(sz.Width * this.CellCountHorizontal, sz.Height * this.CellCountVertical);
            return szGrid;
        }

        /// <summary>
        /// Grid rectangle in local units. Its right edge sits at 95% of the viewport width and its
        /// top 5% down. A wider axis caption centers the grid under it. Example: viewport at 0,0
        /// sized 200 × 100 with a 72-wide grid and 50-wide caption gives X 118 and Y 5.
        /// </summary>
        private RectangleF GetGridBounds(IGraphics g, bool quadraticCells)
        {
            var cellSize = GetCellGridSize(g, quadraticCells);
            RectangleF rect = Viewport.Bounds;

            // layout
            SizeF szOverall = SizeF.Empty;
            szOverall = AddAxisCaptionSpace(szOverall, g, AxisCaptionSpaceParts.FontWidth);

            float totalActualWidth = System.Math.Max(szOverall.Width, cellSize.Width);

            PointF pos = rect.Location;
            pos.X += Viewport.Width * 0.95f - totalActualWidth;
            pos.Y += Viewport.Height * 0.1f * 0.5f;
            pos.X += Math.Max(0, szOverall.Width - cellSize.Width) / 2;
            pos.Y += Math.Max(0, szOverall.Height - cellSize.Height) / 2;

            RectangleF result = new RectangleF(pos, cellSize);

            return result;
        }

        /// <summary>
        /// Adds caption room to a size. The Y caption is drawn rotated, so its text height adds
        /// width and its text length bounds the height. The X caption length bounds the width and
        /// its height adds height.
        /// </summary>
        public SizeF AddAxisCaptionSpace(SizeF input, IGraphics g, AxisCaptionSpaceParts axisCaptionSpaceParts)
        {
            if (ShowAxisCaptions && !string.IsNullOrEmpty(this.YAxisLabel))
            {
                SizeF szCaption = g.MeasureString(this.YAxisLabel, Font);

                if ((axisCaptionSpaceParts & AxisCaptionSpaceParts.FontHeight) == AxisCaptionSpaceParts.FontHeight)
                {
                    input.Width += szCaption.Height;
                }

                if ((axisCaptionSpaceParts & AxisCaptionSpaceParts.FontWidth) == AxisCaptionSpaceParts.FontWidth)
                {
                    input.Height = Math.Max(input.Height, szCaption.Width);
                }
            }

            if (ShowAxisCaptions && !string.IsNullOrEmpty(XAxisLabel))
            {
                SizeF szCaption = g.MeasureString(XAxisLabel, this.Font);

                if ((axisCaptionSpaceParts & AxisCaptionSpaceParts.FontWidth) == AxisCaptionSpaceParts.FontWidth)
                {
                    input.Width = Math.Max(input.Width, szCaption.Width);
                }

                if ((axisCaptionSpaceParts & AxisCaptionSpaceParts.FontHeight) == AxisCaptionSpaceParts.FontHeight)
                {
                    input.Height += szCaption.Height;
                }
            }

            return input;
        }

        /// <summary>
        /// Adds room for boundary labels: the widest Y label widens the result, and the widest X
        /// label, drawn rotated, adds height. Each present label band adds one more Font.Size on
        /// the other dimension.
        /// </summary>
        public SizeF AddAxisLabelsSpace(SizeF input, IGraphics g)
        {
            if (!ShowKlassengrenzen && !ShowBezeichnung)
            {
                return input;
            }

            float fHorTextHeight = HideXAxisLabels ? 0 : GetMaxTextWidthVertical(g);

            float fVerTextWidth = HideYAxisLabels ? 0 : GetMaxTextWidthHorizontal(g);

            input.Width += fVerTextWidth;
            input.Height += fHorTextHeight;

            if (fVerTextWidth > 0)
            {
                // space for drawn y axis captions under the x axis labels
                input.Height += Font.Size;
            }

            if (fHorTextHeight > 0)
            {
                // space for drawn x axis captions left to the y axis labels
                input.Width += Font.Size;
            }

            return input;
        }

        /// <summary>
        /// Widest boundary or entry label over one manager's intervals, plus 10%. It returns 0
        /// without a manager.
        /// </summary>
        private float GetMaxTextWidth(IGraphics g, IntervallManager intervalle)
        {
            float fTextWidth = 0;

            if (intervalle == null) return fTextWidth;

            TypeConverter tc = KlassifizierungDescription?.GetTypeConverter();

            foreach (var intervall in intervalle.Intervalle)
            {
                string caption = this.FormatAxisLabel(intervall.Von, tc);

                fTextWidth = Math.Max(fTextWidth, g.MeasureString(caption, Font).Width);

                if (ShowBezeichnung)
                {
                    caption = GetEntryFor(intervall, Dim1ValueSelector)?.Label;
                    fTextWidth = Math.Max(fTextWidth, caption == null ? 0 : g.MeasureString(caption, Font).Width);
                }


                caption = this.FormatAxisLabel(intervall.Bis, tc);

                fTextWidth = Math.Max(fTextWidth, g.MeasureString(caption, Font).Width);

                if (ShowBezeichnung)
                {
                    caption = GetEntryFor(intervall, Dim2ValueSelector)?.Label;
                    fTextWidth = Math.Max(fTextWidth, caption == null ? 0 : g.MeasureString(caption, Font).Width);
                }
            }

            // Example: a widest label of 40 units yields 44.
            return fTextWidth * 1.1f; // 10% Space 
        }
                
        private float GetMaxTextWidthHorizontal(IGraphics g)
        {
            return GetMaxTextWidth(g, m_intervalleY);
        }

        private float GetMaxTextWidthVertical(IGraphics g)
        {
            return GetMaxTextWidth(g, m_intervalleX);
        }

        /// <summary>
        /// Evaluates the template with a context for this entry, then clears the context so that no
        /// entry stays attached. With TreatPipesAsTabstops, pipes become tabs for the column stops
        /// set on s_sfCenter.
        /// </summary>
        private string GetBoxLabelEvaluated(BriveVik.WindowlessComponents.Special.Predefined.Legends.ILegendListEntry entry)
        {
            IScriptingContextProvider ecp = this.WerteklasseEntryContextProvider?.GetWerteklasseEntryContextProvider(KlassifizierungDescription, entry);

            _scriptingSupport.SetScriptingContextProvider(ecp);

            var text = _scriptingSupport.Eval(this.BoxLabel);

            _scriptingSupport.SetScriptingContextProvider(null);

            if (TreatPipesAsTabstops)
            {
                text = text?.Replace('|', '\t');
            }

            return text;
        }
        
        /// <summary>
        /// Largest evaluated box label over all entries, measured centered within 255 units of
        /// width. Without a description the raw template is measured. Both dimensions get 10%
        /// extra.
        /// </summary>
        private SizeF GetMaxTextExtentBoxes(IGraphics g)
        {
            if (string.IsNullOrEmpty(BoxLabel))
                return SizeF.Empty;

            SizeF result = SizeF.Empty;


            if (KlassifizierungDescription != null)
            {
                if (TreatPipesAsTabstops)
                {
                    BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting.ColumnSplitter.SetTabStops(this.BoxLabel, this.Font, s_sfCenter);
                }

                foreach (ClassEntry entry in KlassifizierungDescription.Entries)
                {
                    string text = GetBoxLabelEvaluated(entry);

                    SizeF size = g.MeasureString(text, Font, 255, s_sfCenter);

                    result = SizeF.Max(result, size);

                }
            }
            else
            {
                result = g.MeasureString(BoxLabel, Font);
            }

            result.Width *= 1.1f;
            result.Height *= 1.1f;
            return result;
        }

        /// <summary>
        /// Every layout-relevant setter routes through here, so AdaptLocation is the only place the
        /// size is recalculated.
        /// </summary>
        private void CalcRects()
        {
            AdaptLocation();
        }

        #endregion

        #region IFixableLocation Members

        /// <summary>
        /// Measures with desktop graphics. The composite transform is applied only when the
        /// component is attached to a control, so unattached layout uses untransformed units.
        /// </summary>
        public override ParallelogramF GetCorrectedLocation(ParallelogramF parCurr)
        {
            if (KlassifizierungDescription == null) return parCurr;

            using (IGraphics g = BriveVik.Drawing.Winforms.Desktop.GetGraphics())
            {
                if (Control != null)
                {
                    g.Transform = CompositeTransform;
                }

                var parResult = InternalGetCorrectedLocation(g, parCurr);

                return parResult;
            }
        }

        /// <summary>
        /// Total size: grid, then caption heights, then boundary labels, then caption lengths as
        /// minimums, all enlarged by LocationPercentualEnlargement. Example: 72 × 96 with nothing
        /// else shown becomes 79.2 × 105.6.
        /// </summary>
        private ParallelogramF InternalGetCorrectedLocation(IGraphics g, ParallelogramF parCurr)
        {
            var parResult = (ParallelogramF)parCurr.Clone();
            var szDrawnGrid = GetCellGridSize(g, false);

            szDrawnGrid = AddAxisCaptionSpace(szDrawnGrid, g, AxisCaptionSpaceParts.FontHeight);
            szDrawnGrid = AddAxisLabelsSpace(szDrawnGrid, g);
            szDrawnGrid = AddAxisCaptionSpace(szDrawnGrid, g, AxisCaptionSpaceParts.FontWidth);

            parResult.Width = szDrawnGrid.Width;
            parResult.Height = szDrawnGrid.Height;
            parResult = parResult.Scale(1 + LocationPercentualEnlargement);

            g.Dispose();

            return parResult;
        }

        #endregion

        /// <summary>
        /// Guards against OnResize re-entering itself, since AdaptLocation can resize the component
        /// again.
        /// </summary>
        protected bool m_bInResize;

        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {
            base.OnResize(sizeOld, sizeNew);

            if (this.KlassifizierungDescription == null)
            {
                return;
            }

            // Only a fixed location is re-adapted after a resize; a free component keeps the size
            // it was given.
            if (m_bFixedLocation && !m_bInResize)
            {
                m_bInResize = true;

                AdaptLocation();

                m_bInResize = false;
            }
        }

        private LegendDescriptions.ClassificationDescription m_description;

        /// <summary>
        /// Extra 10% around the measured content, applied in InternalGetCorrectedLocation.
        /// </summary>
        const float LocationPercentualEnlargement = 0.1f;
    }
}
