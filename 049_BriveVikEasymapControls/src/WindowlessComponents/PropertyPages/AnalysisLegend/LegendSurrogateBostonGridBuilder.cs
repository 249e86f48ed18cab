/*
 * Property-grid surrogate that presents a legend's BostonGridBuilder settings across the
 * Darstellung, Mustertableau, Musterfeld and Beschriftung categories. Nearly every public property
 * passes values straight to and from the builder's own properties, so the surrogate keeps no state
 * beyond the base fields. Row visibility depends on the description captured by the base
 * constructor. Its dimension count gates Orientation, and its edited feature gates the brush,
 * display-mode and symbol-size rows. Construction fails unless the legend's builder is a
 * BostonGridBuilder, which lets the accessors dereference it without null checks.
 */
using BriveVik.Classify;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.GeographicLayerLegend;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.HeaderedGrid;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.LegendInhalt;
using BriveVik.Maps;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    [DefaultResourceClass(typeof(BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.PropertyPages_Resources))]
    public class LegendSurrogateBostonGridBuilder : BaseLegendBuilderSurrogate
    {
        public LegendSurrogateBostonGridBuilder(AnalysisLegendComponent legende)
            : base(legende)
        {
            // By this point the base constructor has already checked legende and run
            // ThrowIfInvalidSettings, so an unsuitable builder has thrown before this body runs.
            if (legende == null)
                throw new ArgumentNullException("legende");

            this.m_legende = legende;
        }

        /// <summary>
        /// Called from the base constructor, where m_legende is already set. Throws
        /// ArgumentException when the legend has no builder or one of another type, because every
        /// accessor below assumes a BostonGridBuilder.
        /// </summary>
        protected override void ThrowIfInvalidSettings()
        {
            if (this.BostonGridBuilder == null)
                throw new ArgumentException("LegendSurrogateBostonGridBuilder darf nur mit einem BostonGridBuilder verwendet werden!");
        }

        static LegendSurrogateBostonGridBuilder()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(LegendSurrogateBostonGridBuilder));
        }

        private BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.BostonGridBuilder BostonGridBuilder
        {
            get
            {
                // Null when the legend is not a LegendComponent or its builder is not a
                // BostonGridBuilder.
                var legend = this.m_legende as LegendComponent;

                return legend?.LegendBuilder as BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.BostonGridBuilder;
            }
        }

        /// <summary>
        /// m_description may be null when the legend has no current description; GetDataDims then
        /// gives 1, so this getter returns false and the Orientation row is shown.
        /// </summary>
        private bool IsZweidimensional
        {
            get
            {
                return this.m_description.GetDataDims() == 2;
            }
        }

        /// <summary>
        /// Named by string in the Condition of Orientation, so renaming it means updating that
        /// attribute. A two-dimensional description hides the row.
        /// </summary>
        private bool ShwOrientation
        {
            get
            {
                return !this.IsZweidimensional;
            }
        }

        [CategoryDarstellung]
        [TypeConverter(typeof(Common.TypeConverter.OrientationTypeTypeConverter))]
        [LTPropertyRes("Orientierung", Condition = "ShwOrientation", Order = 10)]
        public Orientation Orientation
        {
            get
            {
                return this.BostonGridBuilder.Orientation;
            }
            set
            {
                this.BostonGridBuilder.Orientation = value;
            }
        }

        [CategoryMustertableau]
        [TypeConverter(typeof(UseScaledFieldsConverter))]
        [LTPropertyRes("Mustertableau_Groessenberechnung", Order = 17)]
        public bool UseScaledFields
        {
            get
            {
                return this.BostonGridBuilder.UseScaledFields;
            }
            set
            {
                this.BostonGridBuilder.UseScaledFields = value;
            }
        }

        /// <summary>
        /// Shares the ShowNeutralBrush condition with UniformAspectDisplayMode and NeutralBrush, so
        /// all three rows hide together when the description edits values.
        /// </summary>
        [CategoryMustertableau]
        [LTPropertyRes("Mustertableau_Fuellung", Condition = "ShowNeutralBrush", Order = 18)]
        [Editor(typeof(BrushDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        [TypeConverter(typeof(Common.TypeConverter.BrushRGBTypeConverter))]
        public Brush MatrixBackgroundBrush
        {
            get
            {
                return this.BostonGridBuilder.MatrixBackgroundBrush;
            }
            set
            {
                this.BostonGridBuilder.MatrixBackgroundBrush = value;
            }
        }


        /// <summary>
        /// Width and height scale independently. Both use CellSizeScaleEditor, whose bounds are 0.1
        /// to 10.
        /// </summary>
        [CategoryMusterfeld]
        [TypeConverter(typeof(PercentConverter))]
        [LTPropertyRes("Musterfeld_Breite", Order = 24)]
        [Editor(typeof(CellSizeScaleEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public float CellSizeScaleX
        {
            get
            {
                return this.BostonGridBuilder.CellSizeScaleX;
            }
            set
            {
                this.BostonGridBuilder.CellSizeScaleX = value;
            }
        }

        [CategoryMusterfeld]
        [TypeConverter(typeof(PercentConverter))]
        [LTPropertyRes("Musterfeld_Hoehe", Order = 25)]
        [Editor(typeof(CellSizeScaleEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public float CellSizeScaleY
        {
            get
            {
                return this.BostonGridBuilder.CellSizeScaleY;
            }
            set
            {
                this.BostonGridBuilder.CellSizeScaleY = value;
            }
        }

        /// <summary>
        /// Unlike BarScaleEditor, which overrides the bound getters, this editor sets MinimumValue
        /// and MaximumValue in its constructor.
        /// </summary>
        private class CellSizeScaleEditor : BriveVik.Common.Controls.TypeEditors.PercentEditorWinforms
        {
            public CellSizeScaleEditor()
            {
                this.MinimumValue = 0.1F;
                this.MaximumValue = 10F;
            }
        }

        /// <summary>
        /// Read from the description captured at construction, not from the legend's current state;
        /// Invalid when there was none.
        /// </summary>
        private EditedFeature EditedFeature
        {
            get
            {
                var d = this.m_description;

                return d?.GetEditedFeature() ?? EditedFeature.Invalid;
            }
        }

        /// <summary>
        /// True for every feature other than Value, Invalid included. So a legend without a
        /// description still shows the tableau fill, original-display mode and neutral fill rows.
        /// </summary>
        private bool ShowNeutralBrush
        {
            get
            {
                return this.EditedFeature != EditedFeature.Value;
            }
        }

        [CategoryMusterfeld]
        [LTPropertyRes("OriginaldarstellungVerwenden", Condition = "ShowNeutralBrush", Order = 20)]
        [TypeConverter(typeof(UniformAspectDisplayModeConverter))]
        public UniformAspectDisplayModes UniformAspectDisplayMode
        {
            get
            {
                return this.BostonGridBuilder.UniformAspectDisplayMode;
            }
            set
            {
                this.BostonGridBuilder.UniformAspectDisplayMode = value;
            }
        }

        [CategoryMusterfeld]
        [LTPropertyRes("Musterfeld_Fuellung", Condition = "ShowNeutralBrush", Order = 28)]
        [Editor(typeof(BrushDropDownEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        [TypeConverter(typeof(Common.TypeConverter.BrushRGBTypeConverter))]
        public Brush NeutralBrush
        {
            get
            {
                return this.BostonGridBuilder.NeutralBrush;
            }
            set
            {
                this.BostonGridBuilder.NeutralBrush = value;
            }
        }

        /// <summary>
        /// Gates SymbolSizeMode and is true only when the description edits symbol size.
        /// </summary>
        public bool ShowSymbolSizeMode
        {
            get
            {
                return this.EditedFeature == EditedFeature.SymbolSize;
            }
        }

        /// <summary>
        /// Order 99 places this row after the other Musterfeld rows (20, 24, 25, 28).
        /// </summary>
        [CategoryMusterfeld]
        [LTPropertyRes("Musterfeld_DummySymbolgroesse", Condition = "ShowSymbolSizeMode", Order = 99)]
        [TypeConverter(typeof(SymbolSizeModesConverter))]
        public SymbolSizeModes SymbolSizeMode
        {
            // Read-only and fixed: the row always reports EinheitlicheGroesse and never consults
            // the builder.
            get
            {
                return SymbolSizeModes.EinheitlicheGroesse;
            }
        }

        /// <summary>
        /// Referenced by name from BoxLabel's ScriptingContextProviderProperty attribute. The ?.
        /// makes it yield null instead of throwing when there is no builder.
        /// </summary>
        private IScriptingContextProvider WerteklasseScriptingContextProvider
        {
            get
            {
                return this.BostonGridBuilder?.WerteklasseScriptingContextProvider;
            }
        }

        /// <summary>
        /// Shown only for discrete descriptions, through the inherited Diskret flag, which re-reads
        /// the legend's current description.
        /// </summary>
        [CategoryBeschriftung]
        [LTPropertyRes("BoxLabel", Condition = "Diskret", Order = 10)]
        [TypeConverter(typeof(BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Scripting.Editors.MultiColumnLegendRowConverter))]
        [ScriptingContextProviderProperty("WerteklasseScriptingContextProvider")]
        [Editor(typeof(DefaultClassLabelEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public string BoxLabel
        {
            get
            {
                return this.BostonGridBuilder.BoxLabel;
            }
            set
            {
                this.BostonGridBuilder.BoxLabel = value;
            }
        }

        [CategoryBeschriftung]
        [LTPropertyRes("Klassenbezeichnung", Order = 11)]
        [TypeConverter(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
        public bool ShowBezeichnung
        {
            get
            {
                return this.BostonGridBuilder.ShowBezeichnung;
            }
            set
            {
                this.BostonGridBuilder.ShowBezeichnung = value;
            }
        }

        /// <summary>
        /// Collapses the builder's two flags, ShowKlassengrenzen and ShowOffeneKlassengrenzen, into
        /// one three-way choice.
        /// </summary>
        public enum ShowKlassengrenzenModes
        {
            Nein,
            Ja_KeineOffenen,
            Ja_Alle
        }

        /// <summary>
        /// The value array and the text array are paired by index, so their orders must match entry
        /// for entry.
        /// </summary>
        public class ShowKlassengrenzenConverter : Common.TypeConverter.KlartextTypeConverter
        {
            public ShowKlassengrenzenConverter()
                : base(
                    new object[] { ShowKlassengrenzenModes.Nein, ShowKlassengrenzenModes.Ja_KeineOffenen, ShowKlassengrenzenModes.Ja_Alle },
                    new string[] { Common.Resources.TextNein, PropertyPages_Resources.ShowKlassengrenzenModesJa_KeineOffenen, PropertyPages_Resources.ShowKlassengrenzenModesJa_Alle })
            {
            }
        }

        [CategoryBeschriftung]
        [LTPropertyRes("Klassengrenzen", Order = 12)]
        [TypeConverter(typeof(ShowKlassengrenzenConverter))]
        public ShowKlassengrenzenModes ShowKlassengrenzen
        {
            get
            {
                // When ShowKlassengrenzen is false the result is Nein whatever
                // ShowOffeneKlassengrenzen holds. For example, false/true reads as Nein,
                // true/false as Ja_KeineOffenen and true/true as Ja_Alle.
                if (!this.BostonGridBuilder.ShowKlassengrenzen)
                    return ShowKlassengrenzenModes.Nein;
                else
                {
                    if (!this.BostonGridBuilder.ShowOffeneKlassengrenzen)
                        return ShowKlassengrenzenModes.Ja_KeineOffenen;
                    else
                        return ShowKlassengrenzenModes.Ja_Alle;
                }
            }
            set
            {
                // Each branch sets both flags, so the pair never keeps a stale open-bounds value.
                // The default branch handles Ja_Alle and any other value cast to the enum.
                switch (value)
                {
                    case ShowKlassengrenzenModes.Nein:
                        this.BostonGridBuilder.ShowKlassengrenzen = false;
                        this.BostonGridBuilder.ShowOffeneKlassengrenzen = false;
                        break;
                    case ShowKlassengrenzenModes.Ja_KeineOffenen:
                        this.BostonGridBuilder.ShowKlassengrenzen = true;
                        this.BostonGridBuilder.ShowOffeneKlassengrenzen = false;
                        break;
                    default:
                        this.BostonGridBuilder.ShowKlassengrenzen = true;
                        this.BostonGridBuilder.ShowOffeneKlassengrenzen = true;
                        break;
                }
            }
        }

        [CategoryBeschriftung]
        [LTPropertyRes("NurBesetzteKlassen", Condition = "Diskret", Order = 13)]
        [TypeConverter(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
        public bool ShowNonemptyOnly
        {
            get
            {
                return this.BostonGridBuilder.ShowNonemptyOnly;
            }
            set
            {
                this.BostonGridBuilder.ShowNonemptyOnly = value;
            }
        }

        [CategoryBeschriftung]
        [LTPropertyRes("SpaltenbezeichnungenZeigen")]
        [TypeConverter(typeof(Common.TypeConverter.BoolDefaultTypeConverter))]
        public bool ShowAxisCaptions
        {
            get
            {
                return this.BostonGridBuilder.ShowAxisCaptions;
            }
            set
            {
                this.BostonGridBuilder.ShowAxisCaptions = value;
            }
        }
    }
}
