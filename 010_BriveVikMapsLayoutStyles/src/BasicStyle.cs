/*
 * Provides the shared base for map styles. It holds the Guid and name, visibility, unit, and a
 * scale denominator range, plus the flags that decide which of these a user may edit through the
 * property grid. Setters for name, unit, the scale bounds and the edit wrappers compare with the
 * current value and raise PropertyChanging before and PropertyChanged after the change, with the
 * property name supplied by CallerMemberName. Subclasses call CopyBaseMembers from their Clone,
 * and pass base.ReadXml and base.WriteXml to the XML helpers so the base attributes share one
 * element with the subclass data. Each instance can hold an optional service provider, which
 * GetService queries.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;

namespace BriveVik.Maps.Layout.Styles
{
    /// <summary>
    /// Grundelemente eines Styles.
    /// </summary>
    [DefaultResourceClass(typeof(PropertiesResources))]
    [UnitProperty("Unit")]
    public abstract class BasicStyle : IStyleWithVisibility, IStyleWithEditableUnit, IScaleDependentStyle
    {
        /// <summary>
        /// Each new style gets a fresh Guid. ReadXml replaces it with the stored value, and
        /// CopyBaseMembers gives clones the same value.
        /// </summary>
        Guid                         m_guid        = Guid.NewGuid();
        string                       m_name;
        bool                         m_bVisible    = true;
        /// <summary>
        /// Keeps the enum's default value until it is set or read from XML.
        /// </summary>
        Units                        m_unit;

        /// <summary>
        /// Gibt an oder legt fest, welchem Kartenmaßstab dieser Präsentationsstil aufwärts gilt.
        /// </summary>
        public const   int           DefaultScaleDenominatorMin = 0;
        /// <summary>
        /// The scale range defaults to 0 up to Int32.MaxValue. ReadXml falls back to these bounds,
        /// not to the current values, when the attributes are missing.
        /// </summary>
        int                          m_massstabszahlVon         = DefaultScaleDenominatorMin;

        /// <summary>
        /// Gibt an oder legt fest, welchem Kartenmaßstab dieser Präsentationsstil abwärts gilt.
        /// </summary>
        public const   int           DefaultScaleDenominatorMax = Int32.MaxValue;
        int                          m_massstabszahlBis = DefaultScaleDenominatorMax;

        /// <summary>
        /// Optional service provider that stays null until it is set through SetServiceProvider or
        /// the explicit interface property. Clones share it by reference.
        /// </summary>
        IServiceProvider             _sp;
        #region Implementation of IServiceProviderSite
        /// <summary>
        /// Returns the provider's service, or null when no provider is set or the provider has no
        /// service of that type.
        /// </summary>
        public object GetService(Type serviceType)
        {
            var f = _sp?.GetService(serviceType);
            if (f != null)
                return f;
            return null;
        }
        IServiceProvider IServiceProviderSite.ServiceProvider { get => _sp; set => _sp = value; }
        #endregion
        /// <summary>
        /// Legt den ServiceProvider dieses Objektes fest.
        /// </summary>
        public void SetServiceProvider(IServiceProvider sp) => (this as IServiceProviderSite).ServiceProvider = sp;

        #region Konstruktor
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public BasicStyle()
        {

        }
        /// <summary>
        /// Calls Initializer.Initialize once, before BasicStyle or any subclass is first used.
        /// </summary>
        static BasicStyle()
        {
            Initializer.Initialize();
        }

        /// <summary>
        /// Gibt das Objekt frei.
        /// </summary>
        public virtual void Dispose()
        {
            // Drops all subscribers, so handlers are no longer reached through this object and
            // later changes notify nobody.
            PropertyChanged = null;
            PropertyChanging = null;
        }

        #endregion

        #region Implementation of IXmlSerializable
        /// <summary>
        /// Für XML-Serialisieurng benötigt.
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            // No schema is provided, and returning null is the usual IXmlSerializable answer.
            return null;
        }

        /// <summary>
        /// Liest XML. Fro IXmlSerializable
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

            // Each of these attributes falls back to the current value when absent, so a missing
            // Visible keeps true. Name and Unit go through their setters and may raise change
            // events while reading, whereas Guid and Visible are assigned to the fields directly.
            Name                      = rh.GetAttribute("Name", Name);
            m_guid                    = rh.GetAttribute("Guid", Guid);
            m_bVisible                = rh.GetAttribute("Visible", Visible);
            Unit                      = rh.GetEnumValue<Units>("Unit", Unit);
            AllowUserEditVisibility   = rh.GetAttribute("AllowUserEditVisibility", AllowUserEditVisibility);
            AllowUserEditMassstabszahlen = rh.GetAttribute("AllowUserEditMassstabszahlen", AllowUserEditMassstabszahlen);
            AllowUserEditUnit         = rh.GetAttribute("AllowUserEditUnit", AllowUserEditUnit);
            // The scale bounds fall back to the defaults instead of the current values. A missing
            // MassstabszahlVon therefore resets the lower bound to 0, even on a style that had
            // another value.
            ScaleDenominatorMin          = rh.GetAttribute("MassstabszahlVon", DefaultScaleDenominatorMin);
            ScaleDenominatorMax          = rh.GetAttribute("MassstabszahlBis", DefaultScaleDenominatorMax);

            // Null is passed because there is no further base reader to chain to.
            rh.ReadElements(null);
        }

        /// <summary>
        /// Schreibt XML. Für IXmlSerializable
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);

            wh.WriteAttributeString("Name", Name);
            wh.WriteAttributeString("Guid", Guid);
            wh.WriteAttributeString("Visible", Visible);
            wh.WriteEnumValue<Units>("Unit", Unit);
            wh.WriteAttributeString("AllowUserEditVisibility", AllowUserEditVisibility);
            wh.WriteAttributeString("AllowUserEditMassstabszahlen", AllowUserEditMassstabszahlen);
            wh.WriteAttributeString("AllowUserEditUnit", AllowUserEditUnit);
            // The default is passed along with each scale bound, matching the defaults ReadXml
            // uses when the attribute is missing.
            wh.WriteAttributeString("MassstabszahlVon", ScaleDenominatorMin, DefaultScaleDenominatorMin);
            wh.WriteAttributeString("MassstabszahlBis", ScaleDenominatorMax, DefaultScaleDenominatorMax);
            // Null ends the chain of base writers.
            wh.WriteBaseClass(null);
        }

        #endregion

        #region Implementation of IStyle

        /// <summary>
        /// Skaliert den Stil mit dem übergebenen Faktor.
        /// </summary>
        public abstract void Scale(float fakX, float fakY);

        /// <summary>
        /// Klont das Objekt.
        /// </summary>
        public abstract object Clone();

        #endregion

        #region Properties

        /// <summary>
        /// Gibt den Namen des Symbolstils zurück bzw. legt den Namen des Symbolstils fest.
        /// </summary>
        public string Name
        {
            get { return m_name; }
            set
            {
                // Equals also handles null names, and an unchanged name raises no events.
                if (Equals(m_name, value))
                    return;

                RaisePropertyChanging();
                m_name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Read-only. The Guid changes only through ReadXml or CopyBaseMembers.
        /// </summary>
        public Guid Guid => m_guid;

#region PropertyChanged/-cing
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this without
        /// arguments.
        /// </summary>
        protected void RaisePropertyChanging([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            => PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

        public event PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
#endregion

        public Units Unit
        {
            get
            {
                return m_unit;
            }
            set
            {
                // Only a different unit raises the change events.
                if (Equals(m_unit, value))
                    return;

                RaisePropertyChanging();
                m_unit = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Only the value 1 allows editing, so 0 or any other number denies it.
        /// </summary>
        bool IStyleWithEditableUnit.AllowEditUnit()
        {
            return AllowUserEditUnit == 1;
        }

        #region Visiblity
        /// <summary>
        /// Plain setter without change events. Property-grid edits go through _EditVisible, which
        /// raises them.
        /// </summary>
        public bool Visible
        {
            get { return m_bVisible; }
            set
            {
                m_bVisible = value;
            }
        }

        /// <summary>
        /// Named as the Condition of the _EditVisible grid entry.
        /// </summary>
        public bool AllowUserEditVisibility { get; set; }

        [CategoryVisibility, PropertyVisible(Order = 1, Condition = nameof(AllowUserEditVisibility))]
        [TypeConverter(typeof(BoolVisibleTypeConverter))]
        public bool _EditVisible
        {
            get { return Visible; }
            set
            {
                if (_EditVisible == value)
                    return;
                RaisePropertyChanging();
                Visible = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Copies the base state into a newly created clone. Most fields are written directly, so
        /// the clone raises no events for them, while the scale bounds go through their setters and
        /// may notify the clone's subscribers.
        /// </summary>
        protected void CopyBaseMembers(BasicStyle dst)
        {
            if (m_name != null)
                dst.m_name = (string) m_name.Clone();

            // The clone shares this style's service provider and Guid, so both report the same
            // identity.
            dst._sp                  = _sp;
            dst.m_guid               = m_guid;
            dst.m_bVisible           = m_bVisible;
            dst.m_unit               = m_unit;
            dst.AllowUserEditUnit    = AllowUserEditUnit;
            dst.AllowUserEditVisibility = AllowUserEditVisibility;
            dst.AllowUserEditMassstabszahlen = AllowUserEditMassstabszahlen;
            dst.ScaleDenominatorMin        = ScaleDenominatorMin;
            dst.ScaleDenominatorMax        = ScaleDenominatorMax;
        }

        public override string ToString()
        {
            if (Name != null)
                return Name;
            // Unnamed styles show a resource text instead of null.
            return Styles_Resources.Geklammert_Unbenannt;
        }

        /// <summary>
        /// Integer flag read by AllowEditUnit, where only 1 allows editing. It is also named as the
        /// Condition of the EditUnit grid entries.
        /// </summary>
        public int AllowUserEditUnit { get; set; }

        /// <summary>
        /// Gibt an oder legt fest, ob der Benutzer die Maßstabszahlen dieses Stils im Designer ändern kann.
        /// </summary>
        public bool                               AllowUserEditMassstabszahlen { get; set; }

        /// <summary>
        /// Exposes this style itself so one editor can work on both bounds together. Assigning
        /// copies min first and then max, each through its own setter with its own events, and a
        /// null value is ignored.
        /// </summary>
        [CategoryVisibility, PropertyMassstabsbereich(Condition = nameof(AllowUserEditMassstabszahlen))]
        [TypeConverter(typeof(ScaleDependentStyleConverter))]
        [Editor(typeof(MaßstabsbereichTypeEditor), typeof(BriveVik.Drawing.Design.LTTypeEditor))]
        public IScaleDependentStyle ScaleDependentStyle
        {
            get { return this; }
            set
            {
                if (value == null)
                    return;
                ScaleDenominatorMin = value.ScaleDenominatorMin;
                ScaleDenominatorMax = value.ScaleDenominatorMax;
            }
        }
        /// <summary>
        /// Gibt an oder legt fest, welchem Kartenmaßstab dieser Präsentationsstil aufwärts gilt.
        /// </summary>
        [DefaultValue(DefaultScaleDenominatorMin)]
        public int                       ScaleDenominatorMin
        {
            // Read and written under the attribute name MassstabszahlVon.
            get { return m_massstabszahlVon; }
            set
            {
                if (ScaleDenominatorMin == value)
                    return;
                RaisePropertyChanging();
                m_massstabszahlVon = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Gibt an oder legt fest, welchem Kartenmaßstab dieser Präsentationsstil abwärts gilt.
        /// </summary>
        [DefaultValue(DefaultScaleDenominatorMax)]
        public int                       ScaleDenominatorMax
        {
            // Read and written under the attribute name MassstabszahlBis.
            get { return m_massstabszahlBis; }
            set
            {
                if (ScaleDenominatorMax == value)
                    return;
                RaisePropertyChanging();
                m_massstabszahlBis = value;
                RaisePropertyChanged();
            }
        }

        #endregion
    }
}
