/*
 * BaseStyle is the abstract base for layout styles that sit on an IDarstellung. It exposes the
 * darstellung's legend text, ID, visibility flag and visible range as property-grid properties
 * that raise Changing/Changed events. It also writes selected attributes to XML and supplies
 * service-provider and edit-command plumbing. Subclasses must implement Clone and may override the
 * scaling and unit hooks; by default the unit reads as Pixel and setting it throws
 * NotSupportedException. The visible range is stored as Melrania visibility values and converted
 * through VisibilityConversion to scale denominators, with Int32.MaxValue and Double.MaxValue
 * standing for an unlimited maximum.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using BriveVik.Common.ComponentModel;
using BriveVik.BrinoVik;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Drawing.Design;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    [DefaultResourceClass(typeof(MapsLayoutStyles_Resources))]
    [UnitProperty(nameof(Unit))]
    internal abstract class BaseStyle : IStyle, IServiceProviderSite, IServiceProvider, IScaleDependentStyle, IStyleWithEditableUnit, IEditCommands
    {
        /// <summary>
        /// Set only through the explicit IServiceProviderSite property. While it is unset,
        /// GetService returns null.
        /// </summary>
        private IServiceProvider _sp;

        /// <summary>
        /// Set by SetEditCommands. Null until then.
        /// </summary>
        private CommandCollection _commands;

        public abstract object Clone();

        static BaseStyle()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseStyle));
        }

        /// <summary>
        /// The Show* and AllowEditUnit values are named in the Condition arguments of the
        /// attributes below. Subclasses change them in their constructors to hide fields.
        /// </summary>
        public bool ShowLabel { get; set; } = true;

        public int ShowVisible { get; set; } = 1;

        /// <summary>
        /// Read from the static MelraniaLogicalLayer.UseScaleBasedVisibilities when each instance
        /// is created, so a later change to that setting does not affect styles that already exist.
        /// </summary>
        public int ShowScaleDependentStyle { get; set; } = MelraniaLogicalLayer.UseScaleBasedVisibilities ? 1 : 0;

        public bool AllowEditUnit { get; set; } = true;

        /// <summary>
        /// A null darstellung throws ArgumentNullException. Every instance, clones included, gets a
        /// fresh Guid.
        /// </summary>
        protected BaseStyle(IDarstellung darstellung)
        {
            if (darstellung == null)
                throw new ArgumentNullException();
            Darstellung = darstellung.CloneIfClonable();
            Guid = Guid.NewGuid();
        }

        public IDarstellung Darstellung { get; private set; }

        public Guid Guid { get; private set; }

        /// <summary>
        /// The default does nothing, so Scale has no effect unless a subclass overrides this.
        /// </summary>
        protected virtual void InternalScale(float fakX, float fakY)
        {

        }

        public void Scale(float fakX, float fakY)
        {
            InternalScale(fakX, fakY);
        }

        /// <summary>
        /// Maps the three layout units to MStyleUnits. Any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected virtual MStyleUnits GetMelraniaStyleUnit(Layout.Styles.Units unit)
        {
            switch (unit)
            {
                case Layout.Styles.Units.Pixel:
                    return MStyleUnits.Pixel;
                case Layout.Styles.Units.Millimeter:
                    return MStyleUnits.Millimeter;
                case Layout.Styles.Units.Map:
                    return MStyleUnits.Map;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected virtual Layout.Styles.Units InternalGetUnit()
        {
            return Layout.Styles.Units.Pixel;
        }

        /// <summary>
        /// Setting Unit throws unless a subclass overrides this.
        /// </summary>
        protected virtual void InternalSetUnit(Layout.Styles.Units unit)
        {
            throw new NotSupportedException();
        }

        public Layout.Styles.Units Unit
        {
            get { return InternalGetUnit(); }
            set { InternalSetUnit(value); }
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Only Name is read, with the current Name passed as the second argument. Since Name is
        /// the legend text, Legendentext is restored through it; ID, Invisible, VisibleFrom and
        /// VisibleTo are written by WriteXml but not read here.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            var reader2 = new LTXmlReaderHelper(reader);
            Name = reader2.GetAttribute("Name", Name);
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            var writer2 = new LTXmlWriterHelper(writer);
            writer2.WriteAttributeString("Name", Name);
            // Name and Legendentext hold the same value, because Name returns
            // Darstellung.Legendentext.
            writer2.WriteAttributeString("Legendentext", Darstellung.Legendentext);
            writer2.WriteAttributeString("ID", Darstellung.ID);
            writer2.WriteAttributeString("Invisible", Darstellung.Invisible);
            writer2.WriteAttributeString("VisibleFrom", Darstellung.VisibleFrom);
            writer2.WriteAttributeString("VisibleTo", Darstellung.VisibleTo);
        }

        /// <summary>
        /// Writes the same field as Label but raises no property events.
        /// </summary>
        public string Name
        {
            get { return Darstellung.Legendentext; }
            set
            {
                if (value == Name)
                    return;
                Darstellung.Legendentext = value;
            }
        }

        public object GetService(Type serviceType)
        {
            object res = _sp?.GetService(serviceType);
            if (res != null)
                return res;
            return null;
        }

        #region INotifyPropertyChange

        public event PropertyChangingEventHandler PropertyChanging;

        protected void RaisePropertyChanging(string propertyName)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IScaleDependentStyle

        /// <summary>
        /// The conversion result is truncated to int.
        /// </summary>
        public int ScaleDenominatorMin
        {
            get
            {
                return (int)VisibilityConversion.MelraniaVisibilityToMassstabszahl(Darstellung.VisibleFrom);
            }
            set
            {
                // The assert fires on every call, but the value is still stored. The converter
                // gets false here, while the ScaleDependentStyle setter passes true.
                TraceHelper.Assert(false, "Wird diese Stelle verwendet?");
                Darstellung.VisibleFrom = VisibilityConversion.MassstabszahlToMelraniaVisibility(value, false);
            }
        }

        public int ScaleDenominatorMax
        {
            get
            {
                double to = VisibilityConversion.MelraniaVisibilityToMassstabszahl(Darstellung.VisibleTo);
                // A Double.MaxValue result means no upper limit. It maps to Int32.MaxValue because
                // casting it to int would not give a meaningful number.
                return to == Double.MaxValue ? Int32.MaxValue : (int)to;
            }
            set
            {
                TraceHelper.Assert(false, "Wird diese Stelle verwendet?");
                Darstellung.VisibleTo = VisibilityConversion.MassstabszahlToMelraniaVisibility(value, false);
            }
        }

        #endregion

        #region IServiceProviderSite

        IServiceProvider IServiceProviderSite.ServiceProvider
        {
            get { return _sp; }
            set { _sp = value; }
        }

        #endregion

        #region IEditCommands

        public void SetEditCommands(CommandCollection commands)
        {
            _commands = commands;
        }

        public CommandCollection GetEditCommands(IServiceProvider context)
        {
            // When no commands were set, a new empty collection is returned each time and is not
            // stored.
            return _commands ?? new CommandCollection();
        }

        #endregion

        [CategoryAllgemein]
        [PropertyBezeichnung(Condition = nameof(ShowLabel))]
        public string Label
        {
            get
            {
                return Darstellung.Legendentext;
            }
            set
            {
                // string.Equals compares ordinally and treats two nulls as equal, so setting the
                // same text raises no events.
                if (string.Equals(Darstellung.Legendentext, value))
                    return;
                RaisePropertyChanging(nameof(Label));
                Darstellung.Legendentext = value;
                RaisePropertyChanged(nameof(Label));
            }
        }

        /// <summary>
        /// The value 2 is used when extended editing is allowed, and 0 otherwise.
        /// </summary>
        public virtual int ShowInternalID =>
            AssemblyGlobalProperties.AllowExtendedEditing() ? 2 : 0;

        [CategoryAllgemein]
        [LTProperty("Interne ID", "", Order = 11, Condition = nameof(ShowInternalID))]
        public ushort InternalID
        {
            get { return Darstellung.ID; }
            set
            {
                if (InternalID == value)
                    return;
                RaisePropertyChanging(nameof(InternalID));
                Darstellung.ID = value;
                RaisePropertyChanged(nameof(InternalID));
            }
        }

        [CategoryVisibility]
        [PropertyVisible(Condition = nameof(ShowVisible))]
        [TypeConverter(typeof(BoolVisibleTypeConverter))]
        public bool Visible
        {
            // Stored inverted, as Invisible on the darstellung.
            get { return !Darstellung.Invisible; }
            set
            {
                if (Visible == value)
                    return;
                RaisePropertyChanging(nameof(Visible));
                Darstellung.Invisible = !value;
                RaisePropertyChanged(nameof(Visible));
            }
        }

        [CategoryVisibility]
        [PropertyMassstabsbereich(Condition = nameof(ShowScaleDependentStyle))]
        [TypeConverter(typeof(ScaleDependentStyleConverter))]
        [Editor(typeof(MaßstabsbereichTypeEditor), typeof(LTTypeEditor))]
        public DefaultScaleDependentStyle ScaleDependentStyle
        {
            // A new object is built on each read, so changing its bounds has no effect until it is
            // assigned back through the setter.
            get
            {
                double from = VisibilityConversion.MelraniaVisibilityToMassstabszahl(Darstellung.VisibleFrom);
                int minScaleDenominator = (int)from;
                double to = VisibilityConversion.MelraniaVisibilityToMassstabszahl(Darstellung.VisibleTo);
                int maxScaleDenominator = to == Double.MaxValue ? Int32.MaxValue : (int)to;

                DefaultScaleDependentStyle res = new DefaultScaleDependentStyle();
                res.ScaleDenominatorMin = minScaleDenominator;
                res.ScaleDenominatorMax = maxScaleDenominator;
                return res;
            }
            set
            {
                // A null value is ignored, and the range stays as it was.
                if (value == null)
                    return;
                double minScaleDenominator = value.ScaleDenominatorMin;
                float melraniaVisibleFrom = VisibilityConversion.MassstabszahlToMelraniaVisibility(minScaleDenominator, true);
                // Mirrors the getter: Int32.MaxValue becomes Double.MaxValue before conversion, so
                // an unlimited maximum read as Int32.MaxValue round-trips.
                double maxScaleDenominator = value.ScaleDenominatorMax == Int32.MaxValue ? (double)Double.MaxValue : value.ScaleDenominatorMax;
                float melraniaVisibleTo = VisibilityConversion.MassstabszahlToMelraniaVisibility(maxScaleDenominator, true);
                // Changing and Changed are raised as a pair if either bound moved.
                bool changed = Darstellung.VisibleFrom != melraniaVisibleFrom || Darstellung.VisibleTo != melraniaVisibleTo;
                if (changed)
                    RaisePropertyChanging(nameof(ScaleDependentStyle));
                // Both bounds are assigned even when unchanged; only the events depend on the
                // comparison.
                Darstellung.VisibleFrom = melraniaVisibleFrom;
                Darstellung.VisibleTo = melraniaVisibleTo;
                if (changed)
                    RaisePropertyChanged(nameof(ScaleDependentStyle));
            }
        }

        bool IStyleWithEditableUnit.AllowEditUnit()
        {
            return AllowEditUnit;
        }

        /// <summary>
        /// EditUnit is a read-only mirror of Unit, shown only when AllowEditUnit is true.
        /// RefreshProperties.All makes the grid re-query every property after it changes.
        /// </summary>
        [PropertyUnit(Condition = nameof(AllowEditUnit))]
        [CategoryUnits]
        [TypeConverter(typeof(MelraniaUnitsConverter))]
        [Editor(typeof(MelraniaUnitsEditor), typeof(LTTypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public Layout.Styles.Units EditUnit
        {
            get { return Unit; }
        }
    }
}
