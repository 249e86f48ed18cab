/*
 * Wraps an MSymboldarstellung as an editable point-symbol style. Its properties read and write the
 * symbol number, colours, size and shadow flag on that object, while shadow colour and width live
 * in a separate EditableTextShadow that can be shared with other styles. Most setters skip
 * unchanged values and wrap the write in RaisePropertyChanging/RaisePropertyChanged. WriteXml and
 * ReadXml persist the settings as attributes plus colour elements, and a static constructor
 * registers the type with the property descriptor provider.
 */
#region Using directives

using System;
using System.Xml.Serialization;
using System.Xml;

using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Logging;


using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.Renderer;
using BriveVik.Drawing.Design;
using BriveVik.Maps.Layout.Styles.UI;
using BriveVik.Maps.Layout.Styles.UI.CommonProperties;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeConverter;
using BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors;
using BriveVik.Maps.Providers.SpecialSupports;
using MapsLayoutStyles_Resources = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.MapsLayoutStyles_Resources;

using System.ComponentModel;
using BriveVik.Drawing;
using BriveVik.Geometry;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
#endregion

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    [DefaultResourceClass(typeof(MapsLayoutStyles_Resources))]
    internal class PunctiformStyle : BaseStyle, IPunctiformStyle
    {
        /// <summary>
        /// The base constructor has already received sd when this check runs, so a null argument
        /// reaches it before the ArgumentNullException is thrown.
        /// </summary>
        internal PunctiformStyle(BriveVik.BrinoVik.MSymboldarstellung sd)
            :
            base(sd)
        {
            if (sd == null) throw new ArgumentNullException();
        }
        /// <summary>
        /// The cast holds because the only constructor accepts an MSymboldarstellung and hands it
        /// to the base.
        /// </summary>
        public BriveVik.BrinoVik.MSymboldarstellung Symboldarstellung => (BriveVik.BrinoVik.MSymboldarstellung)Darstellung;
        /// <summary>
        /// Only the vertical factor scales the symbol, so a size of 4 with fakY 1.5 becomes 6
        /// whatever fakX is. The write goes straight to Symboldarstellung.Size, skipping the
        /// storable-size adjustment and the change events of Symbolsize.
        /// </summary>
        protected override void InternalScale(float fakX, float fakY)
        {
            base.InternalScale(fakX, fakY);
            Symboldarstellung.Size = (Symboldarstellung.Size * fakY);
        }
        /// <summary>
        /// Reads and writes the m_fSize field directly, bypassing the Size accessor and raising no
        /// events; Symbolsize is the notifying path.
        /// </summary>
        public float Size { get { return Symboldarstellung.m_fSize; } set { Symboldarstellung.m_fSize = value; } }

        /// <summary>
        /// Holds a private default; StyleFactory replaces it with the instance it shares across the
        /// styles it creates.
        /// </summary>
        private EditableTextShadow m_editableTextShadow = new EditableTextShadow();

        /// <summary>
        /// Holds a back-reference to the style it was created for.
        /// </summary>
        protected class Renderer : IPunctiformStyleRenderer
        {
            public Renderer(PunctiformStyle ls)
            {
                Style = ls;
            }
            public PunctiformStyle Style
            {
                get;
                set;
            }
            public void DrawSymbol(PunctiformStyleDrawArgs e)
            { 
            }
        }

        /// <summary>
        /// Each call returns a new Renderer bound to this instance.
        /// </summary>
        public IPunctiformStyleRenderer CreateRenderer()
        {
            return new Renderer(this);
        }
        public override object Clone()
        {
            // The clone is built on the same Symboldarstellung this style wraps.
            PunctiformStyle cl = new PunctiformStyle(this.Symboldarstellung);
            // Assigns the same EditableTextShadow reference, so shadow colour and width edits on
            // either style show in both.
            cl.EditableTextShadow = this.EditableTextShadow;
            cl.DisplayTextInsideSymbol = this.DisplayTextInsideSymbol;
            return cl;
        }

        /// <summary>
        /// Attributes are written before the base content and the colour elements, because
        /// XmlWriter accepts attributes only before an element's child content.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("Label", this.Label);
            w.WriteAttributeString("InternalID", (int)this.InternalID);
            w.WriteAttributeString("Visible", this.Visible);
            w.WriteAttributeString("Form", (int)this.Form);
            w.WriteAttributeString("Symbolsize", this.Symbolsize);
            w.WriteAttributeString("Schattenbreite", this.Schattenbreite);
            w.WriteAttributeString("DisplayTextInsideSymbol", this.DisplayTextInsideSymbol);
            w.WriteAttributeString("ScaleMin", this.ScaleDependentStyle.ScaleDenominatorMin);
            w.WriteAttributeString("ScaleMax", this.ScaleDependentStyle.ScaleDenominatorMax);
            w.WriteEnumValue<MelraniaSymbolStyle>("Style", this.Style);
            w.WriteBaseClass(base.WriteXml);
            w.Write("FillColor", this.FillColor);
            w.Write("LineColor", this.LineColor);
            w.Write("ShadowColor", this.ShadowColor);
        } // WriteXml

        /// <summary>
        /// Each attribute falls back to the current value when absent. The colour callbacks are
        /// registered before r.ReadElements runs, and Symbolsize passes through its setter, so a
        /// size read here is adjusted to a storable value when the geography service is reachable.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
            this.Label = r.GetAttribute("Label", this.Label);
            this.InternalID = (ushort)r.GetAttribute("InternalID", (int)this.InternalID);
            this.Visible = r.GetAttribute("Visible", this.Visible);
            this.Form = (ushort)r.GetAttribute("Form", (int)this.Form);
            this.Symbolsize = r.GetAttribute("Symbolsize", this.Symbolsize);
            this.Schattenbreite = r.GetAttribute("Schattenbreite", this.Schattenbreite);
            this.DisplayTextInsideSymbol = r.GetAttribute("DisplayTextInsideSymbol", this.DisplayTextInsideSymbol);
            r.ReadDelayed("FillColor", c => { this.FillColor = c; });
            r.ReadDelayed("LineColor", c => { this.LineColor = c; });
            r.ReadDelayed("ShadowColor", c => { this.ShadowColor = c; });
            // A fresh DefaultScaleDependentStyle replaces the old one, so a missing ScaleMin or
            // ScaleMax takes that new object's default, not the previous limit.
            this.ScaleDependentStyle = new DefaultScaleDependentStyle();
            this.ScaleDependentStyle.ScaleDenominatorMin = r.GetAttribute("ScaleMin", this.ScaleDependentStyle.ScaleDenominatorMin);
            this.ScaleDependentStyle.ScaleDenominatorMax = r.GetAttribute("ScaleMax", this.ScaleDependentStyle.ScaleDenominatorMax);
            this.Style = r.GetEnumValue<MelraniaSymbolStyle>("Style", this.Style);
            r.ReadElements(base.ReadXml);
        }

        static PunctiformStyle()
        {
            // Runs once before the type is first used, so the attribute-driven property
            // description is in place before any grid inspects an instance.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(PunctiformStyle));
        }

        /// <summary>
        /// Form is the symbol number stored on the Symboldarstellung.
        /// </summary>
        [CategoryDarstellung]
        [LTPropertyRes("Form", Order = 200)]
        [Editor(typeof(SymbolFormEditor), typeof(LTTypeEditor))]
        public ushort Form
        {
            get { return this.Symboldarstellung.SymbolNumber; }
            set
            {
                // An unchanged value returns early, so listeners see no events.
                if (value == this.Form)
                    return;
                this.RaisePropertyChanging("Form");
                this.Symboldarstellung.SymbolNumber = value;
                this.RaisePropertyChanged("Form");
            }
        }

        /// <summary>
        /// The border colour maps to Vg and the fill colour below maps to Hg. Order 300 and 400
        /// place fill before border in the grid.
        /// </summary>
        [CategoryDarstellung]
        [LTPropertyRes("Randfarbe", Order = 400)]
        [Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Color LineColor
        {
            get { return this.Symboldarstellung.Vg; }
            set
            {
                if (value == this.LineColor)
                    return;
                this.RaisePropertyChanging("LineColor");
                this.Symboldarstellung.Vg = value;
                this.RaisePropertyChanged("LineColor");
            }
        }

        [CategoryDarstellung]
        [LTPropertyRes("Fuellfarbe", Order = 300)]
        [Editor(typeof(ColorDropDownNoTransparencyEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Color FillColor
        {
            get { return this.Symboldarstellung.Hg; }
            set
            {
                if (value == this.FillColor)
                    return;
                this.RaisePropertyChanging("FillColor");
                this.Symboldarstellung.Hg = value;
                this.RaisePropertyChanged("FillColor");
            }
        }

        [CategoryDarstellung, PropertySymbolSize]
        [TypeConverter(typeof(LineWidthConverter))]
        [Editor(typeof(LineWidthEditor), typeof(LTTypeEditor))]
        public float Symbolsize
        {
            get
            {
                return this.Symboldarstellung.Size;
            }
            set
            {
                // The comparison uses the raw input, while the stored value may be adjusted below.
                // Setting the same unadjusted input again therefore compares against the adjusted
                // value and raises events again.
                if (this.Symbolsize == value) return;
                RaisePropertyChanging("Symbolsize");
                BriveVik.BrinoVik.MGeographie geo = this.GetService<BriveVik.BrinoVik.MGeographie>();
                // When the geography service is missing, the assertion reports it and the value is
                // stored unadjusted.
                TraceHelper.Assert(geo != null, "Über GetService kann keine Geographie ermittelt werden: Rasterung der speicherbaren Einheiten kann nicht vorgenommen werden.", false);
                float toset = (geo != null) ? (float)geo.GetStorableDarstellungSize(value) : value;
                this.Symboldarstellung.Size = toset;
                RaisePropertyChanged("Symbolsize");
            }
        }

        /// <summary>
        /// The shadow flag is shown as one of two styles. RefreshProperties.All makes the grid
        /// re-query the properties whose visibility depends on ShowEffectProperties.
        /// </summary>
        [CategorySymbolEffect]
        [PropertySymbolEffect]
        [TypeConverter(typeof(MelraniaSymbolStyleConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public MelraniaSymbolStyle Style
        {
            get
            {
                if (this.Symboldarstellung.Shadow == true) return MelraniaSymbolStyle.Shadowed;
                else return MelraniaSymbolStyle.Solid;
            }
            set
            {
                // Unlike the other setters, this one raises no change events, and a value other
                // than Solid or Shadowed leaves the flag untouched.
                switch (value)
                {
                    case MelraniaSymbolStyle.Solid:
                        this.Symboldarstellung.Shadow = false;
                        break;
                    case MelraniaSymbolStyle.Shadowed:
                        this.Symboldarstellung.Shadow = true;
                        break;
                }
            }
        }

        /// <summary>
        /// The setter has no equality check and always raises both events. The instance may be
        /// shared by several styles from one factory.
        /// </summary>
        public EditableTextShadow EditableTextShadow
        {
            get
            {
                return this.m_editableTextShadow;
            }
            set
            {
                RaisePropertyChanging("EditableTextShadow");
                this.m_editableTextShadow = value;
                RaisePropertyChanged("EditableTextShadow");
            }
        }

        /// <summary>
        /// Referenced by name from the Condition of the shadow colour and width attributes, so
        /// those appear only for Shadowed.
        /// </summary>
        private bool ShowEffectProperties { get { return Style != MelraniaSymbolStyle.Solid; } }


        [CategorySymbolEffect]
        [PropertyEffectColor(Condition = nameof(ShowEffectProperties))]
        [Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ColorRGBTypeConverter))]
        public Color ShadowColor
        {
            // Stored on the shadow object rather than the Symboldarstellung, so it changes for
            // every style sharing that object.
            get { return this.m_editableTextShadow.Color; }
            set
            {
                if (value == this.ShadowColor) return;
                RaisePropertyChanging("ShadowColor");
                this.m_editableTextShadow.Color = value;
                RaisePropertyChanged("ShadowColor");
            }
        }

        [CategorySymbolEffect]
        [PropertyEffectWidth(Condition = nameof(ShowEffectProperties))]
        [TypeConverter(typeof(LineWidthConverter))]
        [Editor(typeof(LineWidthEditor), typeof(LTTypeEditor))]
        public float Schattenbreite
        {
            // Like ShadowColor, the width lives on the possibly shared shadow object.
            get { return this.m_editableTextShadow.Width; }
            set
            {
                if (value == this.Schattenbreite) return;
                RaisePropertyChanging("Schattenbreite");
                this.m_editableTextShadow.Width = value;
                RaisePropertyChanged("Schattenbreite");

            }
        }

        public override String ToString()
        {
            // With ShowInternalID above zero, the result is "ID", a tab, then the legend text, for
            // example "12\tWell". Otherwise it is the legend text alone.
            if (ShowInternalID > 0) return String.Format("{0}\t{1}", Symboldarstellung.ID, Symboldarstellung.Legendentext);
            else return Symboldarstellung.Legendentext;
        }

        /// <summary>
        /// A plain auto-property with no change events. StyleFactory sets it for border-text
        /// layers, and Clone and the XML methods carry it over.
        /// </summary>
        public bool DisplayTextInsideSymbol { get; set; }
    }

}
