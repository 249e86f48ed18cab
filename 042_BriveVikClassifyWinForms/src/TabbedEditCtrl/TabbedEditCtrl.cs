/*
 * Hosts editor pages for a Klassifizierung in a RadioTabContainer, one tab per mode, and keeps a
 * master classification in step with the selected page. The constructor adds only the tabs that
 * suit the edited feature and adds the other proxies to components. Each
 * KlassifizierungControlProxy gets its real control only when realized, after which
 * AfterRealizedNewPage pushes the stored settings, the classification, the data and any deferred
 * requests into it. Setters store their values and forward them to pages already realized. Tab
 * changes and Changed events copy the page's classification back into the master one, guarded by
 * two ignore counters.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Registry;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Graphics;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Theming.Winforms;
namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
	public partial class TabbedEditCtrl : AutoScaleUserControl, BriveVik.Classify.WinForms.UI.IKlassifizierungEditCtrl, ISupportsExternalCommands, IMinimumSizeEx
	{
        /// <summary>
        /// Read once, when the type is first used. A registry value above 0 under Settings does two
        /// things for EditedFeature.CustomControl: it adds the Direkt page behind a hidden
        /// placeholder at index 2, and it lets GetMoeglicheVerteilungen offer Direct for
        /// non-numeric data.
        /// </summary>
        private static bool AllowCustomVorgegeben = Registry.Default.ReadValue("Settings", "EnableAnalysisSymbolByFilename", 0) > 0;

        /// <summary>
        /// One proxy per mode, each holding no real editor until realized, when its
        /// RealizeRequested handler supplies the control. Proxies that get no tab for the current
        /// feature are added to components instead, so Dispose still releases them.
        /// </summary>
        private readonly KlassifizierungControlProxy m_pageKlassUniform = new KlassifizierungControlProxy();
        private readonly KlassifizierungControlProxy m_pageKlassDefault = new KlassifizierungControlProxy();
        private readonly KlassifizierungControlProxy m_pageKlassDirekt = new KlassifizierungControlProxy();
        private readonly KlassifizierungControlProxy m_pageKlassProportional = new KlassifizierungControlProxy();
        private readonly KlassifizierungControlProxy m_pageKlassKontinuierlich = new KlassifizierungControlProxy();

        /// <summary>
        /// These settings are pushed to realized pages by UpdateKlassifizierungControls and kept
        /// here so that a page realized later still receives them.
        /// </summary>
        private Type m_customTagType;
        private EditedFeature m_editedFeature = EditedFeature.Color;
        private BriveVik.Common.Graphics.BrushTypes m_allowedBrushTypes = BrushTypes.AnyValid;

        private string m_description;

        /// <summary>
        /// Used both as the field initializer below and in the DefaultValue attribute of
        /// ShowBelegung, so the two stay consistent only through this constant.
        /// </summary>
        public const ShowBelegungModes DefaultShowBelegung = ShowBelegungModes.BarAndValueCombined;
        private ShowBelegungModes _showBelegung = DefaultShowBelegung;
        private bool _showSum = true;

        /// <summary>
        /// Master classification set by the caller. Pages edit their own classification objects,
        /// and UpdateKlassifizierung copies the selected page's state back into this instance with
        /// Klassifizierung.CopyInto.
        /// </summary>
        private Klassifizierung m_klassifizierung;

        /// <summary>
        /// Filled by SetFeatureColumnHeader and replayed to the Default, Uniform and Proportional
        /// pages on every UpdateKlassifizierungControls run; null until the first header is set.
        /// </summary>
        private Dictionary<EditedFeature, string> _featureColumnHeaders;

        private IEnumerable m_daten;

        private string _aspectName;
        /// <summary>
        /// Null means every possible mode is allowed; see AllowedVerteilungen.
        /// </summary>
        private Predicate<GenModes> _filterVerteilungen;
        private TypeConverter _sizeTypeConverter;
        /// <summary>
        /// Decides which uniform editor type the realize handler creates and which type
        /// GetPageKlassUniform casts to, so it must be set before the Uniform page is realized.
        /// </summary>
        private bool _useNewStyleUniformCtrl = false;

        /// <summary>
        /// Builds the tab layout for ef, and later code relies on the resulting indices. Color
        /// gives 0 Uniform, 1 Default, 2 Kontinuierlich, 3 Direkt. Size gives 0, 1 and 2
        /// Proportional. CustomControl with the registry switch gives 0, 1, a hidden Proportional
        /// placeholder at 2 and Direkt at 3. Any other case gives only 0 and 1.
        /// </summary>
        public TabbedEditCtrl(EditedFeature ef)
        {
            var watch = DebugWatch.StartPerformanceWatch("TabbedEditCtrl ctor");
            InitializeComponent();

            // The proxies ask these handlers for the concrete editor the first time they are
            // realized.
            m_pageKlassUniform.RealizeRequested += PageKlassUniform_RealizeRequested;
            m_pageKlassDefault.RealizeRequested += PageKlassDefault_RealizeRequested;
            m_pageKlassDirekt.RealizeRequested += PageKlassDirekt_RealizeRequested;
            m_pageKlassProportional.RealizeRequested += PageKlassProportional_RealizeRequested;
            m_pageKlassKontinuierlich.RealizeRequested += PageKlassKontinuierlich_RealizeRequested;

            // Only the Default page converts the master classification when it is attached (see
            // ConvertToKlassKlassifizierung), and only the Kontinuierlich and Proportional pages
            // see int, long and short data as float.
            m_pageKlassDefault.KlassifizierungConverter = ConvertToKlassKlassifizierung;
            m_pageKlassKontinuierlich.DataTypeConverter = AlterIntegerTypes;
            m_pageKlassProportional.DataTypeConverter = AlterIntegerTypes;

            // Layout is suspended on this control, the container and every proxy while tabs are
            // added, and resumed in reverse order after EditedFeature has been applied.
            this.SuspendLayout();
            this.radioTabContainer1.SuspendLayout();
            foreach (var i in PageProxies)
            {
                i.SuspendLayout();
            }
            
            //Create
            radioTabContainer1.Pages.Add(m_pageKlassUniform, localizedTextEinheitlich);
            radioTabContainer1.Pages.Add(m_pageKlassDefault, localizedTextKlassifiziert);

            if (ef == EditedFeature.Color)
            {
                radioTabContainer1.Pages.Add(m_pageKlassKontinuierlich, localizedTextKontinuierlich);
            }
            else
            {
                // Gets no tab, but is owned by components so that Dispose releases it.
                this.components.Add(m_pageKlassKontinuierlich);
            }

            if (ef == EditedFeature.Size)
            {
                radioTabContainer1.Pages.Add(m_pageKlassProportional, localizedTextProportional);
            }
            else if (AllowCustomVorgegeben && ef == EditedFeature.CustomControl)
            {
                // The placeholder fills index 2 and is hidden at once, so the Direkt page added
                // below lands at index 3, the index that CurrentChoosenKlassifizierung and
                // SetModeByDetection use for it.
                radioTabContainer1.Pages.Add(m_pageKlassProportional, "DUMMY");
                radioTabContainer1.ShowPage(2, false);
            }
            else
            {
                this.components.Add(m_pageKlassProportional);
            }

            if (ef == EditedFeature.Color)
            {
                radioTabContainer1.Pages.Add(m_pageKlassDirekt, localizedTextVorgegeben);
            }
            else if (AllowCustomVorgegeben && ef == EditedFeature.CustomControl)
            {
                // Unlike the Color branch, this passes the current text of localizedTextVorgegeben
                // rather than the LocalizedText component itself.
                radioTabContainer1.Pages.Add(m_pageKlassDirekt, localizedTextVorgegeben.Value);
            }
            else
            {
                this.components.Add(m_pageKlassDirekt);
            }
            
            // The field starts as Color, so for ef == Color the setter returns early. For other
            // features it calls UpdateKlassifizierungControls, which finds no realized page yet.
            this.EditedFeature = ef;
            foreach (var i in PageProxies)
            {
                i.ResumeLayout();
            }
            this.radioTabContainer1.ResumeLayout();
            this.ResumeLayout(true);
            base.ApplyAutoScaleModeFont(typeof(TabbedEditCtrl));
            DebugWatch.EndPerformanceWatch(watch);
        }

        /// <summary>
        /// Inherit takes the scaling mode from the parent control.
        /// </summary>
        protected override AutoScaleMode DefaultAutoScaleMode => AutoScaleMode.Inherit;

        protected override void Dispose(bool disposing)
        {
            // The Changed subscription is removed even when disposing is false, so the subscribed
            // classification no longer references this control.
            DetachKlassifizierungChanged();

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Via GetScrollFreeMinimumSize()")]
        public override Size MinimumSize
        {
            // Derived from the child controls on every read; values assigned through the setter
            // are discarded.
            get => PreferredSizeCalculations.CalcMinimumSizeFromChilds(this);
            set
            {
            }
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            // The Kontinuierlich page reports its own MinimumSize directly. For any other page, or
            // when no page is selected (index below 0), the container's scroll-free minimum is
            // used.
            Control c = radioTabContainer1.CurrentPageIndex < 0 ? null : radioTabContainer1.Pages[radioTabContainer1.CurrentPageIndex];
            if (c == m_pageKlassKontinuierlich)
            {
                return m_pageKlassKontinuierlich.MinimumSize;
            }

            return ((IMinimumSizeEx)radioTabContainer1).GetScrollFreeMinimumSize();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // The preferred size comes entirely from the container; the assertion checks that its
            // height never falls below the scroll-free minimum height.
            Size s = radioTabContainer1.GetPreferredSize(proposedSize);
            TraceHelper.Assert(s.Height >= ((IMinimumSizeEx)this).GetScrollFreeMinimumSize().Height);
            return s;
        }

        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged(e);
            AutoSizeHelper.HandleAutoSizeChanged(this);
        }


        /// <summary>
        /// All five proxies in a fixed order, whether or not they have a tab or a realized control,
        /// so every loop over them must cope with a proxy whose control is null.
        /// </summary>
        IEnumerable<KlassifizierungControlProxy> PageProxies
        {
            get
            {
                yield return m_pageKlassUniform;
                yield return m_pageKlassDefault;
                yield return m_pageKlassKontinuierlich;
                yield return m_pageKlassProportional;
                yield return m_pageKlassDirekt;
            }
        }

        /// <summary>
        /// Färbung oder Größe
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EditedFeature EditedFeature
        {
            get => m_editedFeature;
            set
            {
                // An unchanged value returns early, so the page updates run only on a real change.
                if (m_editedFeature == value)
                {
                    return;
                }

                m_editedFeature = value;
                UpdateKlassifizierungControls();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string AspectName
        {
            get => _aspectName;
            set
            {
                if (_aspectName == value)
                {
                    return;
                }

                _aspectName = value;
                UpdateKlassifizierungControls();
            }
        }

        void EnablePage(Control page, bool bEnable)
        {
            // IndexOf gives -1 for a proxy that was added to components instead of the container,
            // so enabling or disabling such a page does nothing.
            int ix = radioTabContainer1.Pages.IndexOf(page);
            if (ix < 0)
            {
                return;
            }

            radioTabContainer1.EnablePage(ix, bEnable);
        }

        public Predicate<GenModes> FilterVerteilungen
        {
            get => _filterVerteilungen;
            set
            {
                if (_filterVerteilungen == value)
                {
                    return;
                }

                _filterVerteilungen = value;
                // Only an already realized Default page gets the new filter here; a page realized
                // later picks it up in PageKlassDefault_RealizeRequested.
                EditCtrl default2 = GetPageKlassDefault(forceCreate: false);
                if (default2 != null)
                {
                    default2.FilterVerteilungen = value;
                }

                AllowedVerteilungenChanged();
            }
        }

        private void AllowedVerteilungenChanged()
        {
            // Enables the Kontinuierlich, Proportional and Direkt tabs by allowed mode and leaves
            // tabs 0 and 1 alone. Example: bool data on a Color editor yields Direct but not
            // Color, so the Kontinuierlich tab is disabled and the Direkt tab enabled.
            var allowed = this.AllowedVerteilungen.ToArray();
            EnablePage(m_pageKlassKontinuierlich, allowed.Contains(GenModes.Color));
            EnablePage(m_pageKlassProportional, allowed.Contains(GenModes.Size));
            EnablePage(m_pageKlassDirekt, allowed.Contains(GenModes.Direct));
        }

        IEnumerable<GenModes> GetMoeglicheVerteilungen()
        {
            // bool counts as non-numeric whatever IsNumericType reports, and a null data type,
            // meaning nothing has been detected yet, is non-numeric too.
            bool isDaten_bool = _tDaten == typeof(bool);
            bool isNumeric = _tDaten == null ? false : LTComponentHelper.IsNumericType(_tDaten);
            isNumeric &= !isDaten_bool;
            // Every public mode accepted by IsAllowedFor for the data type is offered; when no
            // data type is known, all public modes pass.
            foreach (GenModes item in GenModesExtensions.PublicGenModes)
            {
                if (_tDaten == null || GenModesExtensions.IsAllowedFor(item, _tDaten))
                {
                    yield return item;
                }
            }

            // Feature-specific modes follow. For Color, DateTime data adds Color but not Direct,
            // while null or bool adds Direct only. Size adds Size and Chart only for numeric data.
            // CustomControl adds Direct only when the registry switch is on and the data are
            // non-numeric.
            switch (EditedFeature)
            {
                case EditedFeature.Color:
                    if (isNumeric || _tDaten == typeof(DateTime))
                    {
                        yield return GenModes.Color;
                    }

                    if (_tDaten != typeof(DateTime))
                    {
                        yield return GenModes.Direct;
                    }
                    break;
                case EditedFeature.Size:
                    if (isNumeric)
                    {
                        yield return GenModes.Size;
                        yield return GenModes.Chart;
                    }
                    break;
                case EditedFeature.CustomControl:
                    if (AllowCustomVorgegeben && !isNumeric)
                    {
                        yield return GenModes.Direct;
                    }
                    break;
            }
        }

        /// <summary>
        /// Die tatsächlich verfügbaren <see cref="GenModes"/>.
        /// </summary>
        public IEnumerable<GenModes> AllowedVerteilungen
        {
            get
            {
                foreach (var item in GetMoeglicheVerteilungen())
                {
                    // Evaluated lazily, so the filter runs for every candidate on each
                    // enumeration; callers that read it more than once materialize it first, as
                    // AllowedVerteilungenChanged does with ToArray.
                    if (FilterVerteilungen == null || FilterVerteilungen(item))
                    {
                        yield return item;
                    }
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowUniform
        {
            // Tab 0 is the Uniform page in every layout the constructor builds.
            get => radioTabContainer1.IsPageEnabled(0);
            set
            {
                EnablePage(m_pageKlassUniform, value);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseNewStyleUniformKlassifizierungCtrl { get => _useNewStyleUniformCtrl; set => _useNewStyleUniformCtrl = value; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BrushTypes AllowedBrushTypes
        {
            get => m_allowedBrushTypes;
            set
            {
                if (m_allowedBrushTypes == value)
                {
                    return;
                }

                m_allowedBrushTypes = value;
                UpdateKlassifizierungControls();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type CustomTagType
        {
            get => m_customTagType;
            set
            {
                if (m_customTagType == value)
                {
                    return;
                }

                m_customTagType = value;
                UpdateKlassifizierungControls();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Description
        {
            get => m_description;
            set
            {
                if (m_description == value)
                {
                    return;
                }

                m_description = value;
                UpdateKlassifizierungControls();
            }
        }

        /// <summary>
        /// Pushes the stored settings into each page that is already realized. Unrealized pages are
        /// not created here (forceCreate false) and receive the settings from AfterRealizedNewPage
        /// instead. The Default page gets all settings, the Kontinuierlich page only Description,
        /// and the Direkt page only EditedFeature.
        /// </summary>
        private void UpdateKlassifizierungControls()
        {
            EditCtrl p1 = GetPageKlassDefault(false);
            if (p1 != null)
            {
                p1.EditedFeature = EditedFeature;
                p1.AllowedBrushTypes = AllowedBrushTypes;
                p1.CustomTagType = CustomTagType;
                p1.Description = Description;
                p1.ShowBelegung = ShowBelegung;
                p1.ShowSum = ShowSum;
                if (_featureColumnHeaders != null)
                {
                    foreach (KeyValuePair<EditedFeature, string> i in _featureColumnHeaders)
                    {
                        p1.SetFeatureColumnHeader(i.Key, i.Value);
                    }
                }

                if (_sizeTypeConverter != null)
                {
                    p1.SetSizeTypeConverter(_sizeTypeConverter);
                }

                if (_externalCommands != null)
                {
                    foreach (ExternalCommandsInsertArgs a in _externalCommands)
                    {
                        p1.AddCommandExternal(a);
                    }
                }
            }

            IUniformKlassifizierungCtrl p4 = GetPageKlassUniform(false);
            if (p4 != null)
            {
                p4.EditedFeature = EditedFeature;
                if (_featureColumnHeaders != null)
                {
                    foreach (KeyValuePair<EditedFeature, string> i in _featureColumnHeaders)
                    {
                        p4.SetFeatureColumnHeader(i.Key, i.Value);
                    }
                }

                p4.AllowedBrushTypes = AllowedBrushTypes;
                p4.CustomTagType = CustomTagType;
                p4.ShowBelegung = ShowBelegung;

                if (_sizeTypeConverter != null)
                {
                    p4.SetSizeTypeConverter(_sizeTypeConverter);
                }
            }

            StetigeFarbKlassifizierung p2 = GetPageKlassKontinuierlich(false);
            if (p2 != null)
            {
                p2.Description = Description;
            }

            var p3 = GetPageKlassProportional(false);
            if (p3 != null)
            {
                if (_sizeTypeConverter != null)
                {
                    p3.SetSizeTypeConverter(_sizeTypeConverter);
                }

                if (_featureColumnHeaders != null)
                {
                    foreach (KeyValuePair<EditedFeature, string> i in _featureColumnHeaders)
                    {
                        p3.SetFeatureColumnHeader(i.Key, i.Value);
                    }
                }
            }

            var p5 = GetPageKlassDirect(false);
            if (p5 != null)
            {
                p5.EditedFeature = EditedFeature;
            }
        }

        /// <summary>
        /// Runs deferred SetVerteilungByDetection and SetVerteilungByLastGenMode requests once the
        /// Default page exists and holds a classification; until then both flags stay set.
        /// Detection runs before the last-gen-mode request.
        /// </summary>
        private void UpdateKlassifizierungControlsLate()
        {
            EditCtrl p1 = GetPageKlassDefault(false);
            if (p1?.Klassifizierung != null)
            {
                if (_pendingSetVerteilungByDetection && _pendingSetVerteilungByDetectionOptions != null)
                {
                    p1.SetVerteilungByDetection(_pendingSetVerteilungByDetectionOptions);
                }

                _pendingSetVerteilungByDetection = false;
                _pendingSetVerteilungByDetectionOptions = null;
                if (_pendingSetVerteilungByLastGenMode)
                {
                    p1.SetVerteilungByLastGenMode();
                }

                _pendingSetVerteilungByLastGenMode = false;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(DefaultShowBelegung)]
        public ShowBelegungModes ShowBelegung
        {
            get => _showBelegung;
            set
            {
                // There is no equality check, so every assignment pushes all settings to the
                // realized pages again; ShowSum behaves the same way.
                _showBelegung = value;
                UpdateKlassifizierungControls();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        public bool ShowSum
        {
            get => _showSum;
            set
            {
                _showSum = value;
                UpdateKlassifizierungControls();
            }
        }

        public void SetFeatureColumnHeader(EditedFeature ef, string text)
        {
            if (_featureColumnHeaders == null)
            {
                _featureColumnHeaders = new Dictionary<EditedFeature, string>();
            }

            // Setting a header again for the same feature replaces the earlier text.
            _featureColumnHeaders[ef] = text;
            UpdateKlassifizierungControls();
        }

        public void SetSizeTypeConverter(TypeConverter tc)
        {
            // A null converter is stored but never forwarded, because
            // UpdateKlassifizierungControls passes only a non-null one, so pages keep the
            // converter they already had.
            _sizeTypeConverter = tc;
            UpdateKlassifizierungControls();
        }

        public TypeConverter GetSizeTypeConverter() => _sizeTypeConverter;

        /// <summary>
        /// The one classification whose Changed event is currently subscribed, kept so that it can
        /// be unsubscribed again.
        /// </summary>
        Klassifizierung _listeningToKlassifizierungChanged;

        /// <summary>
        /// Nesting counter. While it is above zero, Changed events are ignored, which stops
        /// UpdateKlassifizierung and the Klassifizierung setter from reacting to their own writes.
        /// </summary>
        private int m_nIgnoreKlassifizierungChanged;

        void DetachKlassifizierungChanged()
        {
            if (_listeningToKlassifizierungChanged == null)
            {
                return;
            }

            _listeningToKlassifizierungChanged.Changed -= Klassifizierung_Changed;
            _listeningToKlassifizierungChanged = null;
        }

        void AttachKlassifizierungChanged()
        {
            // CurrentChoosenKlassifizierung throws when the selected page has no classification,
            // so this must run only after that page is realized and attached. With index -1, any
            // old subscription is dropped and nothing new is subscribed.
            Klassifizierung k = null;
            if (radioTabContainer1.CurrentPageIndex >= 0)
            {
                k = CurrentChoosenKlassifizierung;
            }

            if (k == _listeningToKlassifizierungChanged)
            {
                //no attribute changes needed
                return;
            }

            if (_listeningToKlassifizierungChanged != null)
            {
                DetachKlassifizierungChanged();
            }

            if (k == null)
            {
                return;
            }

            k.Changed += Klassifizierung_Changed;
            _listeningToKlassifizierungChanged = k;
        }

        void AttachKlassifizierung(KlassifizierungControlProxy kcp)
        {
            // Hands the master classification to a realized page. Unrealized proxies are skipped,
            // and a control lacking IEditKlassifizierungPage only raises an assertion.
            if (kcp?.KlassifizierungControl == null)
            {
                return;
            }
            if (kcp?.KlassifizierungControl is IEditKlassifizierungPage == false)
            {
                TraceHelper.Assert(string.Format("{0} implementiert IEditKlassifizierungPage nicht.",
                kcp?.KlassifizierungControl.GetType()), false);
                return;
            }

            IEditKlassifizierungPage p = kcp?.KlassifizierungControl as IEditKlassifizierungPage;
            var kt = m_klassifizierung;
            // Only the Default proxy has a converter, so it gets the converted copy, while every
            // other page is given m_klassifizierung itself.
            if (kcp.KlassifizierungConverter != null)
            {
                kt = kcp.KlassifizierungConverter(kt);
            }
            p.Klassifizierung = kt;
        }

        
        private void UpdateUserMode()
        {
        }

        private Klassifizierung CurrentChoosenKlassifizierung
        {
            get
            {
                // Maps the selected tab index to its page using the constructor's layout. Every
                // branch throws with the localizedTextErrUngueltigeAuswahl text if the page is
                // unrealized or holds no classification.
                switch (radioTabContainer1.CurrentPageIndex)
                {
                    case 0:
                        {
                            var p = GetPageKlassUniform(false);
                            if (p?.Klassifizierung == null)
                            {
                                throw new Exception(localizedTextErrUngueltigeAuswahl);
                            }

                            return p.Klassifizierung;
                        }
                    case 1:
                        {
                            var p = GetPageKlassDefault(false);
                            if (p?.Klassifizierung == null)
                            {
                                throw new Exception(localizedTextErrUngueltigeAuswahl);
                            }

                            return p.Klassifizierung;
                        }
                    case 2:
                        {
                            StetigeFarbKlassifizierung p = null;
                            // Index 2 holds the Kontinuierlich page for Color and otherwise the
                            // Proportional page (real or hidden placeholder), so the page object
                            // itself decides which branch applies.
                            if (radioTabContainer1 != null && radioTabContainer1.Pages.Count > 2
                                && radioTabContainer1.Pages[2] == m_pageKlassKontinuierlich)
                            {
                                p = GetPageKlassKontinuierlich(false);
                                if (p?.Klassifizierung == null)
                                {
                                    throw new Exception(localizedTextErrUngueltigeAuswahl);
                                }

                                return p.Klassifizierung;
                            }

                            {
                                ProportionalKlassifizierung pp = GetPageKlassProportional(false);
                                if (pp?.Klassifizierung == null)
                                {
                                    throw new Exception(localizedTextErrUngueltigeAuswahl);
                                }

                                return pp.Klassifizierung;
                            }
                        }
                    case 3:
                        {
                            var p = GetPageKlassDirect(false);
                            if (p?.Klassifizierung == null)
                            {
                                throw new Exception(localizedTextErrUngueltigeAuswahl);
                            }

                            return p.Klassifizierung;
                        }
                    default:
                        throw new Exception(localizedTextErrUngueltigeAuswahl);
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Klassifizierung Klassifizierung
        {
            get => m_klassifizierung;
            set
            {
                DebugWatch watch = DebugWatch.StartPerformanceWatch("TabbedEditCtrl.Klassifizierung.set()");

                // Stored first, because the attach, detection and listener steps below all read
                // m_klassifizierung.
                m_klassifizierung = value;

                // Both counters are raised so that page switches made by SetModeByDetection only
                // realize and attach, without ApplyKlassifizierungAfterModeChange or
                // UpdateKlassifizierung writing back. The finally block lowers them even if a page
                // throws.
                m_nIgnoreKlassifizierungChanged++;
                m_nIgnoreCurrentPageChanging++;
                try
                {
                    foreach (var i in PageProxies)
                    {
                        AttachKlassifizierung(i);
                    }
                    SetModeByDetection();

                    AttachKlassifizierungChanged();

                }
                finally
                {
                    m_nIgnoreCurrentPageChanging--;
                    m_nIgnoreKlassifizierungChanged--;
                    DebugWatch.EndPerformanceWatch(watch);
                }
            }
        }

        /// <summary>
        /// Returns the CloneTyped copy unchanged when it is not Klassenlos. A Klassenlos copy gets
        /// 20 equidistant classes over KlassenlosMin..KlassenlosMax, or over 0..1 in Shifting mode,
        /// with its colors saved before and restored after generation. For example, KlassenlosMin
        /// 10 and KlassenlosMax 50 give GenAequidistant(20, 10, 50).
        /// </summary>
        private static Klassifizierung ConvertToKlassKlassifizierung(Klassifizierung value)
        {
            if (value == null)
            {
                return null;
            }

            var k = value.CloneTyped();
            if (k.Klassenlos == false)
            {
                return k;
            }

            k.SaveColors();
            if (k.KlassenlosMode != KlassenlosModes.Shifting)
            {
                k.GenAequidistant(20, value.KlassenlosMin, value.KlassenlosMax);
            }
            else
            {
                k.GenAequidistant(20, 0, 1);
            }
            k.RestoreColors();
            return k;
        }

        void Klassifizierung_Changed(Klassifizierung sender)
        {
            // Drops changes caused by this control's own writes.
            if (m_nIgnoreKlassifizierungChanged > 0)
            {
                return;
            }

            UpdateKlassifizierung();
        }

        private void UpdateKlassifizierung()
        {
            // A page classification with no classes trips an assertion and nothing is copied.
            if (CurrentChoosenKlassifizierung.Klassen.Count == 0)
            {
                TraceHelper.Assert(false);
                return;
            }

            // Raised around the copy so that writing into the master classification does not
            // re-enter through Changed.
            m_nIgnoreKlassifizierungChanged++;
            try
            {
                TraceHelper.Assert(CurrentChoosenKlassifizierung == null || Validator.IsValid(CurrentChoosenKlassifizierung));
                Klassifizierung.CopyInto(CurrentChoosenKlassifizierung, m_klassifizierung);
                Internal.EditHelper.SyncKlassenbezeichnungen(m_klassifizierung, CurrentChoosenKlassifizierung);
                UpdateUserMode();
            }
            finally
            {
                m_nIgnoreKlassifizierungChanged--;
            }
        }

        /// <summary>
        /// Returns the runtime type of the first element that is neither null nor DBNull, and null
        /// for null, empty or all-null data. Example: {null, DBNull.Value, 3.5} gives double; later
        /// elements are never inspected.
        /// </summary>
        public static Type GetTypeFromEnumData(IEnumerable daten)
        {
            if (daten == null)
            {
                return null;
            }

            foreach (object i in daten)
            {
                if (i != null && !(i is DBNull))
                {
                    return i.GetType();
                }
            }

            return null;
        }

        /// <summary>
        /// Turns long, int and short into float; anything else, null included, is returned
        /// unchanged, so byte stays byte.
        /// </summary>
        public static Type AlterIntegerTypes(Type t)
        {
            if (t == typeof(long) || t == typeof(int) || t == typeof(short))
            {
                return typeof(float);
            }

            return t;
        }

        void EnableTypeDependent(Type tDaten)
        {
            // Re-enables tabs by allowed mode. If that disables the selected tab, selection falls
            // back to the Default page at index 1, which raises the page-changing events.
            AllowedVerteilungenChanged();
            radioTabContainer1.EnablePage(0, ShowUniform);

            if (!radioTabContainer1.IsPageEnabled(radioTabContainer1.CurrentPageIndex))
            {
                radioTabContainer1.CurrentPageIndex = 1;
            }
        }

        /// <summary>
        /// Gives one page its data. The type is converted first where the proxy has a converter
        /// (int becomes float on the Kontinuierlich and Proportional pages), and it goes onto the
        /// page's classification before the data are set. Exceptions are traced and swallowed, so
        /// one failing page does not stop the others.
        /// </summary>
        private void SetDaten(KlassifizierungControlProxy kcp, IEnumerable daten, Type tDaten)
        {
            if (kcp?.KlassifizierungControl == null)
            {
                return;
            }
            if (kcp?.KlassifizierungControl is IEditKlassifizierungPage == false)
            {
                TraceHelper.Assert(string.Format("{0} implementiert IEditKlassifizierungPage nicht.",
                kcp?.KlassifizierungControl.GetType()), false);
                return;
            }

            IEditKlassifizierungPage p = kcp?.KlassifizierungControl as IEditKlassifizierungPage;
            try
            {
                if (kcp.DataTypeConverter != null)
                {
                    tDaten = kcp.DataTypeConverter(tDaten);
                }

                if (tDaten != null && p.Klassifizierung != null)
                {
                    ((Klassifizierung)p.Klassifizierung).DataType = tDaten;
                }

                p.Daten = daten;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex);
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable Daten
        {
            get => m_daten;
            set
            {
                DebugWatch watch = DebugWatch.StartPerformanceWatch("TabbedEditCtrl.Daten.set()");

                // If the Proportional page already holds data, its average is saved here and
                // restored after the new data are set.
                ProportionalKlassifizierung kcp = GetPageKlassProportional(forceCreate: false);
                bool avg = kcp?.Daten != null;
                if (avg)
                {
                    kcp.SaveAverage();
                }

                //Welcher Datentyp?
                foreach (var i in PageProxies)
                {
                    // Every page is first cleared with null data and a null type, so that no page
                    // holds old data while the new type is worked out.
                    SetDaten(i, null, null);
                }

                // When the data hold no usable element, the type falls back to the
                // classification's DataType, and to string with an assertion when there is no
                // classification either.
                _tDaten = GetTypeFromEnumData(value);
                if (_tDaten == null)
                {
                    if (Klassifizierung != null)
                    {
                        _tDaten = Klassifizierung.DataType;
                    }
                    else
                    {
                        TraceHelper.Assert("EditControl: Leere Daten gesetzt, aber noch keine Klassifizierung gesetzt: Datentyp muss geraten werden!!");
                        _tDaten = typeof(string);
                    }
                }

                // _tDaten can still be null when the classification's DataType is null; in that
                // case the tabs keep their current state.
                if (_tDaten != null)
                {
                    EnableTypeDependent(_tDaten);
                }

                foreach (var i in PageProxies)
                {
                    SetDaten(i, value, _tDaten);
                }

                if (avg)
                {
                    kcp.RestoreAverage();
                }

                // Assigned last, so a page realized during this setter (for example by the
                // fallback to index 1) first receives the previous data through
                // AfterRealizedNewPage and is then given the new data by the loop above.
                m_daten = value;

                DebugWatch.EndPerformanceWatch(watch);
            }
        }

        void SetDatenConverter(KlassifizierungControlProxy kcp, TypeConverter converter)
        {
            if (kcp?.KlassifizierungControl == null)
            {
                return;
            }
            if (kcp?.KlassifizierungControl is IEditKlassifizierungPage == false)
            {
                TraceHelper.Assert(string.Format("{0} implementiert IEditKlassifizierungPage nicht.",
                kcp?.KlassifizierungControl.GetType()), false);
                return;
            }

            IEditKlassifizierungPage p = kcp?.KlassifizierungControl as IEditKlassifizierungPage;
            p.DatenConverter = converter;
        }

        private TypeConverter _DatenConverter;
        /// <summary>
        /// Data element type found by the Daten setter; read by GetMoeglicheVerteilungen and handed
        /// to pages realized later.
        /// </summary>
        Type _tDaten;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TypeConverter DatenConverter
        {
            get => _DatenConverter;
            set
            {
                // Forwarded only to realized pages; pages realized later receive it in
                // AfterRealizedNewPage, and EditFormattedValues works the same way.
                if (value == DatenConverter)
                {
                    return;
                }
                _DatenConverter = value;
                foreach (var i in PageProxies)
                {
                    SetDatenConverter(i, _DatenConverter);
                }
            }
        }

        void SetEditFormattedValues(KlassifizierungControlProxy kcp, bool editFormattedValues)
        {
            if (kcp?.KlassifizierungControl == null)
            {
                return;
            }
            if (kcp?.KlassifizierungControl is IEditKlassifizierungPage == false)
            {
                TraceHelper.Assert(string.Format("{0} implementiert IEditKlassifizierungPage nicht.",
                kcp?.KlassifizierungControl.GetType()), false);
                return;
            }

            IEditKlassifizierungPage p = kcp?.KlassifizierungControl as IEditKlassifizierungPage;
            p.EditFormattedValues = editFormattedValues;
        }

        bool _editFormattedValues = false;

        public bool EditFormattedValues
        {
            get => _editFormattedValues;
            set
            {
                if (value == this.EditFormattedValues)
                {
                    return;
                }
                _editFormattedValues = value;
                foreach (var i in PageProxies)
                {
                    SetEditFormattedValues(i, _editFormattedValues);
                }
            }
        }

        /// <summary>
        /// Not data bound gives 0 (Uniform). Data bound with classes gives 1 (Default). Klassenlos
        /// without Shifting gives 2, and Klassenlos with Shifting gives 3.
        /// </summary>
        protected void SetModeByDetection()
        {
            int verteilung = 1;
            if (KlassifizierungHelper.IsDataBound(m_klassifizierung) == false)
            {
                verteilung = 0;
            }
            else
            {
                if (m_klassifizierung.Klassenlos)
                {
                    if (m_klassifizierung.KlassenlosMode == KlassenlosModes.Shifting)
                    {
                        verteilung = 3;
                    }
                    else
                    {
                        verteilung = 2;
                    }
                }
            }

            // The page is selected before it is created, so the current page index names it when the new page
            // asks for its classification (AttachKlassifizierungChanged); the index chosen above follows the tab
            // order built in the constructor: 0 uniform, 1 classified, 2 continuous or proportional, 3 predefined.
            radioTabContainer1.CurrentPageIndex = verteilung;
            // Realized explicitly as well, because the page-changing handler returns early when
            // the index does not change, for example when that page is already selected.
            RealizePage(verteilung);
        }

        /// <summary>
        /// Only a newly created control triggers AfterRealizedNewPage, so calling this again for a
        /// realized page only repeats Realize. A tab that is not a proxy throws.
        /// </summary>
        private void RealizePage(int index)
        {
            var watch = DebugWatch.StartPerformanceWatch(string.Format("TabbedEditCtrl.RealizePage({0})", index));
            Control page = radioTabContainer1.Pages[index];
            if (!(page is KlassifizierungControlProxy kcp) || page == null)
            {
                throw new InvalidOperationException("7108402805: Die eingefügte Seite ist kein KlassifizierungControlProxy.");
            }

            RealizeResults ret = kcp.Realize();
            if (ret == RealizeResults.CreatedNew)
            {
                AfterRealizedNewPage(kcp);
            }

            DebugWatch.EndPerformanceWatch(watch);
        }

        public void SetVerteilungByDetection(SetVerteilungByDetectionOptions options)
        {
            DebugWatch watch = DebugWatch.StartPerformanceWatch("TabbedEditCtrl.SetVerteilungByDetection()");
            // If the Default page is not ready, the options are stored for
            // UpdateKlassifizierungControlsLate, replacing any earlier pending options.
            // SetModeByDetection then selects and realizes a page, and if that page is the Default
            // one, its realization runs the stored request.
            EditCtrl p = GetPageKlassDefault(forceCreate: false);
            if (p?.Klassifizierung != null)
            {
                p.SetVerteilungByDetection(options);
            }
            else
            {
                //Nachtragen nach realisierung
                _pendingSetVerteilungByDetection = true;
                _pendingSetVerteilungByDetectionOptions = options;
            }

            SetModeByDetection();
            DebugWatch.EndPerformanceWatch(watch);
        }

        bool _pendingSetVerteilungByDetection;
        SetVerteilungByDetectionOptions _pendingSetVerteilungByDetectionOptions;

        public void SetVerteilungByLastGenMode()
        {
            var watch = DebugWatch.StartPerformanceWatch("TabbedEditCtrl.SetVerteilungByLastGenMode()");
            // Deferred in the same way as SetVerteilungByDetection and run by
            // UpdateKlassifizierungControlsLate.
            EditCtrl p = GetPageKlassDefault(forceCreate: false);
            if (p?.Klassifizierung != null)
            {
                p.SetVerteilungByLastGenMode();
            }
            else
            {
                //Nachtragen nach realisierung
                _pendingSetVerteilungByLastGenMode = true;
            }

            SetModeByDetection();
            DebugWatch.EndPerformanceWatch(watch);
        }

        bool _pendingSetVerteilungByLastGenMode;

        /// <summary>
        /// Raised by the Klassifizierung setter. While it is above zero, page switches realize and
        /// attach only, without carrying the classification across.
        /// </summary>
        private int m_nIgnoreCurrentPageChanging;

        private void radioTabContainer1_CurrentPageChanging(object sender, RadioTabContainer.CurrentPageChangedArgs e)
        {
            if (e.OldPageIndex == e.NewPageIndex)
            {
                return;
            }

            // Runs before the switch completes. The target page is realized and listened to even
            // during suppressed switches; only unsuppressed switches carry the classification from
            // the old page to the new one.
            RealizePage(e.NewPageIndex);
            AttachKlassifizierungChanged();
            if (m_nIgnoreCurrentPageChanging > 0)
            { return; }
            ApplyKlassifizierungAfterModeChange(e.OldPageIndex, e.NewPageIndex);
        }

        IEditKlassifizierungPage GetEditKlassifizierungPage(int pageIndex)
        {
            // Null for a negative index, a tab that is not a proxy, or a page not yet realized.
            KlassifizierungControlProxy pageOld = pageIndex < 0 ? null : radioTabContainer1.Pages[pageIndex] as KlassifizierungControlProxy;
            IEditKlassifizierungPage oldEditPage = pageOld?.KlassifizierungControl as IEditKlassifizierungPage;
            return oldEditPage;
        }

        /// <summary>
        /// Carries the classification into the new page on three transitions: from 2 to 1 it gets
        /// the converted copy, from 1 to 2 a copy built from the old page, and from any page to 0
        /// the master itself. Other transitions, such as to 3, leave the new page's classification
        /// as it is. Nothing happens when the old page is absent or unrealized.
        /// </summary>
        private void ApplyKlassifizierungAfterModeChange(int oldPageIndex, int newPageIndex)
        {
            IEditKlassifizierungPage editOldPage = GetEditKlassifizierungPage(oldPageIndex);
            IEditKlassifizierungPage editNewPage = GetEditKlassifizierungPage(newPageIndex);

            UpdateUserMode();

            if (editOldPage == null)
            {
                return;
            }

            Klassifizierung klassToApply = this.Klassifizierung;
            if (newPageIndex == 1 && oldPageIndex == 2)
            {
                //Nach "klassifiziert"
                if (editNewPage == null)
                {
                    throw new InvalidOperationException("7134045000: Seite nicht erzeugt.");
                }

                editNewPage.Klassifizierung = ConvertToKlassKlassifizierung(klassToApply);
            }

            if (newPageIndex == 2 && oldPageIndex == 1)
            {
                if (editOldPage?.Klassifizierung == null)
                {
                    throw new InvalidOperationException("7134045001: Seite nicht erzeugt.");
                }

                if (editNewPage == null)
                {
                    throw new InvalidOperationException("7134045002: Seite nicht erzeugt.");
                }

                //Nach "kontinuierlich"
                Klassifizierung temp = editOldPage.Klassifizierung.CloneTyped();
                // The old page supplies the classes; the master supplies Farbverlauf,
                // Groessenverlauf, ForceMin and ForcedMax.
                temp.ApplyColors(klassToApply.Farbverlauf);
                temp.ApplySizes(klassToApply.Groessenverlauf);

                temp.ForceMin = klassToApply.ForceMin;
                temp.ForcedMax = klassToApply.ForcedMax;
                editNewPage.Klassifizierung = temp;
            }

            if (newPageIndex == 0 && oldPageIndex != 0)
            {
                //Nach "einheitlich"
                if (editNewPage == null)
                {
                    throw new InvalidOperationException("7134045003: Seite nicht erzeugt.");
                }

                editNewPage.Klassifizierung = klassToApply;
            }

            AttachKlassifizierungChanged();

            // Pages implementing INotifyActivated are told of the switch only after their
            // classification has been set.
            if (editNewPage is INotifyActivated id)
            {
                id.NotifyActivated();
            }
        }

        private void radioTabContainer1_CurrentPageChanged(object sender,
            RadioTabContainer.CurrentPageChangedArgs e)
        {
            // Runs after the switch and copies the new page's classification into the master. It
            // is skipped for the first selection (old index below 0), when there is no
            // classification or data, and during suppressed switches.
            if (e.OldPageIndex < 0)
            {
                return;
            }

            if (m_klassifizierung == null || Daten == null)
            {
                //Wir können die Klassifizierung nicht schreiben..
                return;
            }

            if (m_nIgnoreCurrentPageChanging > 0)
            {
                return;
            }

            UpdateKlassifizierung();
            AttachKlassifizierungChanged();
        }

        /// <summary>
        /// Order matters. Settings come first, then the classification, so that SetDaten can put
        /// the data type onto it. Deferred requests need the Default page's classification, and
        /// theme and listener come last, once the control is complete.
        /// </summary>
        private void AfterRealizedNewPage(KlassifizierungControlProxy kcp)
        {
            UpdateKlassifizierungControls();
            AttachKlassifizierung(kcp);
            SetDaten(kcp, Daten, _tDaten);
            SetDatenConverter(kcp, DatenConverter);
            SetEditFormattedValues(kcp, EditFormattedValues);

            UpdateKlassifizierungControlsLate();
            ApplyThemeForLateInsertedControl(kcp);
            AttachKlassifizierungChanged();
        }

        /// <summary>
        /// With forceCreate false, returns the existing control cast to T, or null. With true, it
        /// realizes the proxy first, runs AfterRealizedNewPage for a new control, and then recurses
        /// once with false.
        /// </summary>
        private T _GetPageClassGeneric<T>(KlassifizierungControlProxy kcp, bool forceCreate)
            where T : Control
        {
            if (kcp == null)
            {
                return null;
            }

            var result = kcp.KlassifizierungControl as T;
            if (!forceCreate)
            {
                return result;
            }

            var re = kcp.Realize();
            if (re == RealizeResults.CreatedNew)
            {
                AfterRealizedNewPage(kcp);
            }

            return _GetPageClassGeneric<T>(kcp, false);
        }

        private IUniformKlassifizierungCtrl GetPageKlassUniform(bool forceCreate)
        {
            IUniformKlassifizierungCtrl r = null;
            if (_useNewStyleUniformCtrl)
            {
                // The cast must match the type created in PageKlassUniform_RealizeRequested; if
                // the flag changes after realization, the existing control fails the cast and null
                // is returned.
                r = _GetPageClassGeneric<UniformKlassifizierungCtrlNewStyle>(m_pageKlassUniform, forceCreate);
            }
            else
            {
                r = _GetPageClassGeneric<UniformKlassifizierungCtrl>(m_pageKlassUniform, forceCreate);
            }
            return r;
        }

        private EditCtrl GetPageKlassDefault(bool forceCreate)
        {
            var r = _GetPageClassGeneric<KlassifizierteKlassifizierungCtrl>(m_pageKlassDefault, forceCreate);
            return r;
        }

        private DirectKlassifizierungCtrl GetPageKlassDirect(bool forceCreate)
        {
            DirectKlassifizierungCtrl r = _GetPageClassGeneric<DirectKlassifizierungCtrl>(m_pageKlassDirekt, forceCreate);
            return r;
        }

        private ProportionalKlassifizierung GetPageKlassProportional(bool forceCreate)
        {
            var r =
                _GetPageClassGeneric<ProportionalKlassifizierung>(m_pageKlassProportional, forceCreate);
            return r;
        }

        private StetigeFarbKlassifizierung GetPageKlassKontinuierlich(bool forceCreate)
        {
            StetigeFarbKlassifizierung r = _GetPageClassGeneric<StetigeFarbKlassifizierung>(m_pageKlassKontinuierlich, forceCreate);
            return r;
        }

        private void PageKlassKontinuierlich_RealizeRequested(object sender, KlassifizierungControlProxyRealizeEventArgs args)
        {
            args.KlassifizierungControl = new StetigeFarbKlassifizierung();
        }

        private void PageKlassProportional_RealizeRequested(object sender, KlassifizierungControlProxyRealizeEventArgs args)
        {
            args.KlassifizierungControl = new ProportionalKlassifizierung();
        }

        private void PageKlassDirekt_RealizeRequested(object sender, KlassifizierungControlProxyRealizeEventArgs args)
        {
            var c = new DirectKlassifizierungCtrl();
            args.KlassifizierungControl = c;
        }

        private void PageKlassDefault_RealizeRequested(object sender, KlassifizierungControlProxyRealizeEventArgs args)
        {
            var c = new KlassifizierteKlassifizierungCtrl();
            // The filter is copied at creation; later changes reach the page through the
            // FilterVerteilungen setter.
            c.FilterVerteilungen = FilterVerteilungen;
            args.KlassifizierungControl = c;
        }

        private void PageKlassUniform_RealizeRequested(object sender, KlassifizierungControlProxyRealizeEventArgs args)
        {
            Control c = null;
            if (UseNewStyleUniformKlassifizierungCtrl)
            {
                c = new UniformKlassifizierungCtrlNewStyle();
            }
            else
            {
                c = new UniformKlassifizierungCtrl();
            }
            args.KlassifizierungControl = c;
        }

        /// <summary>
        /// Recorded by the static theming callbacks so that pages realized after theming was
        /// applied can still be themed.
        /// </summary>
        private Theming.Winforms.ApplyColorSchemeArgs AppliedColorScheme { get; set; }
        private ToolStripRenderer AppliedToolStripRenderer { get; set; }
        void ApplyThemeForLateInsertedControl(Control c)
        {
            // Applies the recorded scheme and renderer to a newly realized page, and does nothing
            // while theming has not reached this control.
            if (this.AppliedColorScheme != null)
            {
                AmbientColorTheming.ApplyColorScheme(c, AppliedColorScheme);
            }

            if (AppliedToolStripRenderer != null)
            {
                ToolstripHelper.ApplyRenderer(AppliedToolStripRenderer, c);
                c.UpdateToolStripItemsRecursive();
            }
        }

        private static void ApplyTheme(Control c
            , BriveVik.Theming.Winforms.ApplyColorSchemeArgs e)
        {
            // Only records the scheme on a TabbedEditCtrl instance; any other control is ignored.
            if (c is TabbedEditCtrl f == false)
            {
                return;
            }

            f.AppliedColorScheme = e;
        }

        private static ToolStripRenderer ApplyToolStripRenderer(
            Control c, ToolStripRenderer r)
        {
            if (c is TabbedEditCtrl f == false)
            {
                // The renderer is recorded and returned unchanged.
                return r;
            }

             f.AppliedToolStripRenderer = r;

            return r;
        }

        static TabbedEditCtrl()
        {
            // Registers the callbacks with AmbientColorTheming once for this type, before any
            // instance exists.
            AmbientColorTheming.SetCustomTheming(typeof(TabbedEditCtrl), ApplyTheme, ApplyToolStripRenderer, methodCalledByBaseClass:false, methodCallsBaseClass:false);
        }

        public void BeginInit()
        {
            // Calls nest. Only the outermost BeginInit starts initialization on the realized page
            // controls that implement ISupportInitialize and records them, and only the matching
            // outermost EndInit ends them; pages realized in between are not included.
            if (m_nInit == 0)
            {
                if (_initializations == null)
                {
                    _initializations = new List<ISupportInitialize>();
                }

                for (int i = 0; i < radioTabContainer1.Pages.Count; i++)
                {
                    KlassifizierungControlProxy p = radioTabContainer1.Pages[i] as KlassifizierungControlProxy;
                    if (p != null && p.KlassifizierungControl != null)
                    {
                        ISupportInitialize init = p.KlassifizierungControl as ISupportInitialize;
                        if (init != null)
                        {
                            init.BeginInit();
                            _initializations.Add(init);
                        }
                    }
                }
            }
            m_nInit++;
        }

        public void EndInit()
        {
            m_nInit--;
            if (m_nInit == 0 && _initializations != null)
            {
                foreach (var i in _initializations)
                {
                    i.EndInit();
                }
                _initializations = null;
            }

            // An EndInit without a matching BeginInit throws once the counter drops below zero.
            if (m_nInit < 0)
            { throw new Exception("Called EndInit witout BeginInit."); }
        }

        //Settings: Must be here because we must be able to change settings before the window is filled.

        int m_nInit;
        List<ISupportInitialize> _initializations;

        /// <summary>
        /// Kept so that pages realized later also receive the commands through
        /// UpdateKlassifizierungControls.
        /// </summary>
        List<ExternalCommandsInsertArgs> _externalCommands;

        public void AddCommandExternal(ExternalCommandsInsertArgs args)
        {
            if (_externalCommands == null)
            {
                _externalCommands = new List<ExternalCommandsInsertArgs>();
            }

            _externalCommands.Add(args);
            UpdateKlassifizierungControls();
        }

        /// <summary>
        /// Die sichtbare Container-Komponente.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public RadioTabContainer PageContainer => radioTabContainer1;

    }
}
