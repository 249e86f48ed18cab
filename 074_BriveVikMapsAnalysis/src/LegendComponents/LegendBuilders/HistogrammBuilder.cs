/*
 * Builds a map legend that shows one classification as a histogram cell, and keeps that cell's
 * display settings in line with the builder's own properties. Rebuild turns the incoming legend
 * description into a ClassificationDescription through GetKlassifizierungDescription. It then
 * places a single HistogrammElement in cell (0,0), or an error entry if there is no usable
 * classification. Each property setter stores its value and pushes it into the live
 * HistogrammElement, found through the Histogramm property. Most setters then ask for a rebuild.
 * ReadXml and WriteXml save these settings as attributes next to the base builder's data.
 * SampleValueProperties copies sample-value settings from one ISampleValuesSupport builder to
 * another.
 */
namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Runtime.Serialization;
    using System.Xml;
    using BriveVik.Classify;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.PropertyGrid;
    using BriveVik.Common.TypeConverter;
    using BriveVik.Common.Xml;
    using BriveVik.Drawing;
    using BriveVik.Maps.Analysis.LegendComponents.Internal;
    using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal;
    using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;
    using BriveVik.Maps.Analysis.LegendComponents.WindowlessControls;
    using BriveVik.WindowlessComponents;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Legends;
    using BriveVik.WindowlessComponents.Special.Predefined.Legends.Mouse;

    /// <summary>
    /// Legend builder that holds one histogram element in a one-by-one grid and also answers hit
    /// tests and highlight queries by passing them to that element.
    /// </summary>
    [DefaultResourceClass(typeof(LegendBuilders_Resources))]
    public class HistogrammBuilder : BaseAnalysisLegendBuilder, ILegendEntryHitInfo, IHighlightableRegions
    {
        #region Fields (11) 

        private CustomSymbolPlacement m_customSymbolPlacement;
        private bool m_bBarPadding = true;
        /// <summary>
        /// Starting bar scale; the BarScale setter only accepts values from 0.1 to 10.
        /// </summary>
        private float m_fBarScale = 1.5f;
        /// <summary>
        /// Starting label interval of 20; the Intervall setter rejects 0, so the stored value stays
        /// at 1 or more.
        /// </summary>
        private uint m_nIntervall = 20;
        private float m_fLineScale = 1.5f;
        private ShowRestklasseModes m_showRestklasseMode;
        private Orientation m_orientation = Orientation.Vertical;
        private Brush m_neutralBrush = DiagramLegendDefaults.DefaultNeutralBrush;
        /// <summary>
        /// Null means no forced maximum is set; the setter rejects negative values.
        /// </summary>
        private int? m_forcedMaxBelegung;

        #endregion Fields 

        #region Constructors (1)
        
        public HistogrammBuilder()
        {
        }

        #endregion Constructors 

        #region Methods (12) 

        // Protected Methods (6) 

        protected ClassificationDescription GetKlassifizierungDescription(ILegendDescription description)
        {
            // Hinweis: Hier können erzeugte Analysedescriptions sein oder der Projektkontext bediente Descriptions
            if (description == null)
                return null;

            // A description that is already a ClassificationDescription is returned as is, with no
            // conversion.
            var klassifizierungDescr = description as ClassificationDescription;
            if (klassifizierungDescr != null)
                return klassifizierungDescr;

            var converter = new DescriptionConverter();
            var baseClassDescr = description as BaseClassificationDescription;
            // The formatter comes from a BaseClassificationDescription; for any other description
            // type the converter gets null here.
            converter.Converter = baseClassDescr?.Formatter;

            // Returns null rather than throwing when the description cannot be turned into a
            // classification, so callers must check for null.
            if (converter.CanConvertTo(description, ClassificationDescription.DescriptionType_ClassificationDescription))
            {
                var result = converter
                    .ConvertTo(description, ClassificationDescription.DescriptionType_ClassificationDescription) as ClassificationDescription;

                return result;
            }

            return null;
        }

        /// <summary>
        /// Fills cell (spalte, zeile) with a HistogrammElement and copies the builder's settings
        /// into it; Rebuild calls it with (0,0) and throws when Legende is null.
        /// </summary>
        protected void InsertHistogrammElement(int spalte, int zeile, ClassificationDescription kd, bool originIsKontinuierlich)
        {
            if (Legende == null)
                throw new InvalidOperationException("Legende == null");

            // Platz machen..
            for (int i = zeile; i < zeile; i++)
                Legende.RemoveSubItem(spalte, i);


            // Zelle beschaffen..
            bool newCell;
            // newCell reports whether the grid had to create the element, which decides below
            // which settings are applied.
            var element = Legende.GetSubItem<HistogrammElement>(spalte, zeile, out newCell);

            element.KlassifizierungDescription = kd;
            element.OriginIsKontinuierlich = originIsKontinuierlich;
            // The builder registers itself as the entry context provider for the element.
            element.WerteklasseEntryContextProvider = this;

            // These settings are copied on every call, so a rebuild always carries the builder's
            // current values into an existing cell.
            element.BarPadding = BarPadding;
            element.Intervall = Intervall;
            element.Orientation = Orientation;
            element.ShowRestklasse = ShowRestklasse;

            // The bar foreground follows the legend's inner border colour here, while
            // ParentFontChanged later sets it from the legend text colour.
            element.ForeColor = Legende.InnerBorders.Color;
            element.SortOrder = Legende.SortOrder;

            // Font, label texts, angles, fill and scales are set only on a newly created cell; on
            // an existing cell those values come from the property setters, which write them
            // straight into the element.
            if (newCell)
            {
                element.Border = new Pen(Color.Transparent, 0);
                element.Font = Legende.Font;

                element.LabelsAbove = LabelsAbove;
                element.LabelsAboveAngle = LabelsAboveAngle;

                element.LabelsBelow = LabelsBelow;
                element.LabelsBelowAngle = LabelsBelowAngle;

                element.BarFill = NeutralBrush;
                element.BarScale = BarScale;
                element.LineScale = LineScale;
            }

            // Da die Instanz der Zelle ausgetauscht werden könnte...
            Legende.SetChild(spalte, zeile, element);
            var dummy = Legende.GetChild(spalte, zeile);
        }

        protected override void InitializeLegend()
        {
            // The base initialisation runs first; the column layout is then replaced below.
            base.InitializeLegend();

            if (Legende == null)
                return;

            // Da wir dies manuell anders steuern als der Legendenbuilder
            ((Grid)Legende).Columns.Clear();

            // ReadXml can set gcSample to null when no legend exists, so a fresh column is created
            // here in that case.
            if (gcSample == null)
                gcSample = new GridColumn();

            ((Grid)Legende).Columns.Add(gcSample);

            gcSample.HorizontalAlign = GridCellAlignment.Center;

            ((Grid)Legende).Rows.Add(grSample);
            grSample.VerticalAlign = GridCellAlignment.Center;
        }

        
        /// <summary>
        /// Lets the base builder work on the converted classification instead of the original
        /// description; the result may be null.
        /// </summary>
        protected override ILegendDescription GetTransformedDescription(ILegendDescription originalDescription)
        {
            return GetKlassifizierungDescription(originalDescription);
        }
        
        /// <summary>
        /// Returns the first HistogrammElement among the legend's children, or null; it scans the
        /// children on each access, and setters read it several times.
        /// </summary>
        private HistogrammElement Histogramm
        {
            get
            {
                if (Legende == null)
                    return null;

                foreach (WindowlessComponent child in Legende.Childs)
                {
                    if (child is HistogrammElement)
                        return child as HistogrammElement;
                }

                return null;
            }
        }

        /// <summary>
        /// Only the ClassificationDescription type counts as supported, even though other
        /// descriptions can be converted on the way in.
        /// </summary>
        public override bool IsSupported(DescriptionType legendDescriptionTypes)
        {
            return ((legendDescriptionTypes == ClassificationDescription.DescriptionType_ClassificationDescription));
        }

        /// <summary>
        /// Suggests a label interval from the classification by asking a temporary
        /// HistogrammElement; nothing is changed when no classification can be derived.
        /// </summary>
        public override void InitDefaults(ILegendDescription description, InitDefaultsModes mode)
        {
            InitSortOrderDefaults(description, mode);

            if (GetKlassifizierungDescription(description) != null)
            {
                // Bestimme eine Intervallweite...
                var component = new HistogrammElement
                {
                    KlassifizierungDescription = GetKlassifizierungDescription(description)
                };

                // Setting Intervall here goes through the normal setter, so it raises change
                // events and a rebuild request.
                Intervall = component.GetProposedInterval();
            }
        }

        public override LegendDescriptionRequirements GetRebuildRequirements(DescriptionType descriptionType)
        {
            // Gives the same requirements for every description type.
            return LegendDescriptionRequirements.Analyses 
                   | LegendDescriptionRequirements.Values;
        }

        public override void Rebuild(ILegendDescription description)
        {
            // A missing legend returns quietly before the null check on description, so a null
            // description only throws once a legend exists.
            if (Legende == null)
                return;

            if (description == null)
                throw new ArgumentNullException(nameof(description));

            ClassificationDescription k = GetKlassifizierungDescription(description);
            // The continuous flag is taken from the original description type, before conversion,
            // because the converted object is always a ClassificationDescription.
            bool originIsKontinuierlich = description is ColorGradientDescription;


            var ctrl = Legende.Control as IInteractiveWindowlessHost;

            // The component action and BeginInit/EndInit bracket the cell changes, and the finally
            // block closes both even when an insert throws.
            if (ctrl != null)
                ctrl.BeginComponentAction("$InsertChildElements: Füllen der Legende");
            Legende.BeginInit();


            try
            {
                Legende.EnsureColumnCount(1);
                Legende.EnsureRowCount(1);

                // An error entry replaces the histogram when there is no classification, or when
                // the description's edited features include neither Key nor DisplayName.
                if (k == null)
                    InsertError();
                else if ((description.GetEditedFeature() & (EditedFeature.Key | EditedFeature.DisplayName)) == 0)
                    InsertError();
                else
                    InsertHistogrammElement(0, 0, k, originIsKontinuierlich);
            }
            finally
            {
                Legende.EndInit();
                if (ctrl != null)
                    ctrl.EndComponentAction();
            }

            // Child elements are marked valid only after EndInit, and the legend is rebuilt last
            // so that it lays out the finished cell.
            SetChildElementsValid();
            Legende.Rebuild();
        }

        public override void ParentFontChanged()
        {
            base.ParentFontChanged();

            // Font and text colour are copied only when both a histogram and a legend exist.
            var hist = Histogramm;

            if (hist != null
                && Legende != null)
            {
                hist.Font = Legende.Font;
                hist.ForeColor = Legende.TextColor;
            }
        }

        public override void SortOrderChanged()
        {
            base.SortOrderChanged();

            if (Legende == null)
                return;

            // Passes the legend's sort order straight into the element, without starting a
            // rebuild.
            if (Histogramm != null)
                Histogramm.SortOrder = Legende.SortOrder;
        }

        public override void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);

            // The current property values act as defaults, so attributes that are missing leave
            // the settings unchanged.
            BarPadding = helper.GetAttribute("BarPadding", BarPadding);
            BarScale = helper.GetAttribute("BarScale", BarScale);
            Intervall = helper.GetAttribute("Intervall", Intervall);
            LineScale = helper.GetAttribute("LineScale", LineScale);

            // The boolean attribute maps true to None and false to ShowAll; its default is true
            // only when the current mode is already None.
            ShowRestklasse = helper.GetAttribute("ShowRestklasseNew", ShowRestklasse == ShowRestklasseModes.None)
                ? ShowRestklasseModes.None
                : ShowRestklasseModes.ShowAll;

            // The enum attribute is read second and falls back to the value from the boolean step,
            // so the newer attribute takes priority over the older one.
            ShowRestklasse = helper.GetEnumValue("ShowRestklasseMode", ShowRestklasse);
            Orientation = helper.GetEnumValue<Orientation>("Orientation");

            // A missing attribute yields -1. Only non-negative values are applied, so absence
            // keeps the current ForcedMaxBelegung.
            int maxBelegung = helper.GetAttribute("ForcedMaxBelegung", -1);
            if (maxBelegung >= 0)
                ForcedMaxBelegung = maxBelegung;

            LabelsAbove = helper.GetAttribute("LabelsAbove", LabelsAbove);
            LabelsAboveAngle = helper.GetAttribute("LabelsAboveAngle", LabelsAboveAngle);
            LabelsBelow = helper.GetAttribute("LabelsBelow", LabelsBelow);
            LabelsBelowAngle = helper.GetAttribute("LabelsBelowAngle", LabelsBelowAngle);
            // Orientation and CustomSymbolPlacement are read without an explicit fallback value.
            CustomSymbolPlacement = helper.GetEnumValue<CustomSymbolPlacement>("CustomSymbolPlacement");

            // The brush is handed to the helper as a setter callback instead of being assigned
            // right away.
            helper.ReadDelayed("NeutralBrush", af => NeutralBrush = af);

            // The base builder's data is read as child elements after all attributes have been
            // read.
            helper.ReadElements(base.ReadXml);

            // Points gcSample at the column read from XML so that InitializeLegend reuses it; with
            // no legend, gcSample becomes null.
            gcSample = Legende?.Columns[0];
        }

        public override void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            // Each setting is written as an attribute before the base class data, matching the
            // order in which ReadXml reads them.
            helper.WriteAttributeString("BarPadding", BarPadding);
            helper.WriteAttributeString("BarScale", BarScale);
            helper.WriteAttributeString("Intervall", Intervall);
            helper.WriteAttributeString("LineScale", LineScale);
            // Only the enum form of the mode is written; the older boolean attribute is read but
            // never written.
            helper.WriteEnumValue("ShowRestklasseMode", ShowRestklasse);
            helper.WriteEnumValue("Orientation", Orientation);

            // A null ForcedMaxBelegung writes no attribute, and ReadXml then keeps its current
            // value.
            if (ForcedMaxBelegung != null)
                helper.WriteAttributeString("ForcedMaxBelegung", ForcedMaxBelegung.Value);

            helper.WriteAttributeString("LabelsAbove", LabelsAbove);
            helper.WriteAttributeString("LabelsAboveAngle", LabelsAboveAngle);
            helper.WriteAttributeString("LabelsBelow", LabelsBelow);
            helper.WriteAttributeString("LabelsBelowAngle", LabelsBelowAngle);
            helper.WriteEnumValue("CustomSymbolPlacement", CustomSymbolPlacement);

            helper.WriteBaseClass(base.WriteXml);

            // A brush equal to the default is left out, so loading such a document keeps the
            // default brush.
            if (NeutralBrush != DiagramLegendDefaults.DefaultNeutralBrush)
                helper.Write("NeutralBrush", NeutralBrush);
        }

        LegendBuilderHitInfo ILegendEntryHitInfo.GetHitInfosForPoint(PointF pt)
        {
            // Hit testing is handed to the histogram element; Histogramm may be null here.
            return DelegateGetHitInfosForPointToChild(pt, Histogramm);
        }

        IEnumerable<IHighlightableRegion> IHighlightableRegions.GetHighlightableRegions()
        {
            // Returns an empty array when there is no histogram element, so callers never get
            // null.
            return ((IHighlightableRegions)Histogramm)?.GetHighlightableRegions() ?? new IHighlightableRegion[0];
        }

        #endregion Methods 



        #region Properties (13) 

        [LTPropertyRes("Balkenabstand")]
        [TypeConverter(typeof (BoolDefaultTypeConverter))]
        [DataMember(Name = "BarPadding")]
        public bool BarPadding
        {
            get { return m_bBarPadding; }
            set
            {
                // Each setter first skips a value equal to the current one, so no events or
                // rebuilds happen for a no-op assignment.
                if (Equals(BarPadding, value))
                    return;

                RaisePropertyChanging(nameof(BarPadding));
                m_bBarPadding = value;

                if (Histogramm != null)
                    Histogramm.BarPadding = value;

                RaisePropertyChanged(nameof(BarPadding));
                // The new value is also pushed into the live element, and a rebuild is still
                // requested after the change event.
                RaiseRebuildRequired();
            }
        }

        public float BarScale
        {
            get { return m_fBarScale; }
            set
            {
                if (BarScale == value)
                    return;

                // The equality check runs first, so assigning the current value never throws, even
                // when it is out of range.
                if (value < 0.1f || value > 10)
                    throw new ArgumentOutOfRangeException();

                RaisePropertyChanging(nameof(BarScale));
                m_fBarScale = value;

                if (Histogramm != null)
                    Histogramm.BarScale = value;

                RaisePropertyChanged(nameof(BarScale));
                RaiseRebuildRequired();
            }
        }

        [LTPropertyRes("Beschriftungsintervall")]
        public uint Intervall
        {
            get { return m_nIntervall; }
            set
            {
                if (Equals(Intervall, value))
                    return;

                // For a uint this rejects only 0.
                if (value < 1)
                    throw new ArgumentException(WindowlessControls_Resources.DerWertFuerIntervallMussGroessergleich1Sein);

                RaisePropertyChanging(nameof(Intervall));
                m_nIntervall = value;

                if (Histogramm != null)
                    Histogramm.Intervall = value;

                RaisePropertyChanged(nameof(Intervall));
                RaiseRebuildRequired();
            }
        }

        /// <summary>
        /// Stores nothing of its own: the getter reads the element's line count, or 1 when there is
        /// no element, and the setter rescales Intervall.
        /// </summary>
        public uint Lines
        {
            get { return Histogramm?.Lines ?? 1; }
            set
            {
                if (Equals(Lines, value))
                    return;

                uint old = Lines;
                // Returns early when the element reports 0 lines, which avoids dividing by zero
                // below.
                if (old == 0)
                    return;

                // An increase rounds the ratio; for example, going from 4 to 11 lines gives 2.75,
                // rounded to 3, and Intervall 20 becomes (uint)(20 × 1/3) = 6.
                float relation = value / (float)old;
                
                if (relation > 1)
                    relation = (float)System.Math.Round(relation);

                float invRelation = 1f / relation;

                // A decrease rounds the inverse instead; going from 4 to 1 line gives an inverse
                // of 4, so Intervall 20 becomes 80, while going from 4 to 3 rounds 1.33 to 1 and
                // leaves Intervall unchanged.
                if (relation < 1)
                    invRelation = (float)System.Math.Round(invRelation);

                // Math.Max keeps the result at 1 or more, because the Intervall setter throws for
                // 0.
                Intervall = System.Math.Max(1u, (uint)(Intervall * invRelation));

            }
        }

        public float LineScale
        {
            get { return m_fLineScale; }
            set
            {
                if (LineScale == value)
                    return;

                if (value < 0.1f || value > 10)
                    throw new ArgumentOutOfRangeException();

                RaisePropertyChanging(nameof(LineScale));
                m_fLineScale = value;

                if (Histogramm != null)
                    Histogramm.LineScale = value;

                RaisePropertyChanged(nameof(LineScale));
                RaiseRebuildRequired();
            }
        }

        [LTPropertyRes("Orientierung")]
        [TypeConverter(typeof(OrientationTypeTypeConverter))]
        public Orientation Orientation
        {
            get { return m_orientation; }
            set
            {
                if (Equals(Orientation, value))
                    return;

                RaisePropertyChanging(nameof(Orientation));
                m_orientation = value;

                if (Histogramm != null)
                    Histogramm.Orientation = value;

                RaisePropertyChanged(nameof(Orientation));
                RaiseRebuildRequired();
            }
        }

        [LTPropertyRes("NeutralBrush")]
        [CategoryRes("Darstellung")]
        public Brush NeutralBrush
        {
            get { return m_neutralBrush; }
            set
            {
                // Null throws before the equality check, so null is rejected even when nothing
                // would change.
                if (value == null)
                    throw new ArgumentNullException(nameof(NeutralBrush));

                if (Equals(NeutralBrush, value))
                    return;

                RaisePropertyChanging(nameof(NeutralBrush));

                // The new brush is applied by repainting the element, without a rebuild request;
                // the field is updated only after the element has been changed.
                if (Histogramm != null)
                {
                    Histogramm.BarFill = value;
                    Histogramm.Invalidate();
                }

                m_neutralBrush = value;
                RaisePropertyChanged(nameof(NeutralBrush));
            }
        }

        [LTPropertyRes("CustomSymbolPlacement")]
        [CategoryRes("Darstellung")]
        public CustomSymbolPlacement CustomSymbolPlacement
        {
            get { return m_customSymbolPlacement; }
            set
            {
                if (CustomSymbolPlacement == value)
                    return;

                RaisePropertyChanging(nameof(CustomSymbolPlacement));

                if (Histogramm != null)
                {
                    Histogramm.CustomSymbolPlacement = value;
                    Histogramm.Invalidate();
                }

                m_customSymbolPlacement = value;
                RaisePropertyChanged(nameof(CustomSymbolPlacement));
                // Unlike most setters, this one marks the child elements invalid instead of asking
                // for a rebuild.
                InvalidateChildElements();
            }
        }

        /// <remarks>Die Eigenschaft muss sich in der Reihenfolge im Browser hinter der Eigenschaft "Orientation" befinden!</remarks>
        [LTPropertyRes("AnzeigeNichtKlassifizierte")]
        [DataMember(Name = "ShowRemainingClass")]
        [TypeConverter(typeof(ShowRestklasseModesConverter))]
        public ShowRestklasseModes ShowRestklasse
        {
            get { return m_showRestklasseMode; }
            set
            {
                if (Equals(ShowRestklasse, value))
                    return;

                RaisePropertyChanging(nameof(ShowRestklasse));
                m_showRestklasseMode = value;

                if (Histogramm != null)
                    Histogramm.ShowRestklasse = value;

                RaisePropertyChanged(nameof(ShowRestklasse));
                RaiseRebuildRequired();
            }
        }

        public int? ForcedMaxBelegung
        {
            get { return m_forcedMaxBelegung; }
            set
            {
                if (ForcedMaxBelegung == value)
                    return;

                // Null is allowed and clears the forced value; only negative numbers throw.
                if (value != null && value.Value < 0)
                    throw new ArgumentOutOfRangeException();

                RaisePropertyChanging(nameof(ForcedMaxBelegung));
                m_forcedMaxBelegung = value;

                if (Histogramm != null)
                    Histogramm.ForcedMaxBelegung = value;

                RaisePropertyChanged(nameof(ForcedMaxBelegung));
                RaiseRebuildRequired();
            }
        }

        private string m_labelsAbove;
        [LTPropertyRes("LabelsAbove")]
        [DataMember(Name = "LabelsAbove")]
        public string LabelsAbove
        {
            get { return m_labelsAbove; }
            set
            {
                if (Equals(LabelsAbove, value))
                    return;

                RaisePropertyChanging("LabelsAbove");
                m_labelsAbove = value;

                if (Histogramm != null)
                    Histogramm.LabelsAbove = value;

                RaisePropertyChanged("LabelsAbove");
                RaiseRebuildRequired();
            }
        }

        private float m_labelsAboveAngle;
        [LTPropertyRes("LabelsAboveAngle")]
        [DataMember(Name = "LabelsAboveAngle")]
        public float LabelsAboveAngle
        {
            get { return m_labelsAboveAngle; }
            set
            {
                if (Equals(LabelsAboveAngle, value))
                    return;

                RaisePropertyChanging("LabelsAboveAngle");
                m_labelsAboveAngle = value;

                if (Histogramm != null)
                    Histogramm.LabelsAboveAngle = value;

                RaisePropertyChanged("LabelsAboveAngle");
                RaiseRebuildRequired();
            }
        }

        private string m_labelsBelow;
        [LTPropertyRes("LabelsBelow")]
        [DataMember(Name = "LabelsBelow")]
        public string LabelsBelow
        {
            get { return m_labelsBelow; }
            set
            {
                if (Equals(LabelsBelow, value))
                    return;

                RaisePropertyChanging("LabelsBelow");
                m_labelsBelow = value;

                if (Histogramm != null)
                    Histogramm.LabelsBelow = value;

                RaisePropertyChanged("LabelsBelow");
                RaiseRebuildRequired();
            }
        }

        private float m_labelsBelowAngle;
        [LTPropertyRes("LabelsBelowAngle")]
        [DataMember(Name = "LabelsBelowAngle")]
        public float LabelsBelowAngle
        {
            get { return m_labelsBelowAngle; }
            set
            {
                if (Equals(LabelsBelowAngle, value))
                    return;

                RaisePropertyChanging("LabelsBelowAngle");
                m_labelsBelowAngle = value;

                if (Histogramm != null)
                    Histogramm.LabelsBelowAngle = value;

                RaisePropertyChanged("LabelsBelowAngle");
                RaiseRebuildRequired();
            }
        }
        #endregion Properties 

        #region Fields 

        /// <summary>
        /// Single column and row that InitializeLegend installs in the legend grid.
        /// </summary>
        GridColumn gcSample = new GridColumn();
        GridRow grSample = new GridRow();

        #endregion Fields 
    }


    /// <summary>
    /// Copies sample-value settings between legend builders that implement ISampleValuesSupport;
    /// builders that lack it are ignored.
    /// </summary>
    public static class SampleValueProperties
    {
        #region Methods (2) 

        // Public Methods (2) 

        public static object SaveProperties(ILegendBuilder legendBuilder)
        {
            // Returns the builder itself rather than a snapshot, so RestoreProperties later reads
            // whatever that object holds at restore time.
            var slb = legendBuilder as ISampleValuesSupport;

            if (slb == null)
                return null;

            return slb;
        }

        public static bool RestoreProperties(ILegendBuilder legendBuilder, object savedState)
        {
            // Returns false without changes when either the target or the saved state does not
            // implement ISampleValuesSupport.
            var slb = legendBuilder as ISampleValuesSupport;

            if (slb == null)
                return false;

            var origslb = savedState as ISampleValuesSupport;

            if (origslb == null)
                return false;

            slb.PseudoValueLabelling = origslb.PseudoValueLabelling;
            slb.LegendSampleValueMode = origslb.LegendSampleValueMode;

            // The manual values are copied into a new collection, so the target does not share the
            // source's collection, and a null source list leaves it empty.
            var svc = new LegendBuilders.SampleValues.SampleValueCollection();

            if (origslb.ManualSampleValues != null)
                svc.AddRange(origslb.ManualSampleValues);

            slb.ManualSampleValues = svc;

            return true;
        }

        #endregion Methods 
    }
}
