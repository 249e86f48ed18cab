/*
 * Property-grid surrogate for a legend whose builder is an AreaLegendBuilder. It adds content,
 * sorting and sample-field settings to the inherited map-legend settings. The constructor rejects
 * any other builder, and the accessors then forward reads and writes to the builder. Sample-style
 * and symbol-size values go through the builder viewed as a LegendEntryListBuilder. The symbol
 * size is also offered in points, converted against a base height taken from the grid's font size
 * and its points-per-coordinate factor.
 */
using BriveVik.Classify;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GeographicLayerLegend;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendEinstellungen;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPageEditors;
using BriveVik.Maps;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using DefaultImplementations = BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations;
using ShowOnlyMaskedAreasConverter = BriveVik.WindowlessComponents.Special.Predefined.Decoration.AreaLegend.ShowOnlyMaskedAreasConverter;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AreaLegend
{
    [DefaultResourceClass(typeof(BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.PropertyPages_Resources))]
    public class LegendSurrogateAreaLegendEinstellungen : MapLegendSurrogateEinstellungen
    {
        private LegendComponent m_legende;

        public LegendSurrogateAreaLegendEinstellungen(LegendComponent legende)
            : base(legende)
        {
            if (legende == null)
                throw new ArgumentNullException("legende");

            // Must be stored before the builder check below, because AreaLegendBuilder reads
            // m_legende.
            this.m_legende = legende;

            if (this.AreaLegendBuilder == null)
                throw new ArgumentException("legende.LegendBuilder muss vom Typ AreaLegendBuilder sein.", "legende");
        }

        static LegendSurrogateAreaLegendEinstellungen()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateAreaLegendEinstellungen));
        }

        private AreaLegendBuilder AreaLegendBuilder
        {
            get
            {
                // Null when the builder is of another type; the constructor rejects that case, so
                // the accessors dereference the result without checks.
                return this.m_legende.LegendBuilder as AreaLegendBuilder;
            }
        }

        protected override bool InternalShowSpaltenProperty()
        {
            return true;
        }

        protected override bool InternalShowSortierrichtungProperty()
        {
            return true;
        }

        [CategoryInhalt]
        [LTPropertyRes("LeereGebieteAuflisten", Order = 93)]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.BoolVisibleTypeConverter))]
        [ContentLegendUsage]
        public bool ShowEmptyAreas
        {
            get
            {
                return this.AreaLegendBuilder.ShowEmptyAreas;
            }
            set
            {
                this.AreaLegendBuilder.ShowEmptyAreas = value;
            }
        }

        /// <summary>
        /// RefreshProperties.All makes the grid re-query every property after a change, so the
        /// Ellipsis row appears or disappears as MaxRows gains or loses a value.
        /// </summary>
        [CategoryInhalt]
        [LTPropertyRes("MaxRows", Order = 94)]
        [RefreshProperties(RefreshProperties.All)]
        [ContentLegendUsage]
        public int? MaxRows
        {
            get
            {
                return this.AreaLegendBuilder.MaxRows;
            }
            set
            {
                this.AreaLegendBuilder.MaxRows = value;
            }
        }

        [CategoryInhalt]
        [LTPropertyRes("Gebietsauswahl", Order = 95)]
        [TypeConverter(typeof(ShowOnlyMaskedAreasConverter))]
        [ContentLegendUsage]
        public bool ShowOnlyMaskedAreas
        {
            get
            {
                return this.AreaLegendBuilder.ShowOnlyMaskedAreas;
            }
            set
            {
                this.AreaLegendBuilder.ShowOnlyMaskedAreas = value;
            }
        }

        /// <summary>
        /// Gates Ellipsis and is true only when MaxRows has a value.
        /// </summary>
        public bool ShowEllipsis
        {
            get
            {
                return this.AreaLegendBuilder.MaxRows.HasValue;
            }
        }

        [CategoryInhalt]
        [LTPropertyRes("EllipsisText", Condition = "ShowEllipsis", Order = 96)]
        [ContentLegendUsage]
        public string Ellipsis
        {
            get
            {
                return this.AreaLegendBuilder.Ellipsis;
            }
            set
            {
                this.AreaLegendBuilder.Ellipsis = value;
            }
        }

        [CategorySpalten]
        [LTPropertyRes("SortierenNach", Condition = "ShowSortierrichtung", Order = 42)]
        [TypeConverter(typeof(SortCriteriaConverter))]
        [ContentLegendUsage]
        public SortCriteria SortCriterium
        {
            get
            {
                return this.AreaLegendBuilder.SortCriterium;
            }
            set
            {
                this.AreaLegendBuilder.SortCriterium = value;
            }
        }

        [CategoryMusterfeld]
        [LTPropertyRes("Form")]
        [Editor(typeof(EMSampleValueStyleEditor), typeof(LTTypeEditor))]
        [ContentLegendUsage]
        public BriveVik.WindowlessComponents.Special.Predefined.Legends.LegendBuilders.SampleValueStyle SampleValueStyle
        {
            get
            {
                // Explicit cast: an AreaLegendBuilder that is not a LegendEntryListBuilder throws
                // InvalidCastException here.
                return ((DefaultImplementations.LegendEntryListBuilder)this.AreaLegendBuilder).SampleValueStyle;
            }

            set
            {
                ((DefaultImplementations.LegendEntryListBuilder)this.AreaLegendBuilder).SampleValueStyle = value;
            }
        }

        /// <summary>
        /// Always true, so the point-size row is shown for every area legend.
        /// </summary>
        public bool ShowSymbolEnlargement
        {
            get
            {
                return true;
            }
        }

        public float SymbolEnlargement
        {
            get
            {
                // Falls back to 1 when there is no builder; in that case the setter drops the
                // value.
                return ((DefaultImplementations.LegendEntryListBuilder)this.AreaLegendBuilder)?.SymbolEnlargement ?? 1f;
            }
            set
            {
                if (this.AreaLegendBuilder != null)
                    ((DefaultImplementations.LegendEntryListBuilder)this.AreaLegendBuilder).SymbolEnlargement = value;
            }
        }

        /// <summary>
        /// Base height of the sample field. It is the grid's font size in points, or 8 when the
        /// grid or its font is missing, times the points-per-coordinate factor and fak, which is
        /// fixed at 1. For example, a 10 pt font with a factor of 2 gives 20.
        /// </summary>
        private float GetMusterfeldValueInPts()
        {
            float coordInPt100 = LayoutMetricHelper.GetPointsPerCoord(this.HeaderedGrid);
            float fak = 1f;

            float hoeheInPt = (this.HeaderedGrid)?.Font?.Size ?? 8f;

            float hoehe = hoeheInPt * coordInPt100 * fak;
            return hoehe;
        }

        [CategoryMusterfeld]
        [LTPropertyRes("Musterfeld_Groesse", Condition = "ShowSymbolEnlargement", Order = 24)]
        [TypeConverter(typeof(BriveVik.Common.TypeConverter.SizeFloatConverterPt))]
        public float SymbolEnlargementInPt
        {
            get
            {
                // For example, an enlargement of 1.5 on a base of 20 shows as 30.
                float hoehe = this.SymbolEnlargement * this.GetMusterfeldValueInPts();
                return hoehe;
            }
            set
            {
                // Inverse of the getter: entering 30 on a base of 20 stores 1.5. The base is
                // recomputed on every access, so a later font change alters the displayed size but
                // not the stored factor.
                this.SymbolEnlargement = value / this.GetMusterfeldValueInPts();
            }
        }
    }
}
