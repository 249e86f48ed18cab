/*
 * Presents an MTextdarstellung record for property-grid editing. Most properties map onto record
 * fields with conversions: font size is stored in world units and shown multiplied by Scale, the
 * Halo and Shadow flags are folded into one MelraniaTextStyle, Hg and the Transparent flag are
 * merged into one background colour, and the visibility range is shown as scale denominators. Each
 * setter except LayoutMetric, Textdarstellung, Scale, Geographie, EditableTextShadow and
 * Font-on-null first raises a cancellable PropertyChanging, then writes, then raises
 * PropertyChanged. Text-effect colour and distance live in a separate EditableTextShadow object,
 * guarded by one-time warning dialogs. Geographie must be set before Font is assigned. A subclass
 * adds alignment, and two converters supply display texts for the enum lists.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using BriveVik.Common;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects.Helper;
using BriveVik.Maps.Layout.Styles.UI;
using DefaultResourceClassAttribute = BriveVik.Common.PropertyGrid.DefaultResourceClass;
using EditableTextShadow = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.EditableTextShadow;
using VisibleTypeConverter = BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects.VisibleTypeConverter;
using BriveVik.Maps.Providers.SpecialSupports;

namespace BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects
{
    /// <summary>
    /// Property setters route through RaisePropertyChanging and RaisePropertyChanged, so a listener
    /// can veto a change before anything is written.
    /// </summary>
    [DefaultResourceClassAttribute("BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.SurrogateMelraniaObjects_Resources")]
    internal class EditableTextdarstellung : INotifyPropertyChanged
    {
        #region Ctor

        /// <summary>
        /// Runs once before the type's first use; subclasses register themselves separately.
        /// </summary>
        static EditableTextdarstellung()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableTextdarstellung));
        }

        /// <summary>
        /// Factor between stored and shown sizes, applied to Font and TextEffectBreite; it is set
        /// directly through Scale or derived from LayoutMetric.
        /// </summary>
        private float m_fScale = 1.0f;
        private MTextdarstellung m_td;
        /// <summary>
        /// Needed by the Font setter for raster snapping, so it must be set before a font is
        /// assigned.
        /// </summary>
        private MGeographie m_geo;

        /// <summary>
        /// Effect settings are held here, not in the record; Scale also applies to its Width.
        /// </summary>
        private EditableTextShadow m_editableTextShadow = new EditableTextShadow();

        public EditableTextdarstellung(MTextdarstellung td)
        {
            // No null check; every attributed getter dereferences the record.
            m_td = td;
        }

        public MTextdarstellung Textdarstellung
        {
            get { return m_td; }
            set { m_td = value; }
        }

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

        private BriveVik.Common.Graphics.Metric.IMetric m_layoutMetric;

        /// <summary>
        /// Layout metric of the page; setting it takes its points per world unit as the Scale.
        /// </summary>
        public BriveVik.Common.Graphics.Metric.IMetric LayoutMetric
        {
            get { return m_layoutMetric; }
            set
            {
                // A null metric is stored but leaves the current Scale untouched.
                m_layoutMetric = value;
                if (value != null)
                    m_fScale = BriveVik.Common.Graphics.Metric.MetricExtensions.GetPointPerWorld(value);
            }
        }


        #endregion



        /// <summary>
        /// Raised only by the Label and InternalID setters, because both feed ToString; its
        /// arguments carry the ToString text from before and after the write.
        /// </summary>
        public event EventHandler<LabelChangedEventArgs> LabelChanged;


        [CategoryResAttribute("BezeichnungSichtbarkeit", 4), LTPropertyResAttribute("Bezeichnung", Order = 1)]
        public string Label
        {
            get { return m_td.Legendentext; }
            set
            {
                // string.Equals also treats two nulls as equal, so assigning null over null does
                // nothing.
                if (string.Equals(m_td.Legendentext, value)) return;
                // If a PropertyChanging handler cancels, nothing is written and no event follows.
                if (!RaisePropertyChanging(nameof(Label), value)) return;

                // Captured before the write so LabelChanged can report the old display text.
                string sOld = ToString();
                m_td.Legendentext = value;
                if (LabelChanged != null)
                    LabelChanged(this, new LabelChangedEventArgs(sOld, ToString()));
                RaisePropertyChanged(nameof(Label));
            }
        }

        /// <summary>
        /// Condition for the InternalID entry and switch for the ID prefix in ToString.
        /// </summary>
        public bool ShowInternalID
        {
            get { return AssemblyGlobalProperties.AllowExtendedEditing(); }
        }


        [CategoryResAttribute("BezeichnungSichtbarkeit", 4), LTPropertyAttribute("Interner ID", "", Order = 3, Condition = nameof(ShowInternalID))]
        public ushort InternalID
        {
            get { return m_td.ID; }
            set
            {
                // An unchanged ID returns before PropertyChanging, so listeners see only real
                // changes.
                if (InternalID == value) return;
                if (!RaisePropertyChanging(nameof(InternalID), value)) return;

                string sOld = ToString();
                m_td.ID = value;
                if (LabelChanged != null)
                    LabelChanged(this, new LabelChangedEventArgs(sOld, ToString()));
                RaisePropertyChanged(nameof(InternalID));
            }
        }
        [CategoryResAttribute("Cat_Sichtbarkeit", 3), LTPropertyResAttribute("SichtbarInDerKarte", Order = 0)]
        [TypeConverterAttribute(typeof(VisibleTypeConverter))]
        public bool Visible
        {
            get { return !m_td.Invisible; }
            set
            {
                // No equality check, so assigning the current value still raises both events.
                if (!RaisePropertyChanging(nameof(Visible), value)) return;
                m_td.Invisible = !value;
                RaisePropertyChanged(nameof(Visible));
            }
        }
        [CategoryResAttribute("Schrift", 2), LTPropertyResAttribute("Schriftart", Order = 10),
        EditorAttribute(typeof(FontEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(FontTypeConverter))]
        public BriveVik.Drawing.Font Font
        {
            get
            {
                BriveVik.Drawing.Font font = m_td.Schriftart;
                // Builds a new Font in pixel units from the stored one. For example, a stored size
                // of 10 at scale 1.5 is shown as 15.
                return new BriveVik.Drawing.Font(font.FontFamily, (float)(font.Size * m_fScale), font.Style, GraphicsUnit.Pixel);
            }
            set
            {
                // Null is ignored before PropertyChanging is raised.
                if (value == null)
                    return;

                if (!RaisePropertyChanging(nameof(Font), value)) return;
                // For example, 15 shown at scale 1.5 gives 10 before snapping. A NaN result throws
                // after PropertyChanging handlers have already run.
                float fSizeStorable = (float)(value.Size / m_fScale);
                if (float.IsNaN(fSizeStorable))
                    throw new System.InvalidOperationException("290486505: Die Schriftgröße der Textdarstellung kann nicht umgerechnet werden.");
                // Textgröße ist nur über den Raster einstellbar:
                fSizeStorable = (float)m_geo.GetStorableDarstellungSize(fSizeStorable);
                // Applied after snapping, so a small font is raised to five times the minimum
                // storable size. With a minimum of 0.2, any font is stored at no less than 1.0.
                fSizeStorable = Math.Max(fSizeStorable, 5 * (float)m_geo.GetMinimumStorableDarstellungSize());

                // Stored in World units with the requested family and style; the record is then
                // adjusted to the raster with the same Geographie.
                m_td.Schriftart = new BriveVik.Drawing.Font(value.FontFamily, fSizeStorable, value.Style, GraphicsUnit.World);
                m_td.AdjustSizesToRaster(m_geo);
                RaisePropertyChanged(nameof(Font));
            }
        }

        [CategoryResAttribute("Schrift", 2), LTPropertyResAttribute("Schriftfarbe", Order = 11),
        EditorAttribute(typeof(ColorDropDownNoTransparencyEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(ColorRGBTypeConverter))]
        public BriveVik.Drawing.Color TextColor
        {
            get { return m_td.Vg; }
            set
            {
                // No equality check; Vg holds the text colour, and the same value is written back
                // as given.
                if (!RaisePropertyChanging(nameof(TextColor), value)) return;
                m_td.Vg = value;
                RaisePropertyChanged(nameof(TextColor));
            }
        }

                
        /// <summary>
        /// RefreshProperties.All makes the grid re-read every property, needed because
        /// ShowEffectProperties decides whether the effect colour and distance are listed.
        /// </summary>
        [CategoryResAttribute("Effekt", 1), LTPropertyResAttribute("Art", Order = 20), 
        TypeConverterAttribute(typeof(MelraniaTextStyleConverter)), RefreshProperties(RefreshProperties.All)]
        public MelraniaTextStyle Style
        {
            get
            {
                // If both flags are set, Halo takes precedence.
                if (m_td.Halo)
                    return MelraniaTextStyle.Halo;
                else if (m_td.Shadow)
                    return MelraniaTextStyle.Shadowed;

                return MelraniaTextStyle.Solid;
            }
            set
            {
                if (!RaisePropertyChanging(nameof(Style), value)) return;
                // Each named case writes both flags, so at most one is set afterwards. Any other
                // value leaves the flags as they were but still raises PropertyChanged.
                switch (value)
                {
                    case MelraniaTextStyle.Solid:
                        m_td.Halo = false;
                        m_td.Shadow = false;
                        break;

                    case MelraniaTextStyle.Shadowed:
                        m_td.Halo = false;
                        m_td.Shadow = true;
                        break;

                    case MelraniaTextStyle.Halo:
                        m_td.Halo = true;
                        m_td.Shadow = false;
                        break;

                    default:
                        break;
                }
                RaisePropertyChanged(nameof(Style));
            }
        }

        public EditableTextShadow EditableTextShadow
        {
            get { return m_editableTextShadow; }
            set { m_editableTextShadow = value; }
        }

        /// <summary>
        /// Condition for the effect entries: true for Shadowed and Halo.
        /// </summary>
        private bool ShowEffectProperties
        {
            get { return (MelraniaTextStyle)Style != MelraniaTextStyle.Solid; }
        }

        [CategoryResAttribute("Effekt", 1), LTPropertyResAttribute("Farbe", Order = 21, Condition = nameof(ShowEffectProperties)),
        EditorAttribute(typeof(ColorDropDownEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(ColorRGBTypeConverter))]
        public Color TextEffectColor
        {
            get { return m_editableTextShadow.Color; }
            set
            {
                if (m_editableTextShadow.Color == value) return;
                if (!RaisePropertyChanging(nameof(TextEffectColor), value)) return;
                // The static flag is shared by all instances, so the warning appears at most once
                // per process, and only when running interactively. The flag is set before the
                // dialog, so a Cancel also uses it up. Cancel aborts the write after
                // PropertyChanging has already been raised.
                if (GlobalConfig.UserInteractive && !HinweisShadowColorShown)
                {
                    HinweisShadowColorShown = true;
                    if (System.Windows.Forms.MessageBox.Show(SurrogateMelraniaObjects_Resources.PropShadowColor_HinweisLang,
                                                   SurrogateMelraniaObjects_Resources.PropShadowColor,
                                                   System.Windows.Forms.MessageBoxButtons.OKCancel,
                                                   System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Cancel)
                        return;
                }
                m_editableTextShadow.Color = value;
                RaisePropertyChanged(nameof(TextEffectColor));
            }
        }

        private static bool HinweisShadowColorShown;

        [CategoryResAttribute("Effekt", 1), LTPropertyResAttribute("Abstand", Order = 22, Condition = nameof(ShowEffectProperties)),
        TypeConverterAttribute(typeof(SizeFloatConverterPt)), EditorAttribute(typeof(LineWidthEditorPt), typeof(UITypeEditor))]
        public float TextEffectBreite
        {
            // Shown distance = stored width × Scale, the same relation as the font size.
            get { return m_editableTextShadow.Width * m_fScale; }
            set
            {
                // Compared in shown units before any dialog or event.
                if (TextEffectBreite == value) return;
                if (!RaisePropertyChanging(nameof(TextEffectBreite), value)) return;
                // Same once-only warning pattern as TextEffectColor, with its own static flag.
                if (GlobalConfig.UserInteractive && !HinweisSchattenbreiteShown)
                {
                    HinweisSchattenbreiteShown = true;
                    if (System.Windows.Forms.MessageBox.Show(SurrogateMelraniaObjects_Resources.PropSchattenbreite_HinweisLang,
                                                   SurrogateMelraniaObjects_Resources.PropSchattenbreite,
                                                   System.Windows.Forms.MessageBoxButtons.OKCancel,
                                                   System.Windows.Forms.MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Cancel)
                        return;
                }
                // Stored as shown ÷ Scale, without the NaN check or raster snapping that Font
                // applies.
                m_editableTextShadow.Width = value / m_fScale;
                RaisePropertyChanged(nameof(TextEffectBreite));
            }
        }

        private static bool HinweisSchattenbreiteShown;


        [CategoryResAttribute("Textfeld", 0), LTPropertyResAttribute("Fuellfarbe", Order = 30),
        EditorAttribute(typeof(ColorDropDownEditor), typeof(UITypeEditor)), TypeConverterAttribute(typeof(ColorRGBTypeConverter)), RefreshProperties(RefreshProperties.All)]
        public Color BackgroundColor
        {
            get
            {
                // The Transparent flag overrides whatever Hg holds.
                if (m_td.Transparent) return Color.Transparent;
                return m_td.Hg;
            }
            set
            {
                if (!RaisePropertyChanging(nameof(BackgroundColor), value)) return;
                m_td.Hg = value;
                // An alpha of 0 sets the Transparent flag while still storing the colour in Hg.
                // RefreshProperties.All is needed because AllowTextfeldSchatten depends on this
                // value.
                m_td.Transparent = value.A == 0;
                RaisePropertyChanged(nameof(BackgroundColor));
            }
        }

        [CategoryResAttribute("Textfeld", 0), LTPropertyResAttribute("Rahmen", Order = 31),
        TypeConverterAttribute(typeof(BoolDefaultTypeConverter))]
        public bool Border
        {
            get { return m_td.Border; }
            set
            {
                if (!RaisePropertyChanging(nameof(Border), value)) return;
                m_td.Border = value;
                RaisePropertyChanged(nameof(Border));
            }
        }

        /// <summary>
        /// Condition for Shadow: false whenever BackgroundColor returns Color.Transparent, which it
        /// does whenever the record's Transparent flag is set.
        /// </summary>
        public bool AllowTextfeldSchatten
        {
            get { return BackgroundColor != Color.Transparent; }
        }

        [CategoryResAttribute("Textfeld", 0), LTPropertyResAttribute("Schatten", Order = 32, Condition = nameof(AllowTextfeldSchatten)),
        TypeConverterAttribute(typeof(BoolDefaultTypeConverter))]
        public bool Shadow
        {
            // Maps to BorderShadow, the text field's frame shadow, which is separate from the
            // Shadow flag that Style controls.
            get { return m_td.BorderShadow; }
            set
            {
                if (!RaisePropertyChanging(nameof(Shadow), value)) return;
                m_td.BorderShadow = value;
                RaisePropertyChanged(nameof(Shadow));
            }
        }


        [CategoryResAttribute("Cat_Sichtbarkeit", 3), LTPropertyResAttribute("Scale", Order = 1),
        TypeConverterAttribute(typeof(ScaleDependentStyleConverter)), EditorAttribute(typeof(MaßstabsbereichTypeEditor), typeof(UITypeEditor))]
        public DefaultScaleDependentStyle ScaleDependentStyle
        {
            // Same conversion as in the border wrapper: the lower bound is truncated to int and an
            // unbounded top end is mapped to int.MaxValue.
            get
            {
                double m = VisibilityConversion.MelraniaVisibilityToMassstabszahl(m_td.VisibleFrom);
                int iMin = (int)m;

                m = VisibilityConversion.MelraniaVisibilityToMassstabszahl(m_td.VisibleTo);
                int iMax = m == double.MaxValue ? int.MaxValue : (int)m;

                return new DefaultScaleDependentStyle() { ScaleDenominatorMin = iMin, ScaleDenominatorMax = iMax };
            }
            set
            {
                if (value == null) return;
                // Both bounds are written and PropertyChanged is raised without comparing them to
                // the old values.
                if (!RaisePropertyChanging(nameof(ScaleDependentStyle), value)) return;
                double m = (double)value.ScaleDenominatorMin;
                m_td.VisibleFrom = VisibilityConversion.MassstabszahlToMelraniaVisibility(m, true);

                // int.MaxValue is turned back into double.MaxValue, so an open top end survives a
                // round trip.
                m = value.ScaleDenominatorMax == int.MaxValue ? double.MaxValue : value.ScaleDenominatorMax;
                m_td.VisibleTo = VisibilityConversion.MassstabszahlToMelraniaVisibility(m, true);
                RaisePropertyChanged(nameof(ScaleDependentStyle));
            }
        }


        public override string ToString()
        {
            // With extended editing on, the text is the ID, a tab, then the legend text.
            if (ShowInternalID)
                return string.Format("{0}\t{1}", m_td.ID, m_td.Legendentext);
            return m_td.Legendentext;
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangingCancelEventHandler PropertyChanging;

        /// <summary>
        /// Returns true when no handler is attached. Otherwise handlers receive the property name
        /// and proposed value, and the result is true unless one of them set Cancel.
        /// </summary>
        protected bool RaisePropertyChanging(string propName, object newValue)
        {
            if (PropertyChanging == null)
                return true;

            PropertyChangingCancelEventArgs args = new PropertyChangingCancelEventArgs(propName, newValue);
            PropertyChanging(this, args);
            return !args.Cancel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        protected void RaisePropertyChanged(string propName)
        {
            if (PropertyChanged == null)
                return;

            PropertyChangedEventArgs args = new PropertyChangedEventArgs(propName);
            PropertyChanged(this, args);
        }

        #endregion
    }


    /// <summary>
    /// Adds a horizontal alignment that is kept only in this wrapper, starting as Undefined, and
    /// writes nothing to the record.
    /// </summary>
    internal class EditableTextdarstellungExt : EditableTextdarstellung
    {
        static EditableTextdarstellungExt()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EditableTextdarstellungExt));
        }


        public EditableTextdarstellungExt(MTextdarstellung td)
            : base(td)
        {
        }

        private StringAlignmentExt m_hAlign = StringAlignmentExt.Undefined;

        [CategoryResAttribute("Schrift", 2),
        LTPropertyResAttribute("Ausrichtung", Order = 12),
        TypeConverterAttribute(typeof(StringAlignmentExtConverter))]
        public StringAlignmentExt HAlign
        {
            get
            {
                return m_hAlign;
            }
            set
            {
                // Unchanged values return before PropertyChanging, as in the other guarded
                // setters.
                if (HAlign == value) return;
                if (!RaisePropertyChanging(nameof(HAlign), value)) return;
                m_hAlign = value;
                RaisePropertyChanged(nameof(HAlign));
            }
        }

    }


    /// <summary>
    /// Passes the three text styles and three resource texts in matching order: Solid with Keine,
    /// Shadowed with Schatten, Halo with Kontur.
    /// </summary>
    public class MelraniaTextStyleConverter : KlartextTypeConverter
    {
        public MelraniaTextStyleConverter() : base(
            new object[] {
                MelraniaTextStyle.Solid,
                MelraniaTextStyle.Shadowed,
                MelraniaTextStyle.Halo },
            new string[] {
                SurrogateMelraniaObjects_Resources.Keine,
                SurrogateMelraniaObjects_Resources.Schatten,
                SurrogateMelraniaObjects_Resources.Kontur })
        {
        }
    }

    /// <summary>
    /// Passes four alignments and four texts in matching order; Undefined, the default of HAlign,
    /// is listed last with Geklammert_Unterschiedlich.
    /// </summary>
    public class StringAlignmentExtConverter : KlartextTypeConverter
    {
        public StringAlignmentExtConverter()
            : base(
            new object[] {
                StringAlignmentExt.Near,
                StringAlignmentExt.Center,
                StringAlignmentExt.Far,
                StringAlignmentExt.Undefined },
            new string[] {
                SurrogateMelraniaObjects_Resources.Linksbuendig,
                SurrogateMelraniaObjects_Resources.Zentriert,
                SurrogateMelraniaObjects_Resources.Rechtsbuendig,
                SurrogateMelraniaObjects_Resources.Geklammert_Unterschiedlich })
        {
        }
    }
}
