/*
 * Presents an MGrenzdarstellung record as an object for a property grid. Each attributed property
 * reads or writes a field of the wrapped record, converting between shown and stored form, and
 * fires PropertyChanged only after a real change. The boolean and int members named in the
 * Condition arguments decide which entries appear, so Doppellinie controls which colour entries
 * appear. Scale and Geographie must be set before Width is edited, because its setter divides by
 * Scale and then snaps the result to the raster of the Geographie. Each static constructor
 * registers its type with LtPropertySpecTypeDescriptionProvider. EditableGrenzdarstellung adds
 * nothing but its own registration.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter;
using DefaultResourceClassAttribute = BriveVik.Common.PropertyGrid.DefaultResourceClass;
using VisibleTypeConverter = BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects.VisibleTypeConverter;
using BriveVik.Maps.Providers.SpecialSupports;


namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects
{
    /// <summary>
    /// Wraps one record; setters change that record directly, except VisibleInLegends, which is
    /// kept only in this wrapper.
    /// </summary>
    [DefaultResourceClassAttribute("BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.SurrogateMelraniaObjects_Resources")]
    internal class EditableLineOnlyGrenzdarstellung : IEditableGrenzdarstellung
    {
        /// <summary>
        /// Set once by the constructor without a null check; every attributed getter dereferences
        /// it, so only AllowChangeHighwayStyle tolerates null.
        /// </summary>
        private MGrenzdarstellung m_gd;
        private MGeographie m_geo;
        /// <summary>
        /// Factor between stored and shown width: shown = stored × scale. The default 1 leaves
        /// values as stored; with 0, entering 0 gives NaN and the Width setter throws.
        /// </summary>
        private float m_fScale = 1.0f;
        /// <summary>
        /// Read only by AllowChangeHighwayStyle; false hides the Doppellinie entry for every ID.
        /// </summary>
        private bool m_bAllowZweitfarbe = true;
        /// <summary>
        /// Unlike the other settings this value is never written into the record.
        /// </summary>
        private bool m_bVisibleInLegends = false;


        public float Scale
        {
            get { return m_fScale; }
            set { m_fScale = value; }
        }


        public MGeographie Geographie
        {
            get { return m_geo; }
            set { m_geo = value; }
        }

        public bool AllowZweitfarbe
        {
            get { return m_bAllowZweitfarbe; }
            set { m_bAllowZweitfarbe = value; }
        }

        static EditableLineOnlyGrenzdarstellung()
        {
            // Runs once per type before its first use, so the registration is in place before any
            // instance is built.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableLineOnlyGrenzdarstellung));
        }


        public EditableLineOnlyGrenzdarstellung(MGrenzdarstellung gd)
        {
            m_gd = gd;
            // Created here so every setter can call Fire without a null check.
            PropertyChanged = new BriveVik.Common.EventsHandling.WeakEvent<PropertyChangedEventHandler>();
        }

        public MGrenzdarstellung Grenzdarstellung
        {
            get { return m_gd; }
        }

        /// <summary>
        /// Condition for Doppellinie: true only with a record, an ID above 20 and AllowZweitfarbe
        /// set. For example, ID 21 shows the entry and ID 20 hides it.
        /// </summary>
        public bool AllowChangeHighwayStyle
        {
            get { return m_gd != null && m_gd.ID > 20 && m_bAllowZweitfarbe; }
        }

        public BriveVik.Common.EventsHandling.WeakEvent<PropertyChangedEventHandler> PropertyChanged
        {
            get;
            set;
        }

        /// <summary>
        /// RefreshProperties.All makes the grid re-read every property after a change, which is
        /// needed because ShowSolidColorOnly and ShowTwoColors depend on this value.
        /// </summary>
        [CategoryResAttribute("Darstellung", 1), LTPropertyResAttribute("Linienstil", Condition = nameof(AllowChangeHighwayStyle), Order = 20),
        EditorAttribute(typeof(DoppellinieEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(DoppellinieTypeConverter)), RefreshProperties(RefreshProperties.All)]
        public byte Doppellinie
        {
            get
            {
                // IDs up to 20 always report 0, whatever Highway holds, so for them only the
                // single colour is shown.
                if (m_gd.ID <= 20) return 0;
                return m_gd.Highway;
            }
            set
            {
                // Compares with the getter, so for an ID up to 20, setting 0 does nothing even if
                // Highway holds another value.
                if (Doppellinie == value) return;
                m_gd.Highway = value;
                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(Doppellinie)) });
            }
        }

        /// <summary>
        /// Condition for PolygonLineColor: true whenever Doppellinie reads 0, which includes every
        /// ID up to 20.
        /// </summary>
        public bool ShowSolidColorOnly
        {
            get
            {
                return Doppellinie == 0;
            }
        }

        public bool ShowTwoColors
        {
            get
            {
                return ShowSolidColorOnly == false;
            }
        }

        /// <summary>
        /// PolygonLineColor and LineColor read and write the same LineStyle.Color. Their opposite
        /// conditions mean only one of them is listed at a time, and each fires under its own name.
        /// </summary>
        [CategoryResAttribute("Darstellung", 1), LTPropertyResAttribute("Farbe", Condition = nameof(ShowSolidColorOnly), Order = 21),
        EditorAttribute(typeof(ColorDropDownEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(ColorRGBTypeConverter))]
        public BriveVik.Drawing.Color PolygonLineColor
        {
            get { return m_gd.LineStyle.Color; }
            set
            {
                if (PolygonLineColor == value) return;
                // Changes the existing pen in place, whereas Width assigns a cloned pen.
                m_gd.LineStyle.Color = value;
                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(PolygonLineColor)) });
            }
        }


        [CategoryResAttribute("Darstellung", 1), LTPropertyResAttribute("FarbeDerRandlinien", Condition = nameof(ShowTwoColors), Order = 21),
        EditorAttribute(typeof(ColorDropDownEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(ColorRGBTypeConverter))]
        public BriveVik.Drawing.Color LineColor
        {
            get { return m_gd.LineStyle.Color; }
            set
            {
                if (LineColor == value) return;
                m_gd.LineStyle.Color = value;
                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(LineColor)) });
            }
        }

        [CategoryResAttribute("Darstellung", 1), LTPropertyResAttribute("FarbeDerInnenlinie", Condition = nameof(ShowTwoColors), Order = 22),
        EditorAttribute(typeof(ColorDropDownEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(ColorRGBTypeConverter))]
        public BriveVik.Drawing.Color SecondaryColor
        {
            // The second colour is kept in FillStyle. Only a SolidBrush yields its colour; any
            // other brush, or null, reads as Transparent.
            get
            {
                var solid = m_gd.FillStyle as SolidBrush;
                if (solid != null) return solid.Color;
                return BriveVik.Drawing.Color.Transparent;
            }
            set
            {
                if (SecondaryColor == value) return;
                // Always replaces FillStyle with a new SolidBrush, whatever brush type was there.
                m_gd.FillStyle = new SolidBrush(value);
                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(SecondaryColor)) });
            }
        }

        [CategoryResAttribute("Darstellung", 1), LTPropertyResAttribute("Linienbreite", Order = 23),
        TypeConverterAttribute(typeof(SizeFloatConverterPt0AsHaarlinie)), EditorAttribute(typeof(LineWidthEditorPt0AsHaarlinie), typeof(UITypeEditor))]
        public float Width
        {
            // For example, a stored width of 0.5 at scale 2 is shown as 1.0.
            get { return (float)(m_gd.LineStyle.Width * m_fScale); }
            set
            {
                // Compared in shown units, so re-entering the current value does nothing even
                // where raster snapping would alter it.
                if (Width == value) return;

                // For example, entering 1.0 at scale 2 gives 0.5 before snapping. A NaN result
                // throws instead of being stored.
                float fWidthStorable = (float)(value / m_fScale);
                if (float.IsNaN(fWidthStorable))
                    throw new System.InvalidOperationException("290486504: Die Breite der Grenzdarstellung kann nicht umgerechnet werden.");
                // Strichbreite ist nur über den Raster einstellbar
                fWidthStorable = (float)m_geo.GetStorableDarstellungSize(fWidthStorable);


                // The record receives a new Pen rather than having its existing one altered. The
                // pen is assigned before AdjustSizesToRaster runs, so that call works on the new
                // width.
                Pen pen = m_gd.LineStyle.CloneTyped<Pen>();
                pen.Width = fWidthStorable;
                m_gd.LineStyle = pen;
                m_gd.AdjustSizesToRaster(m_geo);

                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(Width)) });
            }
        }

        [CategoryResAttribute("Darstellung", 1), LTPropertyResAttribute("Strichlierung", Order = 24),
        EditorAttribute(typeof(DashStyleEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(DashStyleTypeConverter))]
        public DashStyle DashStyle
        {
            get { return m_gd.LineStyle.DashStyle; }
            set
            {
                if (DashStyle == value) return;
                m_gd.LineStyle.DashStyle = value;
                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(DashStyle)) });
            }
        }

        [CategoryResAttribute("BezeichnungSichtbarkeit", 4), LTPropertyResAttribute("BezeichnungInDerLegende", Order = 1)]
        public string Label
        {
            get { return m_gd.Legendentext; }
            set
            {
                if (Label == value) return;
                m_gd.Legendentext = value;
                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(Label)) });
            }
        }


        /// <summary>
        /// An int used as an on/off switch: 2 when extended editing is allowed, otherwise 0.
        /// ToString tests it with &gt; 0.
        /// </summary>
        public int ShowInternalID
        {
            get { return AssemblyGlobalProperties.AllowExtendedEditing() ? 2 : 0; }
        }


        /// <summary>
        /// Read-only; shown only under the ShowInternalID condition.
        /// </summary>
        [CategoryResAttribute("BezeichnungSichtbarkeit", 4), LTPropertyAttribute("Interner ID", "", Order = 3, Condition = nameof(ShowInternalID))]
        public uint InternalID
        {
            get { return m_gd.ID; }
        }


        [CategoryResAttribute("Cat_Sichtbarkeit", 3), LTPropertyResAttribute("SichtbarInDerKarte", Order = 0)]
        [TypeConverterAttribute(typeof(VisibleTypeConverter))]
        public bool Visible
        {
            // The record stores the inverse flag, so both directions negate.
            get { return !m_gd.Invisible; }
            set
            {
                if (Visible == value) return;
                m_gd.Invisible = !value;
                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(Visible)) });
            }
        }

        [CategoryResAttribute("Cat_Sichtbarkeit", 3), LTPropertyResAttribute("SichtbarInDerLegende", Order = 1)]
        [TypeConverterAttribute(typeof(BoolDefaultTypeConverter))]
        public bool VisibleInLegends
        {
            get { return m_bVisibleInLegends; }
            set
            {
                if (VisibleInLegends == value) return;
                m_bVisibleInLegends = value;
                PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(VisibleInLegends)) });
            }
        }

        [CategoryResAttribute("Cat_Sichtbarkeit", 3), LTPropertyResAttribute("Scale", Order = 2),
        TypeConverterAttribute(typeof(ScaleDependentStyleConverter)), EditorAttribute(typeof(MaßstabsbereichTypeEditor), typeof(UITypeEditor))]
        public DefaultScaleDependentStyle ScaleDependentStyle
        {
            get
            {
                // The record stores visibility values that are converted to scale denominators.
                // The lower bound is truncated to int; an upper bound of double.MaxValue becomes
                // int.MaxValue, so an open top end stays open instead of going through an
                // out-of-range cast.
                double m = VisibilityConversion.MelraniaVisibilityToMassstabszahl(m_gd.VisibleFrom);
                int iMin = (int)m;

                m = VisibilityConversion.MelraniaVisibilityToMassstabszahl(m_gd.VisibleTo);
                int iMax = m == double.MaxValue ? int.MaxValue : (int)m;

                return new DefaultScaleDependentStyle() { ScaleDenominatorMin = iMin, ScaleDenominatorMax = iMax };
            }
            set
            {
                // Null leaves the range unchanged and fires nothing.
                if (value == null) return;
                double m = (double)value.ScaleDenominatorMin;
                float newValue = VisibilityConversion.MassstabszahlToMelraniaVisibility(m, true);

                // Both bounds are always written, but the event fires only if at least one
                // differs. int.MaxValue maps back to double.MaxValue, so the open top end survives
                // a round trip through the getter.
                bool bChanged = m_gd.VisibleFrom != newValue;
                m_gd.VisibleFrom = newValue;

                m = value.ScaleDenominatorMax == int.MaxValue ? double.MaxValue : value.ScaleDenominatorMax;
                newValue = VisibilityConversion.MassstabszahlToMelraniaVisibility(m, true);
                bChanged |= m_gd.VisibleTo != newValue;
                m_gd.VisibleTo = newValue;
                if (bChanged)
                    PropertyChanged.Fire(new object[] { this, new PropertyChangedEventArgs(nameof(ScaleDependentStyle)) });
            }
        }

        /// <summary>
        /// Legend text, followed by " \t(Id:n)" when ShowInternalID is above 0.
        /// </summary>
        public override string ToString()
        {
            if (ShowInternalID > 0)
                return string.Format("{0} \t(Id:{1})", m_gd.Legendentext, m_gd.ID);
            return m_gd.Legendentext;
        }
    }

    /// <summary>
    /// Adds no members; its own static constructor is needed because registration is done per type.
    /// </summary>
    [DefaultResourceClassAttribute("BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.SurrogateMelraniaObjects_Resources")]
    internal class EditableGrenzdarstellung : EditableLineOnlyGrenzdarstellung
    {
        static EditableGrenzdarstellung()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableGrenzdarstellung));
        }

        public EditableGrenzdarstellung(MGrenzdarstellung gd)
            : base(gd)
        {
        }


    }

}
