using System;
using System.Drawing.Design;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriveVik.Common;
using BriveVik.Drawing.Design;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.TypeConverter;
using BriveVik.WindowlessComponents.TypeEditor;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Special.Skalierung;
using WindowlessComponent = BriveVik.WindowlessComponents.WindowlessComponent;
using BriveVik.Common.UIElements;
using BriveVik.Common.Hierarchy;
using BriveVik.WindowlessComponents.Special;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Helper;
using BriveVik.Easymap.Controls.WindowlessComponents.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Projection;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.TypeConverter;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.Generic;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.CommandSupport;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    using AnchorEditor = BriveVik.WindowlessComponents.TypeEditor.AnchorEditor;
    /// <summary>
    /// Stellvertreterklasse des WindowlessComponent Anzeigeelements.
    /// </summary>
    /// <example>
    /// Die Referenz für die meisten später aufgerufenen Funktionen ist das Property m_wc und gibt auf das verborgene Originalelement. 
    /// Die Funktionen fangen TypeConverter und Type Editor ab und geben den Inhalt als Stringdarstellung zurück.
    /// </example>
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    [ToolboxItem(false)]
    public class GenericSurrogate : VerbHost, System.ComponentModel.ISupportInitialize, IWindowlessComponentSurrogate
    {
        //Statics
        public static bool ShowVerbs { get; set; } = true;
        /// <summary>
        /// Registriert die Klasse im Property Model
        /// </summary>
        static GenericSurrogate()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GenericSurrogate));
        }

        #region Member und Properties
        /// <summary>
        /// Referenz auf das WC Originalobjekt
        /// </summary>
        protected WindowlessComponent m_wc;

        /// <summary>
        /// aktuell editierter Bezugspunkt
        /// </summary>
        protected BriveVik.WindowlessComponents.Anchor m_bezugspunkt;

        /// <summary>
        /// temporäre Variable für ShowAnkerpunkt
        /// </summary>
        private bool? m_bAnkerSinnvoll = null;

        /// <summary>
        /// Referenz auf den Property Surrogate des CustomVisibilityControllers
        /// </summary>
        private DisplayRangeSettingsSurrogate m_drs;
        #endregion
        #region Members
        /// <summary>
        /// Sucht sich alle Verbs aus dem WindowlessComponent heraus und fügt sie ins PG zu den bereits vorhandenen Verben rein.
        /// </summary>
        /// <param name="vh"></param>
        /// <param name="editedObject"></param>
        public static void AutoAddVerbs(VerbHost vh, object editedObject)
        {
            // When verbs are switched off globally, the verbs the host already has are left
            // untouched; only past this check are they cleared and rebuilt.
            if (!ShowVerbs) return;

            // The verb list is rebuilt from scratch on each call, so calling this again for the
            // same host does not duplicate verbs.
            vh.ClearVerbs();

            //nichts zu tun für uns.
            if (!(editedObject is ICommandSupport cs)) return;

            // The host window is captured once and handed to Update and ExecuteAsync for every
            // command, including when the verb runs later.
            var parent = vh.GetService<IWin32Window>();
            TraceHelper.Assert(parent != null);
            foreach(var command in cs.Commands)
            {
                // Only command types marked with UseAsVerbAttribute become verbs. Inherited
                // markings count because the inherit flag is true.
                if (command.GetType().IsDefined(typeof(UseAsVerbAttribute), true))
                {
                    // Update runs before Visible, Enabled and CheckState are read, so the verb
                    // reflects the command's state at the time the list is built.
                    command.Update(parent);
                    if (!command.Visible) continue;
                    var text = command.Text;
                    // Every verb after the first gets a newline appended to its text; the first
                    // verb keeps the plain command text.
                    if (vh.Verbs.Count > 0)
                    {
                        text += "\n";
                    }
                    // The handler is async void from the grid's point of view, so an exception
                    // thrown by ExecuteAsync is not returned to the code that fired the verb.
                    var verb = new DesignerVerb(text, async (s, a) =>
                    {
                        await command.ExecuteAsync(parent);
                    });
                    verb.Enabled = command.Enabled;
                    // Only the Checked state marks the verb; any other CheckState leaves it
                    // unchecked.
                    verb.Checked = command.CheckState == BriveVik.Common.UIElements.CheckState.Checked;
                    vh.AddVerb(verb);
                }
            }
        }

        /// <summary>
        /// Konstruktor in diesem Fall das Löschen der Zeichenelement-Ansicht 
        /// oder auch der ganzen PropertyGrid-Facilities wenn der Component gar nicht im Control referenziert wurde
        /// </summary>
        /// <param name="wc">Windowless-Element</param>
        public GenericSurrogate(WindowlessComponent wc)
        {
            // A surrogate always needs a component. Every property below dereferences m_wc without
            // a null check.
            if (wc == null) throw new ArgumentNullException();
            // Components not attached to a control are rejected because the verbs, services and
            // measurement rectangle all go through the control.
            if (wc.Control == null) throw new ArgumentException("34268418 Editieren eines unverbundenen WindowlessComponent nicht erlaubt.");

            // The setting is read once here, so a later change to it does not affect a surrogate
            // that already exists.
            ShowExtendedProperties = SettingsGrid.GetShowExtendedProperties();

            // m_wc must be assigned before the display range surrogate and
            // AllowChangeBezugssystem, since both read it.
            m_wc = wc;

            //nur für das Editieren der Bezeichnung wird der bezugspunkt benötigt, Default ist LS
            m_bezugspunkt = BezugspunktCalcs.AnkerToBezugspunkt(m_wc.Anchor);

            //Wird nur initialiert, dann einmaliges Verändern der Property wirktm_Bezugspunkt
            // und grafisch angezeigt im Control, Unterelement markieren!!!
            m_drs = new DisplayRangeSettingsSurrogate(m_wc);

            // AllowChangeBezugssystem walks the parent chain and the projection. When it returns
            // 0, m_bezSys keeps its default value instead of the shared setting.
            if (AllowChangeBezugssystem != 0)
            {
                m_bezSys = BezugssystemSettings.BezugssystemMode;
            }
            // This runs last so that GetService, which goes through InternalGetService, can
            // already reach the component's services.
            AutoAddVerbs(this, m_wc);
        }

        /// <inheritdoc/>
        public WindowlessComponent WindowlessComponent => m_wc;

        /// <summary>
        /// If some general properties need not be shown, set this to false.
        /// </summary>
        public bool ShowExtendedProperties { get; protected set; }
        #endregion

        /// <inheritdoc/>
        protected override object InternalGetService(Type serviceType)
        {
            // Services from the edited component take precedence. The base host is asked only when
            // the component returns null.
            object res = m_wc?.GetService(serviceType);
            if (res != null) return res;

            return base.InternalGetService(serviceType);
        }

        /// <summary>
        /// Shows the Caption as a text-only editable field
        /// </summary>
        public virtual int ShowBezeichnung
        {
            get
            {
                // Only an attribute declared directly on the component's own type counts, because
                // inherit is false here.
                if (m_wc.GetType().IsDefined(typeof(DisallowUIChangeCaption), false))
                {
                    // 2 is returned where the caption may not be changed and 1 otherwise.
                    // ShowComment shows the comment only for 1.
                    return 2;
                }
                return 1;
            }
        }

        /// <summary>
        /// Editable Text Property because the Caption is limited to 128 characters.
        /// </summary>
        [CategoryBezeichnungUndEditierbarkeit()]
        [LTPropertyRes("Bezeichnung", Condition = "ShowBezeichnung", Order = 10)]
        public string Caption
        {
            get
            {
                return m_wc.Caption;
            }
            set
            {
                //leere Bezeichnungen sind nicht erlaubt.
                if (String.IsNullOrEmpty(value)) return;
                // Null and empty input is dropped silently, so the caption keeps its previous
                // value.
                m_wc.Caption = value;
            }
        }

        /// <summary>
        /// Show the "sichtbar" property only when appliable.
        /// </summary>
        public virtual bool ShowSichtbarkeit
        {
            get
            {
                // --> weil das immer angezeigt werden soll, da beide Optionen vorhanden sind.
                return m_wc.CustomVisibilityController == null || m_wc.InheritCustomVisibilityController || GeographicAreaParent == null;
            }
        }

        /// <summary>
        /// Modifies the WindowlessComponent-Visible-Property
        /// </summary>
        [CategorySichtbarkeit()]
        [LTPropertyRes("CustomVisibility", Condition = "ShowSichtbarkeit", Order = 0)]
        [TypeConverter(typeof(VisibilityConverter))]
        public bool Visible
        {
            get
            {
                return m_wc.Visible;
            }
            set
            {
                m_wc.Visible = value;
            }
        }

        protected virtual bool ShowCustomVisibility
        {
            get
            {
                return m_wc.CustomVisibilityController != null && !m_wc.InheritCustomVisibilityController && GeographicAreaParent != null;
            }
        }

        /// <summary>
        /// Modifies either the Visible or the m_wc.CustomVisibilityController.Enabled property
        /// </summary>
        [CategorySichtbarkeit()]
        [LTPropertyRes("CustomVisibility", Condition = "ShowCustomVisibility", Order = 0)]
        [TypeConverter(typeof(CustomVisibilityConverter))]
        public CustomVisibility CustomVisibility
        {
            get
            {
                // Visible wins: a hidden element reads as NotVisible even when its scale
                // controller is enabled.
                if (!Visible)
                {
                    return CustomVisibility.NotVisible;
                }
                else if (m_wc.CustomVisibilityController != null && m_wc.CustomVisibilityController.Enabled)
                {
                    return CustomVisibility.ScaleDependent;
                }
                else
                {
                    return CustomVisibility.AlwaysVisible;
                }
            }
            set
            {
                switch (value)
                {
                    // Only a DefaultScaleVisibilityController is switched off here. Other
                    // controller types keep their Enabled state and only Visible changes.
                    case CustomVisibility.AlwaysVisible:
                        if(m_wc.CustomVisibilityController is DefaultScaleVisibilityController cvc)
                        {
                            cvc.Enabled = false;
                        }
                        m_wc.Visible = true;
                        break;
                    // Hiding leaves the controller's Enabled flag as it is, so switching back to
                    // ScaleDependent or AlwaysVisible sets it again explicitly.
                    case CustomVisibility.NotVisible:
                        m_wc.Visible = false;
                        break;
                    case CustomVisibility.ScaleDependent:
                        if(m_wc.CustomVisibilityController is DefaultScaleVisibilityController cvc2)
                        {
                            cvc2.Enabled = true;
                        }
                        m_wc.Visible = true;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Editable Property defines if the Element is selectable in a Map.
        /// </summary>
        [CategoryBezeichnungUndEditierbarkeit()]
        [LTPropertyRes("Auswaehlbar", Condition = "ShowCanSelect", Order = 11)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool CanSelect
        {
            get
            {
                return m_wc.CanSelect;
            }
            set
            {
                // When no delegate has been supplied, setting the value does nothing;
                // ShowCanSelect hides the row in that case.
                SetterCanSelect?.Invoke(m_wc, value);
            }
        }

        /// <summary>
        /// Delegate that sets CanSelect on all elements so we can's set it individually.
        /// </summary>
        public Action<WindowlessComponent, bool> SetterCanSelect { get; set; }

        /// <summary>
        /// Should only be displayed when the actual partner that disables selection of this component
        /// is available etc.
        /// </summary>
        public virtual bool ShowCanSelect
        {
            get
            {
                return SetterCanSelect != null;
            }
        }

        /// <summary>
        /// Editable Property defines if the Element is selectable in a Map.
        /// </summary>
        [CategoryBezeichnungUndEditierbarkeit()]
        [LTPropertyRes("UnterelementeAuswaehlbar", Condition = "ShowCanSelectChilds", Order = 12)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public bool CanSelectChilds
        {
            get
            {
                // Non-container elements read as false and ignore writes.
                if (!(m_wc is WindowlessContainer wc))
                {
                    return false;
                }
                return wc.CanSelectChilds;
            }
            set
            {
                if (m_wc is WindowlessContainer wc)
                {
                    wc.CanSelectChilds = value;
                }
            }
        }

        /// <summary>
        /// surrogat verbirgt Property wenn es sich nicht um ein Containerelement
        /// handelt.
        /// </summary>
        public virtual bool ShowCanSelectChilds
        {
            get
            {
                return m_wc is WindowlessContainer container && container.SelectChildsSupported;
            }
        }

        /// <summary>
        /// Sub-Elements can not be moved after the "Lock" was set.
        /// </summary>
        public virtual bool ShowLockChilds
        {
            get
            {
                // The checks run in order: container, child selection supported, children not
                // hidden by HideChildNodes (inherit true), and child selection currently on.
                if (!(m_wc is WindowlessContainer wc))
                {
                    return false;
                }

                if (!wc.SelectChildsSupported)
                {
                    return false;
                }

                if (m_wc.GetType().IsDefined(typeof(HideChildNodes), true))
                {
                    return false;
                }

                // This depends on CanSelectChilds, which is marked RefreshProperties.All, so
                // toggling that row brings this one in or out of view.
                if (!CanSelectChilds)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Einheitlicher Zugriff auf das LockChilds Property, was bei JedemElement existiert.
        /// </summary>
        [CategoryBezeichnungUndEditierbarkeit]
        [LTPropertyRes("VerschiebenDerElemente", Order = 13, Condition = "ShowLockChilds")]
        [TypeConverter(typeof(BoolInvertingTypeConverter))]
        public bool LockChilds
        {
            get
            {
                // Non-containers read as unlocked, and writes to them are ignored.
                if (!(m_wc is WindowlessContainer container)) return false;
                return container.LockChilds;
            }
            set
            {
                if (!(m_wc is WindowlessContainer container)) return;
                container.LockChilds = value;
            }
        }

        /// <summary>
        /// Editable Text Property of the Group.
        /// </summary>
        [CategorySichtbarkeit()]
        [LTPropertyRes("GroupExclusive", Order = 30, Condition = "ShowGroupExclusive")]
        [TypeConverter(typeof(GroupExclusiveConverter))]
        public string GroupExclusive
        {
            get
            {
                return (m_wc as IVisibilityGroup)?.GroupExclusive;
            }
            set
            {
                if (m_wc is IVisibilityGroup vg)
                {
                    vg.GroupExclusive = value;
                }
            }
        }

        /// <summary>
        /// Editable Text Property of the Group.
        /// </summary>
        [CategorySichtbarkeit()]
        [LTPropertyRes("GroupUniform", Order = 31, Condition = "ShowGroupExclusive")]
        [TypeConverter(typeof(GroupUniformConverter))]
        public string GroupUniform
        {
            get
            {
                return (m_wc as IVisibilityGroup)?.GroupUniform;
            }
            set
            {
                if (m_wc is IVisibilityGroup vg)
                {
                    vg.GroupUniform = value;
                }
            }
        }

        /// <summary>
        /// Exklusive und querende Gruppen werden für Markierungselemente als Label angezeigt.
        /// </summary>
        bool ShowGroupExclusive
        {
            get
            {
                // Both group rows share this condition. They appear only for components that
                // implement IVisibilityGroup.
                return (m_wc as IVisibilityGroup) != null;
            }
        }

        /// <summary>
        /// Editable Text Property of the Comment.
        /// </summary>
        [CategoryBezeichnungUndEditierbarkeit()]
        [LTPropertyRes("Kommentar", Order = 24, Condition = "ShowComment")]
        [Editor(typeof(MultilineTextEditorWinforms), typeof(LTTypeEditor))]
        [TypeConverter(typeof(MultilineTextConverter))]
        public string Comment
        {
            get
            {
                return m_wc.Comment;
            }
            set
            {
                m_wc.Comment = value;
            }
        }

        protected virtual bool ShowComment
        {
            get
            {
                return ShowBezeichnung == 1;
            }
        }

        /// <summary>
        /// Wird nur angezeigt, wenn das Element nicht anywhere ist
        /// und einen gültigen Parent besitzt.
        /// </summary>
        protected virtual bool ShowPositionInfos
        {
            get
            {
                // Anywhere components and components without a parent never show position, size or
                // reference-system rows, because the cm conversions below need m_wc.Parent.
                if (AnywhereComponentAttribute.IsAnywhereComponent(m_wc)) return false;
                if (m_wc?.Parent == null) return false;
                return true;
            }
        }

        /// <summary>
        /// Flag, ob das Element überhaupt verschoben werden kann
        /// </summary>
        public int CanSetPosition
        {
            get
            {
                // ist durch Elternelement untersagt
                if (m_wc.Parent != null && m_wc.Parent.LockChilds) return 2;

                // kann prinzipiell nicht
                if (!WindowlessComponentExtensionMethods.IsMoveable(m_wc)) return 2;

                return 1;
            }
        }

        /// <summary>
        /// Sinnvolligkeit des Ankers testen
        /// </summary>
        private bool AnkerSinnvoll
        {
            get
            {
                // The result is computed once and kept for the lifetime of the surrogate. A later
                // change to the parent's lock or to movability does not reclassify the element.
                if (m_bAnkerSinnvoll.HasValue)
                {
                    return m_bAnkerSinnvoll.Value;
                }

                // Temp Elemente bekommen LA + Px Koordinaten erlaubt und für alle Die Menge LS
                if (m_wc is ITemporaryComponent)
                {
                    // Temporary components always use the reference point instead of the anchor.
                    m_bAnkerSinnvoll = false;
                    return false;
                }

                // verschieben nicht erlaubt
                // ein weiterer Fall von Nichtsinnvolligkeit
                if (CanSetPosition != 1)
                {
                    m_bAnkerSinnvoll = false;
                    return false;
                }

                // testen ob das speicherung funktioniert und nicht stimmt
                try
                {
                    // Probe: the location is stretched once vertically and once horizontally by a
                    // factor of 2. If the component corrects either stretched location, its shape
                    // is constrained and the real anchor is edited; otherwise only the reference
                    // point is.
                    ParallelogramF location1 = m_wc.Location.Scale(1, 2);
                    ParallelogramF location2 = m_wc.Location.Scale(2, 1);

                    ParallelogramF correctedLocation1 = m_wc.GetCorrectedLocation(location1);
                    ParallelogramF correctedLocation2 = m_wc.GetCorrectedLocation(location2);

                    bool res1 = !location1.Equals(correctedLocation1);
                    bool res2 = !location2.Equals(correctedLocation2);

                    m_bAnkerSinnvoll = res1 || res2;
                }
                catch
                {
                    m_bAnkerSinnvoll = false;
                }
                return m_bAnkerSinnvoll.Value;
            }
        }

        /// <summary>
        /// Bestimmung der Anzeigesichtbarkeit des Bezugspunktes
        /// </summary>
        bool ShowBezugspunkt
        {
            get
            {
                // ShowBezugspunkt and ShowAnkerpunkt are mutually exclusive, and both are false
                // when position infos are hidden.
                return this.ShowPositionInfos && !this.AnkerSinnvoll;
            }
        }

        /// <summary>
        /// Bestimmung der Anzeigesichtbarkeit des Ankerpunktes
        /// </summary>
        bool ShowAnkerpunkt
        {
            get
            {
                return this.ShowPositionInfos && AnkerSinnvoll;
            }
        }

        /// <summary>
        /// Property zur Steuerung und Anzeige des Bezugspunktes.
        /// </summary>
        [CategoryPosition()]
        [LTPropertyRes("Bezugspunkt", Order = 18, Condition = "ShowBezugspunkt")]
        [Editor(typeof(BezugspunktEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(BriveVik.WindowlessComponents.TypeConverter.BezugspunktConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public virtual BriveVik.WindowlessComponents.Anchor Bezugspunkt
        {
            get
            {
                // The reference point exists only in this surrogate. Setting it changes which
                // corner the coordinates below refer to, not the component itself.
                return m_bezugspunkt;
            }
            set
            {
                m_bezugspunkt = value;
            }
        }

        /// <summary>
        /// Property zur Steuerung und Anzeige des Ankerpunktes.
        /// </summary>
        [CategoryPosition()]
        [LTPropertyRes("Ankerpunkt", Order = 18, Condition = "ShowAnkerpunkt")]
        [Editor(typeof(AnchorEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(AnchorConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public virtual BriveVik.WindowlessComponents.Anchor Anker
        {
            get
            {
                return m_wc.Anchor;
            }
            set
            {
                // The anchor is written first, and the reference point is then derived from the
                // anchor the component actually holds.
                m_wc.Anchor = value;
                Bezugspunkt = BezugspunktCalcs.AnkerToBezugspunkt(m_wc.Anchor);
            }
        }

        /// <summary>
        /// liefert den für die Berechnungen in der Koordinatenergänzung verwendeten Anker
        /// </summary>
        /// <returns></returns>
        protected Anchor GetUsedAnker()
        {
            // All coordinate and size rows measure from the point returned here, so switching
            // between anchor and reference-point mode changes which corner they refer to.
            if (ShowAnkerpunkt)
            {
                return Anker;
            }
            else
            {
                return Bezugspunkt;
            }
        }

        /// <summary>Wird nur angezeigt, wenn die projektierte Karte angezeigt wird und es ein Element in einem Geographischer Bereich ist.</summary>
        protected int AllowChangeBezugssystem
        {
            get
            {
                // 0 hides the reference-system row and 1 shows it. Every check is a reason to hide
                // it.
                if (ProjectionObject == null) return 0;
                if (!ShowPositionInfos) return 0;
                if (GeographicAreaParent == null) return 0;
                if (m_wc == null) return 0;
                if (m_wc.Parent == null) return 0;

                // The row is offered only when the parent has no extra transform relative to the
                // geographic area. Otherwise map and geographic coordinates would not line up
                // directly.
                if (!m_wc.Parent.GetCompositeTransform(GeographicAreaParent).IsIdentity) return 0;

                return 1;
            }
        }

        //Normal existiert diese Variable nicht, da das static praktischer ist...
        private BezugssystemModes m_bezSys;

        /// <summary>
        /// Property zur Steuerung des Bezugssystems (Karte oder geografisch).
        /// </summary>
        [CategoryPosition()]
        [LTPropertyRes("Bezugssystem", Order = 19, Condition = "AllowChangeBezugssystem")]
        [TypeConverter(typeof(BezugssystemModesTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public virtual BezugssystemModes Bezugssystem
        {
            get
            {
                return m_bezSys;
            }
            set
            {
                // The value is also written to the shared setting, so surrogates created later
                // start with the same mode.
                m_bezSys = value;
                BezugssystemSettings.BezugssystemMode = value;
            }
        }
        #region Karteninterne Koordinaten

        /// <summary>erlaubt wird dieser Wert dann, wenn ShowPositionInfos erlaubt ist und BezugssystemSettings.BezugssystemMode karte ist</summary>
        protected int ShowLeftTopProps
        {
            get
            {
                // 0 hides the cm rows; otherwise CanSetPosition decides, where 2 marks a fixed
                // position. The rows are hidden when the mode is Karte.
                if (!ShowPositionInfos)
                {
                    return 0;
                }
                if (this.Bezugssystem == BezugssystemModes.Karte)
                {
                    return 0;
                }
                return CanSetPosition;
            }
        }

        /// <summary>erlaubt wird dieser Wert dann, wenn ShowPositionInfos erlaubt ist und BezugssystemSettings.BezugssystemMode karte ist</summary>
        protected int ShowLeftProp
        {
            get
            {
                // Left and right are alternatives: when the reference point lies on the right
                // edge, only the distance from the right is shown.
                if (ShowRightProp != 0)
                {
                    return 0;
                }
                return ShowLeftTopProps;
            }
        }

        float RoundCmValue(float f)
        {
            // Rounds to 5 decimals; for example 3.1234567 becomes 3.12346.
            return (float)(Math.Round(f, CmRoundDecimals));
        }

        bool EqualsRounded(float f1, float f2)
        {
            // Two values count as equal when they differ by less than 10^-4. For example, 2.00004
            // and 2.0 are equal, and 2.0002 and 2.0 are not.
            return Math.Abs(f1 - f2) < Math.Pow(10, -CmEqualsDecimals);
        }

        const int CmRoundDecimals = 5;

        const int CmEqualsDecimals = 4;

        /// <summary>Wird nur angezeigt, wenn ShowLeftRightProps angezeigt wird.</summary>
        [CategoryPosition()]
        [LTPropertyRes("AbstandVonLinks", Condition = "ShowLeftProp", Order = 20)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public virtual float _Left
        {
            get
            {
                float f = BezugspunktCalcs.GetXValue(m_wc, GetUsedAnker());
                // The raw value is in the parent's coordinates and is converted to centimetres in
                // the parent's layout before rounding.
                float f1 = LayoutMetricHelper.GetCoordsPointInCm(new PointF(f, 0), m_wc.Parent).X;
                f1 = RoundCmValue(f1);
                return f1;
            }
            set
            {
                // Writes that only repeat the rounded displayed value are skipped, so the
                // component is not moved by rounding noise.
                if (this.EqualsRounded((float)this._Left, value)) return;
                BezugspunktCalcs.SetXValue(m_wc, GetUsedAnker(), LayoutMetricHelper.GetCmPointInCoords(new PointF(value, 0), m_wc.Parent).X);
            }
        }

        /// <summary>erlaubt wird dieser Wert dann, wenn ShowPositionInfos erlaubt ist und BezugssystemSettings.BezugssystemMode karte ist</summary>
        protected int ShowTopProp
        {
            get
            {
                // Top and bottom are alternatives in the same way as left and right.
                if (ShowBottomProp != 0)
                {
                    return 0;
                }
                return ShowLeftTopProps;
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowTopPropOrBottomProp angezeigt wird.</summary>
        [CategoryPosition()]
        [LTPropertyRes("AbstandVonOben", Condition = "ShowTopProp", Order = 21)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public virtual float _Top
        {
            get
            {
                float f = BezugspunktCalcs.GetYValue(m_wc, GetUsedAnker());
                float f1 = LayoutMetricHelper.GetCoordsPointInCm(new PointF(0, f), m_wc.Parent).Y;
                f1 = RoundCmValue(f1);
                return f1;
            }
            set
            {
                if (this.EqualsRounded((float)this._Top, value)) return;
                BezugspunktCalcs.SetYValue(m_wc, GetUsedAnker(), LayoutMetricHelper.GetCmPointInCoords(new PointF(0, value), m_wc.Parent).Y);
            }
        }

        RectangleF MeasurementRect
        {
            get
            {
                // Without a measurement target component, the rectangle is empty, so _Right and
                // _Bottom fall back to the negated left and top values.
                if (!(m_wc?.Control?.MeasurementTarget is WindowlessComponent wc))
                {
                    return RectangleF.Empty;
                }
                return wc.Viewport.Bounds;
            }
        }

        /// <summary>erlaubt wird dieser Wert dann, wenn ShowPositionInfos erlaubt ist und BezugssystemSettings.BezugssystemMode karte ist</summary>
        protected int ShowRightProp
        {
            get
            {
                // Bit 8 of the reference point selects the right edge. Only then is the distance
                // from the right offered.
                if (((int)Bezugspunkt & 8) != 8)
                {
                    return 0;
                }
                return ShowLeftTopProps;
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowLeftRightProps angezeigt wird.</summary>
        [CategoryPosition()]
        [LTPropertyRes("AbstandVonRechts", Condition = "ShowRightProp", Order = 20)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public virtual float _Right
        {
            get
            {
                // Derived from the width of the measurement rectangle: with a width of 21 and a
                // left value of 5, the distance from the right is 16.
                return MeasurementRect.Width - _Left;
            }
            set
            {
                // Written through _Left, so the rounding check and unit conversion there also
                // apply to the right-hand distance.
                _Left = MeasurementRect.Width - value;
            }
        }

        /// <summary>erlaubt wird dieser Wert dann, wenn ShowPositionInfos erlaubt ist und BezugssystemSettings.BezugssystemMode karte ist</summary>
        protected int ShowBottomProp
        {
            get
            {
                // Bit 2 of the reference point selects the bottom edge.
                if (((int)Bezugspunkt & 2) != 2)
                {
                    return 0;
                }
                return ShowLeftTopProps;
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowTopPropOrBottomProp angezeigt wird.</summary>
        [CategoryPosition()]
        [LTPropertyRes("AbstandVonUnten", Condition = "ShowBottomProp", Order = 21)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        public virtual float _Bottom
        {
            get
            {
                // With a height of 29.7 and a top value of 10, the distance from the bottom is
                // 19.7.
                return MeasurementRect.Height - _Top;
            }
            set
            {
                _Top = MeasurementRect.Height - value;
            }
        }
        #endregion

        /// <summary>Das nächste parent vom typ geographicArea</summary>
        protected GeographicArea GeographicAreaParent
        {
            get
            {
                // A geographic area is never its own geographic parent; the search begins at its
                // parents.
                if (m_wc is GeographicArea)
                {
                    return null;
                }
                else
                {
                    return m_wc.FindTypedParent<GeographicArea>();
                }
            }
        }

        /// <summary>Die Projektion vom ::GeographicAreaParent (welches einen Schlüssel besitzen muss)</summary>
        protected virtual Projection.Projection ProjectionObject
        {
            get
            {
                GeographicArea ga = GeographicAreaParent;
                if (ga != null)
                {
                    return ga.ProjectionObject;
                }
                else
                {
                    return null;
                }
            }
        }

        #region geographische Länge und Breite

        /// <summary>erlaubt wird dieser Wert dann, wenn ShowPositionInfos erlaubt ist und BezugssystemSettings.BezugssystemMode karte ist</summary>
        protected int ShowLatLonProps
        {
            get
            {
                if (!ShowPositionInfos)
                {
                    return 0;
                }
                // Mode 0 hides longitude and latitude. They also need a projection from the
                // geographic parent.
                if ((int)Bezugssystem == 0)
                {
                    return 0;
                }
                if (ProjectionObject == null)
                {
                    return 0;
                }
                return CanSetPosition;
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowLatLonProps angezeigt wird.</summary>
        [CategoryPosition()]
        [LTPropertyRes("GeografischeLaenge", Condition = "ShowLatLonProps", Order = 27)]
        [TypeConverter(typeof(DegreeFloatConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public virtual float _LeftLatLon
        {
            get
            {
                // Both coordinates go through the projection together, because a projected point
                // can only be transformed as a pair.
                PointF f = new PointF(BezugspunktCalcs.GetXValue(m_wc, GetUsedAnker()), BezugspunktCalcs.GetYValue(m_wc, GetUsedAnker()));
                if (ProjectionObject != null)
                {
                    f = ProjectionObject.Transform(f);
                }
                return f.X;
            }
            set
            {
                // An unchanged value, or the lack of a projection, leaves the position as it is.
                if (this._LeftLatLon == value || ProjectionObject == null) return;
                // Longitude must lie in [-360, 360]. Values outside the range throw, so the grid
                // rejects the input.
                if (value < -360 || value > 360)
                {
                    throw new ArgumentException(PropertyPages_Resources.GeografischeLaenge,
                        PropertyPages_Resources.WertMussImIntervallMin360Plus360Liegen);
                }

                // The current latitude is read back before the point is retransformed, so changing
                // only the longitude keeps the latitude.
                PointF f = new PointF(value, this._TopLatLon);
                if (ProjectionObject != null)
                {
                    f = ProjectionObject.Retransform(f);
                }
                // X and Y are both written, because retransforming the pair can change the map X
                // and Y together.
                BezugspunktCalcs.SetXValue(m_wc, GetUsedAnker(), f.X);
                BezugspunktCalcs.SetYValue(m_wc, GetUsedAnker(), f.Y);
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowLatLonOrTopProps angezeigt wird.</summary>
        [CategoryPosition()]
        [LTPropertyRes("GeografischeBreite", Condition = "ShowLatLonProps", Order = 28)]
        [TypeConverter(typeof(DegreeFloatConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public virtual float _TopLatLon
        {
            get
            {
                PointF f = new PointF(BezugspunktCalcs.GetXValue(m_wc, GetUsedAnker()), BezugspunktCalcs.GetYValue(m_wc, GetUsedAnker()));
                if (ProjectionObject != null)
                {
                    f = ProjectionObject.Transform(f);
                }
                return f.Y;
            }
            set
            {
                if (this._TopLatLon == value || ProjectionObject == null) return;
                // Latitude must lie in [-90, 90].
                if (value < -90 || value > 90)
                {
                    throw new ArgumentException(PropertyPages_Resources.GeografischeBreite,
                        PropertyPages_Resources.WertMussImIntervallMin90Plus90Liegen);
                }
                // The current longitude is kept while the latitude changes.
                PointF f = new PointF(this._LeftLatLon, value);
                if (ProjectionObject != null)
                {
                    f = ProjectionObject.Retransform(f);
                }
                BezugspunktCalcs.SetXValue(m_wc, GetUsedAnker(), f.X);
                BezugspunktCalcs.SetYValue(m_wc, GetUsedAnker(), f.Y);
            }
        }
        #endregion

        /// <summary>
        /// Flag, ob die Größe überhaupt veändert werden kann.
        /// </summary>
        public int CanSetSize
        {
            get
            {
                // kann prinzipiell nicht
                if (!WindowlessComponentExtensionMethods.IsSizable(m_wc)) return 2;

                return 1;
            }
        }

        /// <summary>Zeigt ggf. das WithHeight-Property</summary>
        protected new int ShowWidthHeight
        {
            get
            {
                if (!ShowPositionInfos)
                {
                    return 0;
                }
                // The cm size rows follow the same mode rule as the cm position rows.
                if (Bezugssystem == BezugssystemModes.Karte)
                {
                    return 0;
                }
                return CanSetSize;
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowLeftRightProps angezeigt wird.</summary>
        [LTPropertyRes("Breite", Condition = "ShowWidthHeight", Order = 30)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        [CategoryGroesse]
        [RefreshProperties(RefreshProperties.All)]
        public virtual float _Width
        {
            get
            {
                float f = BezugspunktCalcs.GetWidthValue(m_wc, GetUsedAnker());
                float f1 = LayoutMetricHelper.GetCoordsDistanceInCm(f, m_wc.Parent);
                f1 = RoundCmValue(f1);
                return f1;
            }
            set
            {
                // As with position, writes equal to the displayed rounded value within 10^-4 are
                // ignored.
                if (this.EqualsRounded((float)this._Width, value)) return;
                float f = LayoutMetricHelper.GetCmDistanceInCoords(value, m_wc.Parent);
                BezugspunktCalcs.SetWidthValue(m_wc, GetUsedAnker(), f);
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowLeftRightProps angezeigt wird.</summary>
        [CategoryGroesse]
        [LTPropertyRes("Hoehe", Condition = "ShowWidthHeight", Order = 31)]
        [TypeConverter(typeof(SizeFloatConverterCm))]
        [RefreshProperties(RefreshProperties.All)]
        public virtual float _Height
        {
            get
            {
                float f = BezugspunktCalcs.GetHeightValue(m_wc, GetUsedAnker());
                float f1 = LayoutMetricHelper.GetCoordsDistanceInCm(f, m_wc.Parent);
                f1 = RoundCmValue(f1);
                return f1;
            }
            set
            {
                if (this.EqualsRounded((float)this._Height, value)) return;
                float f = LayoutMetricHelper.GetCmDistanceInCoords(value, m_wc.Parent);
                BezugspunktCalcs.SetHeightValue(m_wc, GetUsedAnker(), f);
            }
        }

        /// <summary>Zeigt ggf. das WithHeight-Property</summary>
        protected int ShowKmWidthheight
        {
            get
            {
                // Mode 0 hides the km size rows, and so does the absence of a projection.
                if ((int)Bezugssystem == 0)
                {
                    return 0;
                }
                if (ProjectionObject == null)
                {
                    return 0;
                }
                return CanSetSize;
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowLatLonOrTopProps angezeigt wird.</summary>
        [CategoryGroesse]
        [LTPropertyRes("Breite", Condition = "ShowKmWidthheight", Order = 30)]
        [TypeConverter(typeof(SizeFloatConverterKm))]
        [RefreshProperties(RefreshProperties.All)]
        public virtual float _WidthKm
        {
            get
            {
                // Without a geographic parent, the cm width is returned instead of kilometres.
                if (GeographicAreaParent == null)
                {
                    return _Width;
                }
                else
                {
                    float f = BezugspunktCalcs.GetWidthValue(m_wc, GetUsedAnker());
                    // The scale is taken at the component's pivot, so the same map width can give
                    // different kilometres at different positions.
                    double d = GeographicAreaParent.GetCoordinatesPerMeterXAt(m_wc.Location.Pivot);
                    // Map coordinates divided by coordinates per metre give metres, and dividing
                    // by 1000 gives km. For example, 5000 coordinates at 2 per metre are 2500 m,
                    // or 2.5 km.
                    return (float)(f / d / 1000);
                }
            }
            set
            {
                if (GeographicAreaParent == null)
                {
                    // Without a geographic parent the value is ignored, because there is no scale
                    // to convert kilometres.
                    return;
                }
                if (this._WidthKm == value)
                {
                    return;
                }
                double d = GeographicAreaParent.GetCoordinatesPerMeterXAt(m_wc.Location.Pivot);
                // Inverse of the getter: 2.5 km at 2 coordinates per metre gives 5000 coordinates.
                float f = (float)(value * 1000 * d);
                BezugspunktCalcs.SetWidthValue(m_wc, GetUsedAnker(), f);
            }
        }

        /// <summary>Wird nur angezeigt, wenn ShowLatLonOrTopProps angezeigt wird.</summary>
        [CategoryGroesse]
        [LTPropertyRes("Hoehe", Condition = "ShowKmWidthheight", Order = 31)]
        [TypeConverter(typeof(SizeFloatConverterKm))]
        [RefreshProperties(RefreshProperties.All)]
        public virtual float _HeightKm
        {
            get
            {
                if (GeographicAreaParent == null)
                {
                    return _Height;
                }
                else
                {
                    float f = BezugspunktCalcs.GetHeightValue(m_wc, GetUsedAnker());
                    // Height uses the Y scale at the pivot, which can differ from the X scale.
                    double d = GeographicAreaParent.GetCoordinatesPerMeterYAt(m_wc.Location.Pivot);
                    return (float)(f / d / 1000);
                }
            }
            set
            {
                if (GeographicAreaParent == null)
                {
                    return;
                }
                if (this._HeightKm == value)
                {
                    return;
                }
                double d = GeographicAreaParent.GetCoordinatesPerMeterYAt(m_wc.Location.Pivot);
                // 1.2 km at 3 coordinates per metre gives 3600 coordinates.
                float f = (float)(value * 1000 * d);
                BezugspunktCalcs.SetHeightValue(m_wc, GetUsedAnker(), f);
            }
        }

        /// <summary>
        /// Bestimmt, ob die SignatureScaling vom WC in das Property-Grid eingefügt wird.
        /// </summary>
        protected virtual bool ShowCustomSignatureScalingController
        {
            get
            {
                // The controller row is offered only inside a geographic area, and only when the
                // component has its own controller instead of an inherited one.
                return GeographicAreaParent != null && !m_wc.InheritCustomSignatureScalingController;
            }
        }

        /// <summary>Anzeige CustomSignatureScalingController im PG in der Map</summary>
        [CategorySichtbarkeit()]
        [LtNestedObject(Condition ="ShowCustomSignatureScalingController")]
        public ICustomSignatureScalingController CustomSignatureScalingController
        {
            get
            {
                return m_wc.CustomSignatureScalingController;
            }
        }

        /// <summary>
        /// Bestimmt, ob die VisibilityController vom WC in das Property-Grid eingefügt wird.
        /// </summary>
        protected virtual bool ShowCustomVisibilityController
        {
            get
            {
                return GeographicAreaParent != null && !m_wc.InheritCustomVisibilityController;
            }
        }

        /// <summary>Anzeige CustomVisibilityController im PG in der Map</summary>
        [CategorySichtbarkeit()]
        [LtNestedObject(Condition = "ShowCustomVisibilityController")]
        public object CustomVisibilityController
        {
            get
            {
                // The wrapper created in the constructor is returned instead of the raw
                // controller, so the grid always edits the same surrogate.
                return m_drs;
            }
        }

        #region ISupportInitialize Members
        /// <inheritdoc/>
        public void BeginInit()
        {
            // Initialisation is passed straight to the component, so BeginInit and EndInit must be
            // paired by the caller.
            m_wc.BeginInit();
        }

        /// <inheritdoc/>
        public void EndInit()
        {
            m_wc.EndInit();
        }
        #endregion

        /// <inheritdoc/>
        public WindowlessComponent GetWindowlessComponent()
        {
            return m_wc;
        }
    }
}
