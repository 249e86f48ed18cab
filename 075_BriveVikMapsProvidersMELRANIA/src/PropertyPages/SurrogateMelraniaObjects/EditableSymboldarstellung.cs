/*
 * Wraps one MSymboldarstellung for the property grid; every property reads and writes the wrapped
 * display directly. Each setter raises PropertyChanging, which a listener can cancel. It then
 * writes the value and raises PropertyChanged. Label and InternalID also raise LabelChanged with
 * the ToString text from before and after the change. Sizes are shown multiplied by Scale, and
 * setting LayoutMetric replaces Scale. When a Geographie is set, an entered size passes through it
 * before it is stored.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects.Helper;
using EditableTextShadow = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.EditableTextShadow;
using MelraniaSymbolStyle = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.MelraniaSymbolStyle;

namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects
{
    /// <summary>
    /// Makes a symbol display editable in the property grid of the symbol page, the counterpart of
    /// EditableTextdarstellung.
    /// </summary>
    [DefaultResourceClass("BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.SurrogateMelraniaObjects_Resources")]
    internal class EditableSymboldarstellung : INotifyPropertyChanged
    {
        static EditableSymboldarstellung()
        {
            // A static constructor runs once before first use of the type, so the registration is
            // in place before any instance reaches the grid.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableSymboldarstellung));
        }

        /// <summary>
        /// The value 1 shows stored sizes unchanged until Scale or LayoutMetric is set.
        /// </summary>
        private float m_fScale = 1.0f;
        private MSymboldarstellung m_sd;
        private MGeographie m_geo;
        private IMetric m_layoutMetric;

        /// <summary>
        /// Each instance starts with its own shadow object; this class only hands it out through
        /// the property.
        /// </summary>
        private EditableTextShadow m_editableTextShadow = new EditableTextShadow();

        public EditableSymboldarstellung(MSymboldarstellung sd)
        {
            // The display is held by reference, not cloned, so every setter changes the caller's
            // object.
            m_sd = sd;
        }

        public MSymboldarstellung Symboldarstellung
        {
            get { return m_sd; }
        }

        /// <summary>
        /// Factor from stored sizes to the sizes shown in the grid.
        /// </summary>
        public float Scale
        {
            get { return m_fScale; }
            set { m_fScale = value; }
        }

        /// <summary>
        /// Layout metric of the page; setting it takes its points per world unit as the Scale.
        /// </summary>
        public IMetric LayoutMetric
        {
            get { return m_layoutMetric; }
            set
            {
                m_layoutMetric = value;
                // A null metric is stored but leaves the previous Scale in place.
                if (value != null)
                    m_fScale = value.GetPointPerWorld();
            }
        }

        public MGeographie Geographie
        {
            get { return m_geo; }
            set { m_geo = value; }
        }

        public EditableTextShadow EditableTextShadow
        {
            get { return m_editableTextShadow; }
            set { m_editableTextShadow = value; }
        }

        /// <summary>
        /// Raised only by Label and InternalID, the two properties that change the text ToString
        /// returns.
        /// </summary>
        public event EventHandler<LabelChangedEventArgs> LabelChanged;

        [CategoryResAttribute("BezeichnungSichtbarkeit", 4), LTPropertyResAttribute("Bezeichnung", Order = 1)]
        public string Label
        {
            get { return m_sd.Legendentext; }
            set
            {
                // Unchanged text returns before any event is raised.
                if (string.Equals(m_sd.Legendentext, value)) return;
                if (!RaisePropertyChanging(nameof(Label), value)) return;

                // Taken before the write, so the event carries the old and the new ToString
                // result.
                string sOld = ToString();
                m_sd.Legendentext = value;
                if (LabelChanged != null)
                    LabelChanged(this, new LabelChangedEventArgs(sOld, ToString()));
                RaisePropertyChanged(nameof(Label));
            }
        }

        /// <summary>
        /// Named as Condition on InternalID, so the ID is offered only while extended editing is
        /// allowed; ToString checks it as well.
        /// </summary>
        public bool ShowInternalID
        {
            get { return AssemblyGlobalProperties.AllowExtendedEditing(); }
        }

        [CategoryResAttribute("BezeichnungSichtbarkeit", 4), LTPropertyAttribute("Interner ID", "", Order = 3, Condition = nameof(ShowInternalID))]
        public ushort InternalID
        {
            get { return m_sd.ID; }
            set
            {
                if (InternalID == value) return;
                if (!RaisePropertyChanging(nameof(InternalID), value)) return;

                string sOld = ToString();
                m_sd.ID = value;
                if (LabelChanged != null)
                    LabelChanged(this, new LabelChangedEventArgs(sOld, ToString()));
                RaisePropertyChanged(nameof(InternalID));
            }
        }

        [CategoryResAttribute("Cat_Sichtbarkeit", 3), LTPropertyResAttribute("SichtbarInDerKarte", Order = 0)]
        public bool Visible
        {
            // The display stores the inverted flag, so both the getter and the setter negate.
            get { return !m_sd.Invisible; }
            set
            {
                // This setter has no equality check, unlike Label, Form and Symbolsize. Assigning
                // the current value still raises both events; FillColor, LineColor and Style work
                // the same way.
                if (!RaisePropertyChanging(nameof(Visible), value)) return;
                m_sd.Invisible = !value;
                RaisePropertyChanged(nameof(Visible));
            }
        }

        [CategoryResAttribute("Darstellung", 2), LTPropertyResAttribute("Form", Order = 10),
        EditorAttribute(typeof(SymbolFormEditor), typeof(UITypeEditor))]
        public ushort Form
        {
            get { return m_sd.SymbolNumber; }
            set
            {
                if (Form == value) return;
                if (!RaisePropertyChanging(nameof(Form), value)) return;
                m_sd.SymbolNumber = value;
                RaisePropertyChanged(nameof(Form));
            }
        }

        [CategoryResAttribute("Darstellung", 2), LTPropertyResAttribute("Fuellfarbe", Order = 11),
        EditorAttribute(typeof(ColorDropDownNoTransparencyEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(ColorRGBTypeConverter))]
        public Color FillColor
        {
            get { return m_sd.Hg; }
            set
            {
                if (!RaisePropertyChanging(nameof(FillColor), value)) return;
                m_sd.Hg = value;
                RaisePropertyChanged(nameof(FillColor));
            }
        }

        [CategoryResAttribute("Darstellung", 2), LTPropertyResAttribute("Randfarbe", Order = 12),
        EditorAttribute(typeof(ColorDropDownNoTransparencyEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(ColorRGBTypeConverter))]
        public Color LineColor
        {
            get { return m_sd.Vg; }
            set
            {
                if (!RaisePropertyChanging(nameof(LineColor), value)) return;
                m_sd.Vg = value;
                RaisePropertyChanged(nameof(LineColor));
            }
        }

        [CategoryResAttribute("Darstellung", 2), LTPropertyResAttribute("Groesse", Order = 13),
        TypeConverterAttribute(typeof(SizeFloatConverterPt)), EditorAttribute(typeof(LineWidthEditorPt), typeof(UITypeEditor))]
        public float Symbolsize
        {
            // The grid shows the stored size times Scale.
            get { return m_sd.Size * m_fScale; }
            set
            {
                // Compared with the shown value, so re-entering what is displayed changes nothing.
                if (Symbolsize == value) return;
                if (!RaisePropertyChanging(nameof(Symbolsize), value)) return;
                // Dividing by Scale undoes the getter. Example: with Scale 2, entering 10 gives 5
                // before any geography adjustment. If the geography then adjusts that value,
                // reading it back can show a size other than the one entered.
                float fSizeStorable = value / m_fScale;
                // Without a geography the size is stored as entered, without the raster.
                if (m_geo != null)
                    fSizeStorable = (float)m_geo.GetStorableDarstellungSize(fSizeStorable);
                m_sd.Size = fSizeStorable;
                RaisePropertyChanged(nameof(Symbolsize));
            }
        }

        [CategoryResAttribute("Effekt", 1), LTPropertyResAttribute("Art", Order = 20),
        TypeConverterAttribute(typeof(MelraniaSymbolStyleConverter)), RefreshProperties(RefreshProperties.All)]
        public MelraniaSymbolStyle Style
        {
            // Shadow true maps to Shadowed and false to Solid. RefreshProperties.All has the grid
            // re-read all properties after a change.
            get { return m_sd.Shadow ? MelraniaSymbolStyle.Shadowed : MelraniaSymbolStyle.Solid; }
            set
            {
                if (!RaisePropertyChanging(nameof(Style), value)) return;
                // Any style other than Shadowed clears the flag.
                m_sd.Shadow = value == MelraniaSymbolStyle.Shadowed;
                RaisePropertyChanged(nameof(Style));
            }
        }

        /// <summary>
        /// With extended editing the ID comes first, separated by a tab.
        /// </summary>
        public override string ToString()
        {
            // Example: ID 7 and text "A" give "7", a tab, then "A"; without extended editing only
            // the text is returned.
            if (ShowInternalID)
                return string.Format("{0}\t{1}", m_sd.ID, m_sd.Legendentext);
            return m_sd.Legendentext;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangingCancelEventHandler PropertyChanging;

        /// <summary>
        /// Returns false when a listener cancelled the change.
        /// </summary>
        protected bool RaisePropertyChanging(string propName, object newValue)
        {
            // Without listeners nothing can cancel, so the setter goes on.
            if (PropertyChanging == null)
                return true;

            PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(propName, newValue);
            PropertyChanging(this, args);
            // All listeners share one argument object, and the Cancel value it holds after the
            // last listener decides whether the setter stops before writing.
            return !args.Cancel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propName)
        {
            // Without subscribers nothing is raised.
            if (PropertyChanged == null)
                return;

            PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        #endregion
    }
}
