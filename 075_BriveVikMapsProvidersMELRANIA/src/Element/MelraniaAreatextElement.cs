/*
 * Exposes one area's label, identified by an index into its layer, as an editable, movable and
 * drawable map layout element. Most properties read or write a field of that index's area text
 * entry in the layer's current template layer. OriginalText, ResetText and mask visibility read
 * the standard template instead. Writes call m_layer.WantModTemplate before changing the template,
 * and they raise invalidation and property-change notifications around the change. Position
 * changes go through MoveElement, which shifts the text point and the symbol point by the same
 * offset. The displayed box, ParentPlacement, comes from the template's stored box and is
 * recentered on the text point when the label is unbound and unrotated.
 */
using System;
using System.ComponentModel.Design;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics.Labelling;
using BriveVik.Common.Graphics.Text;
using BriveVik.Common.Graphics.Transformation;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.BrinoVik.GeoStyles;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Layout.ElementProperties;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Layout.Styles.SpecialSupports;
using BriveVik.Maps.Providers.MELRANIA.Converter;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Maps.Providers.MELRANIA.Styles;
using BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Common.Attributes;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.BrinoVik;
using System.ComponentModel;
using BriveVik.Maps.Providers.MELRANIA.Element.Helper;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using IPlaceable = BriveVik.Maps.Providers.SpecialSupports.IPlaceable;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
namespace BriveVik.Maps.Providers.MELRANIA.Element {
    [DefaultResourceClass(typeof(Element_Resources))]
    public class MelraniaAreatextElement : MelraniaElement, IElementAreatext, ILayerElement, IRectBound,
        IPolygonBound, IOutputBoundsSupport, INameProperty, IMelraniaBound,
        IRotateable, IPlaceable, IAreaNameProvider, IDrawTextWithOwnStyle, ITextResetable,
        IRefreshablePlacement, INotifyPropertyChanged, IFreePlaceableInShape, IHasStyle, ICommandSupport
    {
        /// <summary>
        /// Single brush shared by all instances for the direct drawing path; DrawWithStyle
        /// overwrites its color with the style's foreground color before each direct draw.
        /// </summary>
        private static SolidBrush s_drawWithStyleDirectBrush = new SolidBrush(Color.Black);

        /// <summary>
        /// Runs the package initializer and registers the property descriptor provider for this
        /// type once, before any instance is created or inspected.
        /// </summary>
        static MelraniaAreatextElement() {
            Initializer.Initialize();
            LtPropertySpecTypeDescriptionProvider.Register(typeof(MelraniaAreatextElement));
        }
        private MelraniaAreatextLayer m_layer;
        /// <summary>
        /// Darstellung value saved when the element is marked deleted; 0xFFFF means nothing is
        /// saved, and undeleting in that state throws.
        /// </summary>
        private ushort m_cachedOrgTextdarstellung = 0xFFFF;

        /// <summary>
        /// Representative point saved at deletion and restored on undelete, so the label returns to
        /// where it was.
        /// </summary>
        private PointF m_formerPosOfDeletedText = PointF.Empty;


        /// <summary>
        /// The index selects this area's entry in the layer's Ebene and templates; this class never
        /// reassigns it or the layer.
        /// </summary>
        public MelraniaAreatextElement(uint index, MelraniaAreatextLayer layer)
            : base(layer) {
            m_index = index;
            m_layer = layer;
        }

        public override void Dispose() {
            // Drops all Disposed subscribers before the base disposal, so the element keeps no
            // references to them.
            Disposed = null;
            base.Dispose();
        }

        #region objectspezifische Helfer

        /// <summary>
        /// Treats two points as equal when they differ by at most one ten-thousandth of the
        /// placement's width and height on each axis. For example, a 5000 by 2000 box allows 0.5 in
        /// X and 0.2 in Y. Reading ParentPlacement here may force the layer to compute its bounding
        /// boxes.
        /// </summary>
        private bool PointIsSimilar(PointF pt0, PointF pt1) {
            float diffX = Math.Abs(pt0.X - pt1.X);
            float diffY = Math.Abs(pt0.Y - pt1.Y);
            float scaledDiffX = m_layer.ParentPlacement.Width / 10000.0F;
            float scaledDiffY = m_layer.ParentPlacement.Height / 10000.0F;
            return (diffX <= scaledDiffX) && (diffY <= scaledDiffY);
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// Current template layer holding this area's editable text entry. It is null when the
        /// layer, its Ebene or its Template is missing, or when the template layer is not an
        /// MGeoAreaTemplateEbene.
        /// </summary>
        private MGeoAreaTemplateEbene TemplateEbene {
            get {
                return (m_layer?.Ebene == null || m_layer?.Template == null) ?
                       null :
                       m_layer.Ebene.GetMyTemplateEbene(m_layer.Template) as MGeoAreaTemplateEbene;
            }
        }

        /// <summary>
        /// Standard template layer, the source of the unedited text; null when the layer or its
        /// Ebene is missing.
        /// </summary>
        private MGeoAreaTemplateEbene StandardTemplateEbene {
            get {
                return (m_layer == null || m_layer.Ebene == null) ?
                       null :
                       m_layer.Ebene.GetMyStandardTemplateEbene() as MGeoAreaTemplateEbene;
            }
        }

        /// <summary>
        /// Der Ebenenmanager braucht dieses Objekt.
        /// </summary>
        public ILogicalLayer Layer {
            get { return m_layer; }
        }

        private bool ShowExtendedProperties {
            get {
                return AssemblyGlobalProperties.AllowExtendedEditing();
            }
        }

        /// <summary>
        /// Objektnummer
        /// </summary>
        [CategoryRes("Gebiet", 2)]
        [LTPropertyRes("Gebietsnummer", Order = 0)]
        [TypeConverter(typeof(ShowOnlyPositiveTypeConverter))]
        [MergableProperty(false)]
        public object Key {
            // Converts the index to the area ID through the layer's Ebene; if that throws, the
            // error is traced and the object's default string is returned instead.
            get {
                try {
                    return m_layer.Ebene.IndexToAreaID(m_index).ToString();
                }
                catch (Exception ex) {
                    TraceHelper.TraceError(ex, true);
                }
                return base.ToString();
            }
        }

        /// <summary>
        /// Gebietsnamen
        /// </summary>
        [CategoryRes("Gebiet", 2)]
        [LTPropertyRes("Gebietsname", Order = 1)]
        [InitialTableVisibility(false)]
        [MergableProperty(false)]
        public string AreaName {
            // Any exception from the table lookup is traced and replaced by the default string, so
            // callers never see the failure.
            get {
                try {
                    return m_layer.Ebene.GetTabletext(m_index);
                }
                catch (Exception ex) {
                    TraceHelper.TraceError(ex, true);
                }
                return base.ToString();
            }
        }

        /// <summary>
        /// Textinhalt
        /// </summary>
        [LTPropertyRes("Originalbeschriftung", Order = 31)]
        [CategoryRes("BeschriftungGruppenueberschrift", 1)]
        [TypeConverter(typeof(MelraniaMultilineTextConverter))]
        [Editor(typeof(MelraniaMultilineTextEditor), typeof(LTTypeEditor))]
        [InitialTableVisibility(false)]
        public string OriginalText {
            // Reads from the standard template rather than the current one, so this shows the
            // label as it was before user edits. The converter turns the stored form into
            // multi-line text.
            get {
                string txt = null;
                StandardTemplateEbene.GetAreatext(m_index, out txt);
                txt = MelraniaMultilineTextConverter.HashesToNewline(txt);
                return txt;
            }
        }

        /// <summary>
        /// Textinhalt
        /// </summary>
        [LTPropertyRes("Standardbeschriftung", Order = 32)]
        [CategoryRes("BeschriftungGruppenueberschrift", 1)]
        [TypeConverter(typeof(MelraniaMultilineTextConverter))]
        [Editor(typeof(MelraniaMultilineTextEditor), typeof(LTTypeEditor))]
        [PropertyChangeActionNameRes("Fmt_UmbenennenVon_0_")]
        public string Name {
            // Reads the text from the current template, which is the one the Name setter and
            // ResetText write to.
            get {
                string sTxt = null;
                TemplateEbene.GetAreatext(m_index, out sTxt);
                sTxt = MelraniaMultilineTextConverter.HashesToNewline(sTxt);
                return sTxt;
            }
            set {
                // Compares in the displayed multi-line form, before the value is converted back to
                // the stored form, so an unchanged edit causes no template change and no
                // notification.
                string sOrgText = Name;
                if (Equals(sOrgText, value)) {
                    return;
                }
                value = MelraniaMultilineTextConverter.NewlinesToHash(value);

                // The change notification carries the converted, stored form of the new value.
                RaiseComponentPropertyChanged(this, "Name", sOrgText, value);
                m_layer.WantModTemplate();
                RaiseInvalidated();
                TemplateEbene.SetAreatext((uint)m_index, value, PointF.Empty, 0xFFFF, 0xFFFF, 0xFFFF, 0, 0xFF);
                // Unless events are suspended, the stored box is re-read after the text change and
                // assigned to ParentPlacement. Its setter moves the text and symbol points by the
                // difference between the current placement center and the new box's center.
                if (!this.SuspendedEvents) {
                    RectangleF tGstv = TemplateEbene.GetAreatextGstv((uint)m_index);
                    this.ParentPlacement = tGstv;
                }
                RaiseInvalidated();
            }
        }

        /// <summary>
        /// Textinhalt
        /// </summary>
        [LTPropertyRes("EffektiveBeschriftung", Order = 33, CacheValues = true)]
        [CategoryRes("BeschriftungGruppenueberschrift", 1)]
        [TypeConverter(typeof(MelraniaMultilineTextConverter))]
        [Editor(typeof(MelraniaMultilineTextEditor), typeof(LTTypeEditor))]
        [MergableProperty(false)]
        [InitialTableVisibility(InitialTableVisibilityFlags.Visible | InitialTableVisibilityFlags.Default)]
        public string EffectiveText {
            // Lets the layer's AreaTextPaint handler override the label. The handler receives the
            // key, the index and Name. Only when a handler exists and returns true is its possibly
            // changed Text returned, and that Text may be null. Otherwise Name is returned
            // unchanged.
            get {
                MGeoDrawTextStyle ldPg = m_layer.CreateGeoStyle();
                AreaTextPaintEventArgs ext = new AreaTextPaintEventArgs(Key.ToString(), Index);
                ext.Text = Name;
                if ((m_layer.AreaTextPaint == null)
                    || (!m_layer.AreaTextPaint(m_layer, ext))) {
                    return Name;
                }
                if (ext.Text == null) {
                    return null;
                }
                return ext.Text;
            }
        }

        /// <summary>
        /// Rotation
        /// </summary>
        [TypeConverter(typeof(BindungConverter))]
        [Description("Steuert die Position von Punkt und Text")]
        [CategoryRes("Darstellung", 0)]
        [LTPropertyRes("Anbindung", Order = 51, Condition = nameof(ShowExtendedProperties))]
        public byte Binding {
            // Binding is the last byte of the area text entry. With 0 the label sits at its stored
            // text point; any other value makes RepresentativePoint the center of ParentPlacement.
            get {
                byte bind = 0;
                PointF ptPos;
                ushort winkel, farbe;
                string text;
                ushort darst = 0;
                byte ustd;
                TemplateEbene.GetAreatext(m_index, out text, out ptPos, out winkel, out farbe, out darst, out ustd, out bind);
                return bind;
            }
            set {
                // There is no equality check here, so assigning the same value still raises a
                // change notification and marks the template as modified.
                this.RaiseComponentPropertyChanged(this, "Binding", Binding, value);
                m_layer.WantModTemplate();
                RaiseInvalidated();
                TemplateEbene.SetAreatext(m_index, null, PointF.Empty, 0xFFFF, 0xFFFF, 0xFFFF, 0xFF, value);
                // A new binding changes how the placement is derived, so the stored box is re-read
                // and assigned to ParentPlacement as in the Name setter.
                if (!this.SuspendedEvents) {
                    RectangleF tGstv = TemplateEbene.GetAreatextGstv((uint)m_index);
                    this.ParentPlacement = tGstv;
                }
                RaiseInvalidated();
            }
        }

        /// <summary>
        /// Ausrichtung in horizontaler Richtung
        /// </summary>
        [LTPropertyRes("Ausrichtung", Order = 52)]
        [CategoryRes("Darstellung", 0)]
        [TypeConverter(typeof(HorizontalStringAlignmentTypeConverter))]
        public StringAlignment Alignment {
            // Decodes two bits of the alignment field. Both 0x02 and 0x04 set (mask 0x06) gives
            // Center, 0x02 alone gives Far, and anything else gives Near. For example, 0x07 gives
            // Center, 0x03 gives Far and 0x04 gives Near.
            get {
                ushort align = 0;
                PointF ptPos;
                ushort a, ab;
                string txt;
                byte ustd, bind;

                TemplateEbene.GetAreatext(m_index, out txt, out ptPos, out a, out ab, out align, out ustd, out bind);
                if ((align & 0x06) == 0x06) {
                    return StringAlignment.Center;
                }
                if ((align & 0x02) == 0x02) {
                    return StringAlignment.Far;
                }
                return StringAlignment.Near;
            }
            set {
                StringAlignment org = Alignment;
                if (org == value) {
                    return;
                }
                this.RaiseComponentPropertyChanged(this, "Alignment", org, value);
                m_layer.WantModTemplate();

                MGeoAreaTemplateEbene te = TemplateEbene;

                string txt;
                PointF ptPos;
                ushort winkel, farbe, align;
                byte ustd, bind;
                // Reads the whole entry so that the other bits of the alignment field and the
                // current text point are kept.
                te.GetAreatext(m_index, out txt, out ptPos, out winkel, out farbe, out align, out ustd, out bind);
                // Clears the alignment bits, then sets 0x06 for Center or 0x02 for Far; Near
                // leaves them clear. For example, a stored 0x0B set to Center gives 0x0B & ~0x06 =
                // 0x09, then 0x09 | 0x06 = 0x0F.
                align = (ushort)(align & (~0x06));
                align = (ushort)(align & (~0x02));
                if (value == StringAlignment.Center) {
                    align = (ushort)(align | 0x06);
                }
                else if (value == StringAlignment.Far) {
                    align = (ushort)(align | 0x02);
                }
                // Writes the current text point back together with the new alignment; unlike Name
                // and Binding, the placement box is not re-read here.
                te.SetAreatext(m_index, null, ptPos, 0xFFFF, 0xFFFF, align, 0xFF, 0xFF);
                RaiseInvalidated();
            }
        }

        /// <summary>
        /// Rotation des Textes
        /// </summary>
        [LTPropertyRes("Winkel", Order = 53, Condition = nameof(ShowExtendedProperties))]
        [CategoryRes("Darstellung", 0)]
        [PropertyChangeActionName("Änderung des Winkels von {0}")]
        [InitialTableVisibility(false)]
        public float Angle {
            // The angle is stored as whole degrees in an unsigned field, and values above 180 are
            // reported as negative. For example, a stored 270 returns -90, while 180 stays 180.
            get {
                float fAngle = 0f;

                PointF ptPos;
                ushort a, b;
                string txt;
                byte ustd, bind;
                ushort iAngle = 0;
                this.TemplateEbene.GetAreatext(m_index, out txt, out ptPos, out a, out iAngle, out b, out ustd, out bind);
                fAngle = iAngle;
                if (fAngle > 180f) {
                    fAngle -= 360f;
                }

                return fAngle;
            }
            set {
                if (Angle == value) {
                    return;
                }
                this.RaiseComponentPropertyChanged(this, "Angle", Angle, value);
                m_layer.WantModTemplate();
                // Brings negative angles into range before the cast, so -90 becomes 270. The
                // ushort cast then drops any fraction, so 45.7 is stored as 45.
                while (value < 0) {
                    value += 360;
                }
                ushort iAngle = (ushort)value;
                // Box before the rotation, used to keep the label centered on the same spot
                // afterwards.
                RectangleF gstv = ParentPlacement;
                this.TemplateEbene.SetAreatext(m_index, null, PointF.Empty, 0xFFFF, iAngle, 0xFFFF, 0xFF, 0xFF);
                // Expects the stored box to be invalid right after the angle write, so the
                // ParentPlacement read below recomputes it.
                TraceHelper.Assert(!this.IsAreatextGstvCalculated);
                bool bRaise = true;
                if (!this.SuspendedEvents) {
                    // The recomputed box is recentered on the old center. If that changes it, the
                    // ParentPlacement assignment moves the element and MoveElement raises its own
                    // invalidation. RaiseInvalidated below therefore runs only when nothing moved
                    // or events are suspended.
                    RectangleF gstv2 = ParentPlacement;
                    gstv2 = gstv2.CenterOn(gstv.GetCenter());
                    bRaise = gstv == gstv2; // Da im Template nur Ganzzahlwerte eingetragen werden können, kann sich die GSTV spuren versetzen
                    ParentPlacement = gstv2;
                }
                if (bRaise) {
                    RaiseInvalidated();
                }
            }
        }

        /// <summary>
        /// Ausrichtung in horizontaler Richtung
        /// </summary>
        [TypeConverter(typeof(TextDarstellungConverter))]
        [LTPropertyRes("Darstellungstyp", Order = 50)]
        [CategoryRes("Darstellung", 0)]
        [PropertyChangeActionNameRes("Fmt_AenderungDerTextdarstellungVon_0_")]
        [SpecialPropertyValue((ushort)0xFFFF)]
        public ushort Darstellung {
            // Index of the template's text style (Textdarstellung) for this area; the Deleted
            // property treats 0 as deleted.
            get {
                ushort nDarst = 0;
                TemplateEbene.GetAreatext(m_index, out nDarst);
                return nDarst;
            }
            set {
                var nAlt = Darstellung;
                if (nAlt == value) {
                    return;
                }

                m_layer.WantModTemplate();

                MGeoAreaTemplateEbene te = TemplateEbene;

                // 0xFFFF is the special grid value that requests a new style, which the user
                // derives from the current style through UICreateNewDarstellung. If that still
                // yields 0xFFFF the change is dropped, though WantModTemplate has already been
                // called.
                if (value == 0xFFFF) {
                    var td = te.GetMyTemplate().GetTextdarstellung(this.Darstellung);
                    value = UICreateNewDarstellung.CreateNewTextdarstellung(this.m_layer, this.m_layer.Template, td, this.m_layer);
                    if (value == 0xFFFF) {
                        return;
                    }
                }

                RaiseInvalidated();
                te.SetAreatext(m_index, value);
                // The notification carries the style actually stored, which after a 0xFFFF request
                // is the newly created one.
                RaiseComponentPropertyChanged(this, "Darstellung", nAlt, value);
                RaiseInvalidated();
            }
        }

        #region ShowIsRepresentativePointInArea

        /// <summary>
        /// Cached result of IsRepresentativePointInArea, valid only for the point stored in
        /// m_calculatedFor.
        /// </summary>
        private bool m_bIsRepresentativePointInArea;
        private PointF m_calculatedFor;
        /// <summary>
        /// Returns 0x02 when extended editing is allowed, else 0x00.
        /// </summary>
        private int ShowIsRepresentativePointInArea {
            get {
                return AssemblyGlobalProperties.AllowExtendedEditing() ?
                        0x02 : 0x00;
            }
        }

        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [LTPropertyRes("TextpunktInPolygon", Order = 70, Condition = nameof(ShowExtendedProperties), CacheValues = true)]
        [CategoryRes("Infos", 0)]
        [InitialTableVisibility(true)]
        public bool IsRepresentativePointInArea {
            // Reuses the cached result while the representative point is unchanged. Otherwise it
            // tests the point against the area's polygon, which is disposed right after the test.
            // Without a layer or Ebene the answer is false and nothing is cached.
            get {
                PointF repPt = this.RepresentativePoint;
                if (this.m_calculatedFor == repPt) {
                    return this.m_bIsRepresentativePointInArea;
                }

                if (this.m_layer == null || this.m_layer.Ebene == null) {
                    return false;
                }

                using (PolyPolygonF poly = this.m_layer.Ebene.GetAreaFPolygon(m_index)) {
                    this.m_bIsRepresentativePointInArea = poly.Contains(this.RepresentativePoint);
                }
                this.m_calculatedFor = repPt;
                return this.m_bIsRepresentativePointInArea;
            }
        }
        #endregion
        /// <summary>
        /// Drehung um einen Winkel
        /// </summary>
        public void Rotate(float fAngle) {
            // Adds a relative angle through the Angle setter. For example, -90 plus 30 gives -60,
            // which is stored as 300.
            this.Angle += fAngle;
        }

        public bool SupportsRotation {
            get {
                return false;
            }
        }

        /// <summary>
        /// Gibt die tatsächliche Fläche der Beschriftung ohne Berücksichtigung der Drehung zurück
        /// </summary>
        public RectangleF GetUnrotatedBounds() {
            // Unrotated labels need no round trip through the template.
            if (this.Angle == 0) {
                return this.ParentPlacement;
            }

            // Finds the box the label would have at angle 0 by writing angle 0 into the template
            // and reading the recomputed box. That box is then centered on the rotated box's
            // center. Events stay suspended for the round trip. The finally block restores the
            // angle and both raw points, so the template ends as before even if the read fails.
            this.SuspendEvents();
            float fAngle = this.Angle;
            PointF raw = this.TextpunktRaw;
            PointF sym = this.SymbolpunktRaw;
            PointF center;
            RectangleF ret;

            try {
                RectangleF gstv = this.ParentPlacement;
                center = gstv.GetCenter();

                this.Angle = 0;
                RectangleF gstv2 = this.ParentPlacement;
                gstv2 = gstv2.CenterOn(center);
                ret = gstv2;
            }
            finally {
                this.Angle = fAngle;
                this.TextpunktRaw = raw;
                this.SymbolpunktRaw = sym;
                this.ResumeEvents();
            }
            return ret;
        }

        #endregion
        #region Objektfähigkeiten

        /// <summary>
        /// Nesting counter for MoveElement's invalidation phase; RefreshPlacement does nothing
        /// while it is above zero.
        /// </summary>
        private int _movingElement = 0;

        #region MoveElement

        /// <summary>
        /// Converts a move between two centers into an offset; for example, moving from (10, 20) to
        /// (13, 18) gives (3, -2).
        /// </summary>
        private void MoveElement(PointF ptCurrentCenter, PointF ptNewCenter) {
            SizeF offset = new SizeF(ptNewCenter.X - ptCurrentCenter.X,
                ptNewCenter.Y - ptCurrentCenter.Y);
            MoveElement(offset);
        }

        private void MoveElement(SizeF offset) {
            // A zero offset returns early, so no template change or invalidation is raised.
            if (offset.IsEmpty) {
                return;
            }

            // Called before and after the move, so whatever it invalidates is covered at both the
            // old and the new position.
            this.InvalidateOrgPosArrow();

            m_layer.WantModTemplate();
            // Box before the move, passed together with the new box to RaiseInvalidated.
            RectangleF orgGstv = ParentPlacement;

            MGeoAreaTemplateEbene te = this.TemplateEbene;

            // Both raw points shift by the same offset with events suspended; ResumeEvents sits in
            // finally so a failing setter does not leave events suspended.
            this.SuspendEvents();
            try {
                PointF ptSym = SymbolpunktRaw;
                PointF ptTxt = TextpunktRaw;
                ptSym += offset;
                ptTxt += offset;
                SymbolpunktRaw = ptSym;
                TextpunktRaw = ptTxt;
            }
            finally {
                this.ResumeEvents();
            }
            // While the counter is raised, RefreshPlacement calls made during the invalidation
            // leave the stored text box alone; the decrement in finally keeps the counter balanced
            // on exceptions.
            this._movingElement++;
            try {
                InvalidatePartiallyVisible();
                RectangleF newGstv = ParentPlacement;
                RaiseInvalidated(this, newGstv, orgGstv);
            }
            finally {
                this._movingElement--;
            }

            this.InvalidateOrgPosArrow();
        }

        #endregion
        #region IBehaviour-Unterstützung

        /// <summary>
        /// Setzt oder liefert den repräsentativen Punkt (welcher genau ist vom
        /// implementierenden Objekt abhängig) dieses Objekts.
        /// </summary>
        public override PointF RepresentativePoint {
            get {
                // Unbound labels use the stored text point and bound ones use the center of
                // ParentPlacement. ParentPlacement reads RepresentativePoint only when Binding is
                // 0, so the two properties do not recurse into each other.
                if (Binding != 0x00) {
                    return this.ParentPlacement.GetCenter();
                }

                PointF pt;
                this.TemplateEbene.GetAreatext(m_index, out pt);
                return pt;
            }
            set {
                // Moves the whole element, symbol point included, by the difference between the
                // old and the new representative point.
                var org = RepresentativePoint;
                if (value == org) {
                    return;
                }

                MoveElement(RepresentativePoint, value);
                this.RaiseComponentPropertyChanged(this, "RepresentativePoint", org, value);
            }
        }

        /// <summary>
        /// Direct access to the stored text point, bypassing the binding rule; assigning an equal
        /// value does nothing.
        /// </summary>
        internal PointF TextpunktRaw {
            get {
                PointF pt;
                TemplateEbene.GetAreatext(m_index, out pt);
                return pt;
            }
            set {
                var org = TextpunktRaw;
                if (value == org) {
                    return;
                }
                RaiseInvalidated();
                m_layer.WantModTemplate();
                var te = TemplateEbene;
                te.SetAreatext(m_index, value);
                this.RaiseComponentPropertyChanged(this, "TextpunktRaw", org, value);
                RaiseInvalidated();
            }
        }

        /// <summary>
        /// Symbol point of the same area; the setter writes the stored symbol angle back unchanged
        /// alongside the new point.
        /// </summary>
        internal PointF SymbolpunktRaw {
            get {
                PointF pt;
                ushort winkel;
                TemplateEbene.GetAreasymbol(m_index, out pt, out winkel);
                return pt;
            }
            set {
                PointF pt;
                ushort winkel;
                TemplateEbene.GetAreasymbol(m_index, out pt, out winkel);
                if (value == pt) {
                    return;
                }
                RaiseInvalidated();
                m_layer.WantModTemplate();
                var te = TemplateEbene;
                te.SetAreasymbol(m_index, value, winkel);
                this.RaiseComponentPropertyChanged(this, "SymbolpunktRaw", pt, value);
                RaiseInvalidated();
            }
        }

        private bool IsAreatextGstvCalculated {
            get {
                return TemplateEbene.IsAreatextGstvCalculated(m_index);
            }
        }

        /// <summary>
        /// Umgebende Rechteck welches das Objekt umfaßt.
        /// </summary>
        public RectangleF ParentPlacement {
            get {
                // If the stored box is not valid, the layer is told its last full paint is invalid
                // and bounding boxes are forced; the assertion expects this to make the box valid.
                if (!IsAreatextGstvCalculated) {
                    m_layer.SetFullPaintOccuredInvalid();
                    // Should force bounding boxes to be avaliable Otherwise we Can'T calc text gstv
                    m_layer.ForceBoundingBoxesAvailable();
                }
                TraceHelper.Assert(
                    IsAreatextGstvCalculated,
                    "ForceBoundingBoxesAvailable hat nichts bewirkt.");

                RectangleF ret = TemplateEbene.GetAreatextGstv(m_index);
                // An empty stored box is returned as Empty without recentering.
                if (ret.IsEmpty) {
                    return RectangleF.Empty;
                }
                RectangleF org = ret;
                // Unbound, unrotated labels are centered on the text point, so the template box
                // supplies only the size. For example, a stored 40 by 10 box with text point (100,
                // 50) becomes (80, 45, 40, 10).
                if ((Binding == 0x00) && (Angle == 0.0F)) {
                    ret = ret.CenterOn(RepresentativePoint);
                }
                return ret;
            }
            set {
                // Only the center of the assigned box is used and its size is ignored; the element
                // is moved so its current center lands on the new one.
                PointF center = value.GetCenter();
                var org = ParentPlacement;
                PointF orgCenter = org.GetCenter();
                MoveElement(orgCenter, center);
                this.RaiseComponentPropertyChanged(this, "ParentPlacement", org, this.ParentPlacement);
            }
        }

        #endregion
        #region IOutputBoundsSupport-Unterstützung

        /// <summary>
        /// Meldet die Fläche der reinen Ausgabe im Kartenlayout.
        /// </summary>
        public RectangleF GetOutputBounds(OutputBoundsArgs args) {
            // The output area is the placement box; the arguments are not consulted.
            return ParentPlacement;
        }

        #endregion
        #region IButtonverbindungUnterstützung

        /// <summary>
        /// Erlaubt das Verschieben des Elements, oder verweigert dieses.
        /// </summary>
        public bool AllowMove() {
            return true;
        }

        /// <summary>
        /// Verschiebt das Element um die entsprechenden Einheiten.
        /// </summary>
        public void Move(float dx, float dy) {
            // Shifts the current placement center by dx and dy and moves the element there.
            RectangleF gstv = ParentPlacement;
            PointF orgCenter = gstv.GetCenter();
            PointF dstCenter = orgCenter;
            dstCenter.X += dx;
            dstCenter.Y += dy;
            MoveElement(orgCenter, dstCenter);
        }

        #endregion
        #region Löschen

        /// <summary>
        /// Erfragt, ob das Objekt gelöscht werden kann.
        /// </summary>
        public bool CanDelete {
            get {
                return true;
            }
        }

        /// <summary>
        /// Liefert wahr, wenn das Objekt gelöscht worden.
        /// </summary>
        public bool Deleted {
            get {
                // A missing or closed geography is reported as not deleted; otherwise a
                // Darstellung of 0 means deleted.
                if ((m_layer.Geographie == null)
                    || (m_layer.Geographie.IsClosed())) {
                    return false;
                }
                return (Darstellung == 0);
            }
            set {
                // Deleting saves the current style and representative point before setting style
                // 0. Undeleting restores both, style first, and throws when no style was saved.
                if (value) {
                    this.m_cachedOrgTextdarstellung = Darstellung;
                    this.m_formerPosOfDeletedText = this.RepresentativePoint;
                    this.Darstellung = 0;
                }
                else {
                    if (m_cachedOrgTextdarstellung == 0xFFFF) {
                        // Exception bei undelete ohne cache
                        throw new System.Exception("Cannot Undelete this object");
                    }
                    this.Darstellung = m_cachedOrgTextdarstellung;
                    this.RepresentativePoint = m_formerPosOfDeletedText;
                }
            }
        }
        #endregion
        #region Geografie
        /// <summary>
        /// Holt die zugehörige Geografie aus dem Layer
        /// </summary>
        public MGeographie GetMyGeo() {
            return m_layer.Ebene.GetMyGeo();
        }
        #endregion
        #endregion
        #region Helper
        public override string ToString() {
            // Without an Ebene this falls back to the default string; otherwise it formats the
            // singular area name together with Key.
            if (m_layer.Ebene == null) {
                return base.ToString();
            }

            return String.Format(Resources.Formatstring_GebietstextZu_0_1,
                    m_layer.Ebene.GetSingName(), Key);
        }
        #endregion
        #region Helper-Implementationen
        protected override bool IsVisibleAtMask(IMask mt) {
            // Visibility under a mask considers the representative point and the text point from
            // the standard template's layer for this Ebene's Grenztyp. Any failure while fetching
            // that text point falls back to PointF.Empty.
            PointF pos = RepresentativePoint;
            PointF txtPos;
            try {
                var te = (MGeoAreaTemplateEbene)m_layer.Geographie.GetStandardTemplate().GetEbene(m_layer.Ebene.GetGrenztyp(), false);
                te.GetAreatext(Index, out txtPos);
            }
            catch {
                txtPos = PointF.Empty;
            }
            return MaskedElementVisibility.IsVisible(mt, pos, txtPos);
        }
        #endregion
        #region INotifyPropertyChanged Member
        public event System.EventHandler Disposed;
        #endregion
        public PolyPolygonF Shape {
            get {
                // Converts the placement rectangle to a polygon through an explicit cast.
                return (PolyPolygonF)ParentPlacement;
            }
        }

        public bool CanResetText() {
            return true;
        }

        /// <summary>
        /// Copies the standard template's text into Name, so the Name setter's conversion, template
        /// write and notifications apply; it always returns true.
        /// </summary>
        public bool ResetText() {
            string sTxt;
            StandardTemplateEbene.GetAreatext(m_index, out sTxt);
            Name = sTxt;
            return true;
        }

        /// <summary>
        /// Raises a further Name change notification with the text before and after the reset, in
        /// addition to the one the Name setter raises when the text differs.
        /// </summary>
        public void OnResetText(object sender, EventArgs ea) {
            string org = Name;
            ResetText();
            RaiseComponentPropertyChanged(this, "Name", org, Name);
        }

        public System.ComponentModel.ISite Site {
            // Builds a new VerbHost on each read, holding one verb that runs OnResetText;
            // assignments are ignored.
            get {
                VerbHost vh = new VerbHost();
                vh.AddVerb(new DesignerVerb(Resources.BenutzerdefinierteStandardbeschriftungZuruecksetzen,
                   new System.EventHandler(OnResetText)));
                return vh;
            }
            set {
                // No set
            }
        }

        #region IDrawTextWithOwnStyle
        /// <summary>
        /// Draws or measures e.Text with the area's current text style and returns the resulting
        /// rectangle; the result is Empty when the style is missing or invisible.
        /// </summary>
        RectangleF IDrawTextWithOwnStyle.DrawWithStyle(DrawWithStyleArgs e) {
            IGraphics g = e.Graphics;
            PointF ptLoc = (g != null) ? g.Transform.TransformPoint(e.Location) : e.Location;
            ushort dstIndex = Darstellung;
            RectangleF rectToUse = RectangleF.Empty;

            var td = this.m_layer.Template.GetTextdarstellung(dstIndex);
            if ((td == null) || (td.Invisible)) {
                return RectangleF.Empty;
            }

            // Plain direct drawing is used only for transparent styles without border, border
            // shadow, halo or shadow; any of those sends the text through the layer's text-sample
            // drawing.
            bool useDirectDraw = (td.Border == false);
            useDirectDraw &= (td.BorderShadow == false);
            useDirectDraw &= (td.Halo == false);
            useDirectDraw &= (td.Shadow == false);
            useDirectDraw &= (td.Transparent == true);

            // 1. geometrische Berechnung
            // Transformieren des Pixelzeichenpunkts in das aktuell benutzte Einheitssystem...
            Drawing.Font f;
            if (useDirectDraw) {
                f = td.Schriftart;
                s_drawWithStyleDirectBrush.Color = td.Vg;
                // Recreates the style font in world units so its size follows the graphics
                // transform; the using block disposes this copy when drawing ends.
                using (f = new Font(f.FontFamily.Name, f.Size, f.Style, GraphicsUnit.World)) {
                    if (e.NoDraw) {
                        // In measure-only mode without graphics, the text rectangle is computed
                        // from location, font and format alone.
                        if (g == null) {
                            return LabellingHelper.GetTextRect(e.Location, e.Text, f, e.StringFormat, true);
                        }
                        // hinterher register ich den markierten Ausschnitt im echten Medium - von daher ist mir die Meßgenauigkeit ist jetzt recht wurscht
                        // Bissel mehr Druck baut mehr Genauigkeit auf - Also eine einheitlich große Bildmeßfläche bitte...
                        GraphicsUnit org = g.PageUnit;
                        // With graphics, measures in pixel page units and restores the caller's
                        // page unit in finally.
                        g.PageUnit = GraphicsUnit.Pixel;
                        try {
                            return LabellingHelper.GetTextRect(g, e.Location, e.Text, f, e.StringFormat, true);
                        }
                        finally {
                            g.PageUnit = org;
                        }
                    }
                    else {
                        // Draws antialiased and restores the previous smoothing mode. The returned
                        // rectangle is a fixed 10 by 10 square ending at the location, not the
                        // measured text.
                        SmoothingMode smo = g.SmoothingMode;
                        g.SmoothingMode = SmoothingMode.AntiAlias;
                        TextPaint.Draw(g, e.Text, f, s_drawWithStyleDirectBrush, e.Location, e.StringFormat);
                        g.SmoothingMode = smo;
                        return new RectangleF(e.Location.X - 10, e.Location.Y - 10, 10, 10);
                    }
                }
            }

            // Muß Spiegel-Toleranz berücksichtigen!!!
            m_layer.PrepareGraphics(e);
            try {
                Matrix mxInner = g.Transform;
                PointF ptInner = mxInner.TransformPoint(e.Location);

                // The first call, with flag true, yields the text rectangle for e.Location. The
                // offsets below move it by half its size to match the requested alignment. For
                // example, a 40 by 10 rectangle with Near horizontal and Far vertical alignment
                // moves 20 right and 5 down.
                RectangleF textRect = this.m_layer.Ebene.DrawTextSample(g, td, e.Text, e.Location, true, e.StringFormat);
                if (e.StringFormat.LineAlignment == StringAlignment.Far) {
                    textRect.Offset(0, textRect.Height / 2);
                }
                else if (e.StringFormat.LineAlignment == StringAlignment.Near) {
                    textRect.Offset(0, -textRect.Height / 2);
                }
                if (e.StringFormat.Alignment == StringAlignment.Near) {
                    textRect.Offset(textRect.Width / 2, 0);
                }
                else if (e.StringFormat.Alignment == StringAlignment.Far) {
                    textRect.Offset(-textRect.Width / 2, 0);
                }

                // Mirroring is set up around the shifted center, and the second call, with flag
                // false, draws centered there; that call's rectangle is returned.
                PointF newPt = textRect.GetCenter();
                Mirroring mirroring = new Mirroring();
                mirroring.BeginMirror(g, textRect.GetCenter());

                textRect = this.m_layer.Ebene.DrawTextSample(g, td, e.Text, newPt, false, e.StringFormat);
                mirroring.EndMirror(g);

                rectToUse = new RectangleF((float)textRect.X, (float)textRect.Y,
                    (float)textRect.Width, (float)textRect.Height);
            }
            finally {
                m_layer.RestoreGraphics(e);
            }
            return rectToUse;
        }
        #endregion

        #region IMelraniaFreePlaceableInShape-Member

        PolyPolygonF IFreePlaceableInShape.AllowedPlacementShape {
            get {
                // Free placement inside the shape is limited to this area's polygon from the
                // layer's Ebene.
                return m_layer.Ebene.GetAreaFPolygon(m_index);
            }
        }

        #endregion
        #region ICommandSupport-Member

        private CommandCollection m_coll = null;

        /// <summary>
        /// Liefert die Befehle zur schnellen Interaktion mit diesem Objekt.
        /// </summary>
        public CommandCollection Commands {
            get {
                // Created on first read and reused afterwards; holds one command that resets the
                // label text through OnResetText.
                if (this.m_coll == null) {
                    m_coll = new CommandCollection();
                    m_coll.Add(new CommandStandardkartentextZurücksetzen(new Action(() => {
                        OnResetText(this, EventArgs.Empty);
                    })));
                }
                return m_coll;
            }
        }

        #endregion
        #region IMelraniaRefreshablePlacement-Member

        /// <summary>
        /// Verwende die Methode hier anstatt ParentPlacement Invalidaten.
        /// </summary>
        public void RefreshPlacement() {
            // Ignored while MoveElement is raising its invalidation, so the stored box is not
            // invalidated mid-move. Otherwise the template's text box for this index is
            // invalidated, and the next ParentPlacement read forces it to be recomputed.
            if (this._movingElement > 0) {
                return;
            }
            TemplateEbene.InvalidateTextGstv(m_index);
        }
        #endregion

        #region IHasStyle
        IStyle IHasStyle.GetStyle() {
            // Wraps the text style of the current Darstellung, looked up through the layer, in a
            // TextualStyle; returns null when the layer has no such style.
            ushort nDarst = this.Darstellung;
            var td = this.m_layer.GetTextdarstellung(nDarst);
            if (td == null) {
                return null;
            }
            return new TextualStyle(td);
        }
        #endregion
    }
}
