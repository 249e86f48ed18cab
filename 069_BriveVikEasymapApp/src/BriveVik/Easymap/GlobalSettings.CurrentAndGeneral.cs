/*
 * Stores the application settings in the registry under one path and shows them as properties.
 * Some properties read and write the registry on every access, three keep a cached nullable copy,
 * and others go through registry switch objects built once in the static constructor. Current
 * creates the shared instance on first use and then applies stored values to other parts of the
 * program, logging any step that fails. A copy that is not the shared instance writes the same
 * registry values and passes cached values and change events on to Current. Settings pair a
 * property with ShouldSerialize and Reset methods, which the property grid and the reflective
 * Reset use to tell user-set values from defaults.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Registry;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml.Special;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Theming.EMColorScheme;
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Theming;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap
{
    /// <summary>
    /// The piece of the global settings that holds the shared instance (<see cref="Current"/>), the
    /// registry switches, the change events and the general defaults for new elements (pens, fonts,
    /// images), documents (backups, export path, default project) and the window layout.
    /// </summary>
    public partial class GlobalSettings : IDisposable
    {
        #region Current instance

        /// <summary>
        /// Registry path (below the product key) of all settings of this class.
        /// </summary>
        private const string SettingsPath = "Settings";

        /// <summary>
        /// Condition of properties shown only together with the extended settings.
        /// </summary>
        private const string CondShowProperties = nameof(ShowExtendedProperties);

        /// <summary>
        /// Mode applied when the stored classification mode cannot be told from the live settings.
        /// </summary>
        private const ApplySelectedDataModes DefaultApplySelectedDataModes = ApplySelectedDataModes.ColorClassified;

        /// <summary>
        /// Guards the creation of the shared instance so that two threads reaching Current at once
        /// build only one object.
        /// </summary>
        private static readonly object s_CurrentLock = new object();
        /// <summary>
        /// Static, so the classification defaults are brought in line at most once per process,
        /// however many GlobalSettings objects call Verify.
        /// </summary>
        private static bool s_KlassifizierungDefaultsVerified;

        /// <summary>
        /// Runs once, before the first instance or static member is used, so every switch and
        /// default below already exists when Current builds the shared instance.
        /// </summary>
        static GlobalSettings()
        {
            // Each switch binds one value name below SettingsPath to a typed default; properties
            // later read Value and call Save after writing it.
            AutoInsertContentLegendsSwitch = new BoolRegistrySwitch(SettingsPath, "AutoInsertContentLegends", true, Registry.Default);
            // Nothing is sent unless the user switches telemetry on.
            SendTelemetrySwitch = new BoolRegistrySwitch(SettingsPath, "SendTelemetry", false, Registry.Default);
            // Unless the user has chosen another mode, the properties window shows all properties.
            PropertiesWindowModeSwitch = new EnumRegistrySwitch<PropertiesWindowMode>(SettingsPath, "PropertiesWindowMode", PropertiesWindowMode.All, Registry.Default);
            // A null default here means no template path is stored until one is set.
            TemplatePathSwitch = new StringRegistrySwitch(SettingsPath, "TemplatePath", null, Registry.Default);
            ServicesEnabledSwitch = new BoolRegistrySwitch(SettingsPath, "ServicesEnabled", true, Registry.Default);
            // The geocoder, chat and services switches start enabled, so these features are on
            // until the user turns them off.
            GeocoderEnabledSwtich = new BoolRegistrySwitch(SettingsPath, "GeocoderEnabled", true, Registry.Default);
            ChatEnabledSwitch = new BoolRegistrySwitch(SettingsPath, "ChatEnabled", true, Registry.Default);
            // Starts off, so the user name is not sent at licence checkout unless the user enables
            // it.
            LicenseCheckoutSendUsernameSwitch = new BoolRegistrySwitch(SettingsPath, "LicenseCheckoutSendUsername", false, Registry.Default);
            // The three provider switches start with an empty string, so no provider name is
            // stored until one is chosen.
            GeocoderProviderSwitch = new StringRegistrySwitch(SettingsPath, "GeocoderProvider", string.Empty, Registry.Default);
            IsolineProviderSwitch = new StringRegistrySwitch(SettingsPath, "IsolineProvider", string.Empty, Registry.Default);
            RoutingProviderSwitch = new StringRegistrySwitch(SettingsPath, "RoutingProvider", string.Empty, Registry.Default);
            // Used as the fallback of WarnIfImageLargerThanKB, so images above 1024 KB trigger the
            // warning until the user stores another limit.
            DefaultWarnIfImageLargerThanKB = 1024;
            // A 9 point font in the same family that the element font defaults below use.
            s_defControlFont = new System.Drawing.Font(DefaultWindowlessComponentFont, 9f);

            // Registered in the static constructor so it is in place before any instance of this
            // type can be shown.
            LtPropertySpecTypeDescriptionProvider.Register(typeof(GlobalSettings));
        }

        /// <summary>
        /// The settings of the application. Created on first access; the stored values that feed
        /// other parts (coordinates, page margins, element sizes, visual style) are applied then.
        /// </summary>
        public static GlobalSettings Current
        {
            // Double-checked locking: the outer test avoids taking the lock once the instance
            // exists, and the inner test stops a second thread from building another one after it
            // waited for the lock.
            get
            {
                if (m_Current == null)
                {
                    lock (s_CurrentLock)
                    {
                        if (m_Current == null)
                        {
                            var settings = new GlobalSettings();
                            // Assigned before InitCurrent runs, so during initialisation
                            // IsCurrentInstance is already true for this object, and code that
                            // reads Current gets this object instead of starting a second
                            // construction.
                            m_Current = settings;
                            settings.InitCurrent();
                        }
                    }
                }
                // Also reached at once after the first creation, without locking.
                return m_Current;
            }
        }

        /// <summary>
        /// True for the shared instance; false for copies such as the settings of a document.
        /// </summary>
        protected bool IsCurrentInstance => ReferenceEquals(this, m_Current);

        /// <summary>
        /// Registry path of the settings written by this instance.
        /// </summary>
        public string RegistryPath => SettingsPath;

        /// <summary>
        /// Window that owns the dialogs a setting may show (for example the question whether a
        /// change applies to the document or globally).
        /// </summary>
        [Browsable(false)]
        public IWin32Window ParentWindow { get; set; }

        /// <summary>
        /// Settings of the aggregation add-in, attached while the settings dialog is open.
        /// </summary>
        [Browsable(false)]
        public object AggregationSettings { get; set; }

        /// <summary>
        /// Whether the extended (expert) settings are shown.
        /// </summary>
        [Browsable(false)]
        public bool ShowExtendedProperties => SettingsGrid.GetShowExtendedProperties();

        /// <summary>
        /// Each step is wrapped on its own, so a stored value that throws only skips that step; the
        /// later steps, such as the visual style and the unit system, are still applied.
        /// </summary>
        private void InitCurrent()
        {
            // Coordinate output, decimal degrees, paper margin pen and element size and anchor
            // come first, then the geocoder provider fix and the visual style.
            TryInit(InitOutputCoordinateSystem);
            TryInit(InitUseDecimalDegrees);
            TryInit(InitPaperMarginPen);
            TryInit(InitDefaultElementSize);
            TryInit(InitDefaultElementAnchor);
            TryInit(FixGeocoderProvider);
            TryInit(ApplyVisualStyle);
            // The stored unit system (EMDisplayUnitSet) decides the units the size converters show.
            TryInit(() => AppDisplaySizeSettings.Current = EMDisplayUnitSet == EMDisplayUnitSets.AngloAmerican ? AppDisplaySizeSettings.AngloAmerican : AppDisplaySizeSettings.Metric);
        }

        /// <summary>
        /// Shared by InitCurrent and Verify; the exception is handed to TraceHelper.TraceError and
        /// then dropped, so the caller goes on with its next step.
        /// </summary>
        private static void TryInit(Action init)
        {
            // A stored value that cannot be applied must not stop the settings from loading.
            try
            {
                init();
            }
            catch (Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Brings the shared classification defaults in line with the stored values, once per
        /// process, before they are read.
        /// </summary>
        protected void Verify()
        {
            // The flag is set before any value is read, so a later call returns at once even if
            // reading below throws partway through.
            if (s_KlassifizierungDefaultsVerified)
                return;
            s_KlassifizierungDefaultsVerified = true;

            // Every value below is copied only when the user stored it; otherwise the built-in
            // value of KlassifizierungDefaults.Current stays as it is.
            var defaults = BriveVik.Classify.KlassifizierungDefaults.Current;
            var reg = Registry.Default;
            // The current default is passed to ReadValue as its fallback, so the property keeps
            // its value when the stored one cannot be read.
            if (reg.IsValueUserSet(RegistryPath, KeyDefaultWerteklasseBez))
                defaults.DefaultWerteklasseBez = reg.ReadValue(RegistryPath, KeyDefaultWerteklasseBez, defaults.DefaultWerteklasseBez);
            if (reg.IsValueUserSet(RegistryPath, KeyMaxKlassen))
                defaults.MaxKlassen = reg.ReadValue(RegistryPath, KeyMaxKlassen, defaults.MaxKlassen);
            // Colours are stored as ARGB integers and turned back with Color.FromArgb; the
            // fallback is the present colour as ToArgb.
            if (reg.IsValueUserSet(RegistryPath, KeyKlassifizierungColorVon))
                defaults.ColorFrom = Color.FromArgb(reg.ReadValue(RegistryPath, KeyKlassifizierungColorVon, defaults.ColorFrom.ToArgb()));
            if (reg.IsValueUserSet(RegistryPath, KeyKlassifizierungColorTo))
                defaults.ColorTo = Color.FromArgb(reg.ReadValue(RegistryPath, KeyKlassifizierungColorTo, defaults.ColorTo.ToArgb()));
            if (reg.IsValueUserSet(RegistryPath, KeyKlassifizierungColorRest))
                defaults.ColorRest = Color.FromArgb(reg.ReadValue(RegistryPath, KeyKlassifizierungColorRest, defaults.ColorRest.ToArgb()));
            // Sizes and line widths are stored as hundredths of a centimetre.
            if (reg.IsValueUserSet(RegistryPath, KeyKlassifizierungSizeFrom))
                defaults.SizeCmFrom = reg.ReadValue(RegistryPath, KeyKlassifizierungSizeFrom, 0) / 100f;
            if (reg.IsValueUserSet(RegistryPath, KeyKlassifizierungSizeTo))
                defaults.SizeCmTo = reg.ReadValue(RegistryPath, KeyKlassifizierungSizeTo, 0) / 100f;
            if (reg.IsValueUserSet(RegistryPath, KeyKlassifizierungLineWidthFrom))
                defaults.LineWidthCmFrom = reg.ReadValue(RegistryPath, KeyKlassifizierungLineWidthFrom, 0) / 100f;
            if (reg.IsValueUserSet(RegistryPath, KeyKlassifizierungLineWidthTo))
                defaults.LineWidthCmTo = reg.ReadValue(RegistryPath, KeyKlassifizierungLineWidthTo, 0) / 100f;
            if (reg.IsValueUserSet(RegistryPath, KeyKlassifizierungSizeRest))
                defaults.SizeCmRest = reg.ReadValue(RegistryPath, KeyKlassifizierungSizeRest, 0) / 100f;
            // The mode is stored as its integer value and cast back to the enum before it is
            // applied through SetApplySelectedDataMode.
            if (reg.IsValueUserSet(RegistryPath, KeyApplySelectedDataMode))
                SetApplySelectedDataMode((ApplySelectedDataModes)reg.ReadValue(RegistryPath, KeyApplySelectedDataMode, (int)DefaultApplySelectedDataModes));
            // Run through TryInit, so a failure here is logged and does not escape Verify after
            // the values above were already applied.
            TryInit(InitAutoAnzahlWerteklassen);
        }

        /// <summary>
        /// Resets every setting of this object that the user has set.
        /// </summary>
        public virtual void Reset()
        {
            // Public and non-public instance members both count, so private ShouldSerialize and
            // Reset methods such as the ones in this class are found.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // GetType() is the runtime type, so a derived settings class has its own properties
            // and virtual Reset methods included.
            foreach (PropertyInfo pi in GetType().GetProperties(flags))
            {
                // Follows the ShouldSerializeX and ResetX naming convention the property grid also
                // uses; a property without both parameterless methods is skipped.
                MethodInfo shouldSerialize = GetType().GetMethod("ShouldSerialize" + pi.Name, flags, null, Type.EmptyTypes, null);
                MethodInfo reset = GetType().GetMethod("Reset" + pi.Name, flags, null, Type.EmptyTypes, null);
                if (shouldSerialize == null || reset == null)
                    continue;
                // Only user-set values are reset, so a setting still at its default is left alone.
                // For example, a stored VisualStyle makes ShouldSerializeVisualStyle return true,
                // and ResetVisualStyle then removes the value, applies the default scheme and
                // raises VisualStyleChanged.
                if ((bool)shouldSerialize.Invoke(this, null))
                    reset.Invoke(this, null);
            }
        }

        /// <summary>
        /// Only the shared instance detaches the system event handler, and only when it attached
        /// it; a copy leaves the subscription in place.
        /// </summary>
        public virtual void Dispose()
        {
            if (IsCurrentInstance && _UserPreferenceChangedAttached)
            {
                // SystemEvents is static, so the subscription lasts for the whole process until it
                // is removed here.
                Microsoft.Win32.SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged;
                _UserPreferenceChangedAttached = false;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when a setting changes that views show directly (content window behaviour).
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Lets the other parts of the class tell views about changes that they show at once,
        /// without exposing how the event is raised.
        /// </summary>
        protected void FireSettingsChanged()
        {
            // The null-conditional call does nothing when no view listens.
            SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Static, so listeners are told whatever instance made the change.
        /// </summary>
        public static event EventHandler VisualStyleChanged;

        /// <summary>
        /// The sender is the instance that made the change, which need not be Current.
        /// </summary>
        private void RaiseVisualStyleChanged()
        {
            VisualStyleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Static like VisualStyleChanged, so listeners need no reference to a particular settings
        /// object.
        /// </summary>
        public static event EventHandler MultilineTabsChanged;

        /// <summary>
        /// Raised from both the setter and the reset of MultilineTabs.
        /// </summary>
        private void RaiseMultilineTabsChanged()
        {
            MultilineTabsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Per instance, unlike the two static events; the EnablePerformanceLogging setter
        /// therefore raises it on Current too when a copy makes the change.
        /// </summary>
        public event EventHandler EnablePerformanceLoggingChanged;

        #endregion

        #region Visual style

        /// <summary>
        /// Not cached: every read goes to the registry, so a copy and Current always see the same
        /// style.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_Darstellung", 9)]
        [LTPropertyRes("VisualStyle", Order = 1)]
        public EMVisualStyle VisualStyle
        {
            // The style is stored as its integer value and Bunt is the fallback; a stored number
            // with no matching member is still cast to the enum.
            get => (EMVisualStyle)Registry.Default.ReadValue(SettingsPath, "VisualStyle", (int)EMVisualStyle.Bunt);
            set
            {
                // Order matters: the value is written first, because ApplyVisualStyle reads it
                // back from the registry instead of taking the value passed in.
                Registry.Default.WriteValue(SettingsPath, "VisualStyle", (int)value);
                ApplyVisualStyle();
                RaiseVisualStyleChanged();
                // Because the event is static, a change made on a copy raises it twice: once with
                // the copy as sender, then with Current as sender. Reading Current here also
                // creates the shared instance if it does not exist yet.
                if (!IsCurrentInstance)
                {
                    Current.RaiseVisualStyleChanged();
                }
            }
        }

        /// <summary>
        /// Used by the property grid and by Reset to tell a user-set style from the default.
        /// </summary>
        private bool ShouldSerializeVisualStyle() => Registry.Default.IsValueUserSet(SettingsPath, "VisualStyle");

        /// <summary>
        /// Mirrors the setter: after the stored value is removed, the default style is applied and
        /// announced in the same way.
        /// </summary>
        private void ResetVisualStyle()
        {
            Registry.Default.ResetValue(SettingsPath, "VisualStyle");
            ApplyVisualStyle();
            RaiseVisualStyleChanged();
            if (!IsCurrentInstance)
            {
                Current.RaiseVisualStyleChanged();
            }
        }

        /// <summary>
        /// Sets the colour scheme of the application from the stored style. The classic style uses
        /// the system colours, so a change of the system colours is announced as a style change.
        /// </summary>
        private void ApplyVisualStyle()
        {
            // Read back from the registry, so the scheme always matches the stored value,
            // including after ResetVisualStyle.
            EMVisualStyle style = VisualStyle;
            GlobalColorScheme.Current = EMColorSchemeSelector.GetColorScheme(style);
            // Kept for SystemEvents_UserPreferenceChanged, which is static and cannot read the
            // instance property.
            _LastVisualStyle = style;
            // The flag keeps repeated calls, one for each style change, from adding the handler
            // more than once.
            if (!_UserPreferenceChangedAttached)
            {
                Microsoft.Win32.SystemEvents.UserPreferenceChanged += SystemEvents_UserPreferenceChanged;
                _UserPreferenceChangedAttached = true;
            }
        }

        /// <summary>
        /// Only the classic style takes its colours from the system, so only a colour change while
        /// that style is active rebuilds the scheme.
        /// </summary>
        private static void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            // Example: with Bunt active, or with a category other than Color, the handler returns
            // without doing anything.
            if (_LastVisualStyle != EMVisualStyle.Klassisch || e.Category != Microsoft.Win32.UserPreferenceCategory.Color)
                return;
            GlobalColorScheme.Current = EMColorSchemeSelector.GetColorScheme(_LastVisualStyle);
            // Uses the field rather than Current, so a system event never creates the shared
            // instance and is ignored if it does not exist.
            m_Current?.RaiseVisualStyleChanged();
        }

        /// <summary>
        /// Cached in m_MultilineTabs; the first read loads the registry value, with false as the
        /// fallback.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_Darstellung", 9)]
        [LTPropertyRes("MultilineTabs", Order = 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool MultilineTabs
        {
            get
            {
                if (!m_MultilineTabs.HasValue)
                    m_MultilineTabs = Registry.Default.ReadValue(SettingsPath, "MultilineTabs", false);
                return m_MultilineTabs.Value;
            }
            set
            {
                // The write comes first, then the caches of this object and of Current are
                // updated, so the shared instance does not keep returning the old value.
                Registry.Default.WriteValue(SettingsPath, "MultilineTabs", value);
                m_MultilineTabs = value;
                // Only Current's cache is updated; other copies keep whatever value they cached
                // earlier.
                if (!IsCurrentInstance && m_Current != null)
                    m_Current.m_MultilineTabs = value;
                RaiseMultilineTabsChanged();
            }
        }

        private bool ShouldSerializeMultilineTabs() => Registry.Default.IsValueUserSet(SettingsPath, "MultilineTabs");

        /// <summary>
        /// Clearing the caches to null makes the next read load the value again, so it picks up the
        /// default instead of the old cached one.
        /// </summary>
        private void ResetMultilineTabs()
        {
            Registry.Default.ResetValue(SettingsPath, "MultilineTabs");
            m_MultilineTabs = null;
            if (!IsCurrentInstance && m_Current != null)
                m_Current.m_MultilineTabs = null;
            RaiseMultilineTabsChanged();
        }

        /// <summary>
        /// Window layout of a new document.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_Darstellung", 9)]
        [LTPropertyRes("StandardAnordnung", Order = 3)]
        [TypeConverter(typeof(StandardAnordnungConverter))]
        public EMStandardAnordnung StandardAnordnung
        {
            // Cached in the same way as MultilineTabs, with Std1 as the fallback for a new
            // document's layout.
            get
            {
                if (!m_StandardAnordnung.HasValue)
                    m_StandardAnordnung = (EMStandardAnordnung)Registry.Default.ReadValue(SettingsPath, "StandardAnordnung", (int)EMStandardAnordnung.Std1);
                return m_StandardAnordnung.Value;
            }
            // Raises no event, so open windows keep their layout; the value matters when the next
            // document is created.
            set
            {
                Registry.Default.WriteValue(SettingsPath, "StandardAnordnung", (int)value);
                m_StandardAnordnung = value;
                if (!IsCurrentInstance && m_Current != null)
                    m_Current.m_StandardAnordnung = value;
            }
        }

        private bool ShouldSerializeStandardAnordnung() => Registry.Default.IsValueUserSet(SettingsPath, "StandardAnordnung");

        /// <summary>
        /// Clears the registry value and both caches, so the next read returns the default again.
        /// </summary>
        private void ResetStandardAnordnung()
        {
            Registry.Default.ResetValue(SettingsPath, "StandardAnordnung");
            m_StandardAnordnung = null;
            if (!IsCurrentInstance && m_Current != null)
                m_Current.m_StandardAnordnung = null;
        }

        /// <summary>
        /// Backed by PropertiesWindowModeSwitch; Save is called after every assignment, so the
        /// change is stored at once and not only in the switch.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_Darstellung", 9)]
        [LTPropertyRes("PropertiesWindow", Order = 4)]
        [TypeConverter(typeof(PropertiesWindowModeConverter))]
        public PropertiesWindowMode PropertiesWindow
        {
            get => PropertiesWindowModeSwitch.Value;
            set
            {
                PropertiesWindowModeSwitch.Value = value;
                PropertiesWindowModeSwitch.Save();
            }
        }

        /// <summary>
        /// The switch reports itself whether the user stored a value; ResetPropertiesWindow
        /// likewise goes through the switch rather than the registry.
        /// </summary>
        private bool ShouldSerializePropertiesWindow() => PropertiesWindowModeSwitch.IsValueUserSet;

        private void ResetPropertiesWindow() => PropertiesWindowModeSwitch.Reset();

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Darstellung", 9)]
        [LTPropertyRes("ShowLineal", Order = 5)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool ShowLineal
        {
            // Read on every access without caching, so a change is seen the next time the value is
            // asked for.
            get => Registry.Default.ReadValue(SettingsPath, "ShowLineal", true);
            set => Registry.Default.WriteValue(SettingsPath, "ShowLineal", value);
        }

        private bool ShouldSerializeShowLineal() => Registry.Default.IsValueUserSet(SettingsPath, "ShowLineal");

        private void ResetShowLineal() => Registry.Default.ResetValue(SettingsPath, "ShowLineal");

        /// <summary>
        /// Whether the button that switches the marking layer is shown in the assignment mode.
        /// </summary>
        [Browsable(false)]
        public bool ShowMarkierungsebeneWechselnZuordnungsmodus
        {
            // Browsable(false) keeps it out of the grid; it has no cache, and true is the
            // fallback.
            get => Registry.Default.ReadValue(SettingsPath, "ShowMarkierungsebeneWechselnZuordnungsmodus", true);
            set => Registry.Default.WriteValue(SettingsPath, "ShowMarkierungsebeneWechselnZuordnungsmodus", value);
        }

        #endregion

        #region Documents

        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_LoadSave", 8)]
        [LTPropertyRes("CreateBackups", Order = 1)]
        [TypeConverter(typeof(CreateBackupsConverter))]
        public CreateBackupsEnum CreateBackups
        {
            // Stored as an integer; One is the fallback when nothing is stored.
            get => (CreateBackupsEnum)Registry.Default.ReadValue(SettingsPath, "CreateBackups", (int)CreateBackupsEnum.One);
            set => Registry.Default.WriteValue(SettingsPath, "CreateBackups", (int)value);
        }

        private bool ShouldSerializeCreateBackups() => Registry.Default.IsValueUserSet(SettingsPath, "CreateBackups");

        private void ResetCreateBackups() => Registry.Default.ResetValue(SettingsPath, "CreateBackups");

        /// <summary>
        /// Virtual together with its ShouldSerialize and Reset methods, so a derived class can
        /// replace all three; the reflective Reset finds the overrides through GetType().
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_LoadSave", 8)]
        [LTPropertyRes("UseUndo", Order = 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public virtual bool UseUndo
        {
            get => Registry.Default.ReadValue(SettingsPath, "UseUndo", true);
            set => Registry.Default.WriteValue(SettingsPath, "UseUndo", value);
        }

        protected virtual bool ShouldSerializeUseUndo() => Registry.Default.IsValueUserSet(SettingsPath, "UseUndo");

        protected virtual void ResetUseUndo() => Registry.Default.ResetValue(SettingsPath, "UseUndo");

        /// <summary>
        /// Interval of the automatic backup copies; the value is the minutes the autosave manager
        /// reads (No: off).
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_LoadSave", 8)]
        [LTPropertyRes("Autosave", Order = 4)]
        [TypeConverter(typeof(AutosaveConverter))]
        public AutosaveEnum Autosave
        {
            // The interval belongs to the autosave manager's switch, so this property and the
            // manager read and write the same stored value.
            get => (AutosaveEnum)App.Autosave.AutosaveManager.AutosaveIntervalSwitch.Value;
            set
            {
                // Saved at once so the manager sees the new interval from the stored switch.
                App.Autosave.AutosaveManager.AutosaveIntervalSwitch.Value = (int)value;
                App.Autosave.AutosaveManager.AutosaveIntervalSwitch.Save();
            }
        }

        private bool ShouldSerializeAutosave() => App.Autosave.AutosaveManager.AutosaveIntervalSwitch.IsValueUserSet;

        private void ResetAutosave() => App.Autosave.AutosaveManager.AutosaveIntervalSwitch.Reset();

        /// <summary>
        /// Folder the open-file dialog starts in.
        /// </summary>
        [Browsable(false)]
        public string InitialOpenFileDirectory
        {
            // The fallback is computed on every read, so it follows the user's documents folder.
            get => Registry.Default.ReadValue(SettingsPath, "InitialOpenFileDirectory",
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            // Null is stored as an empty string, because the registry value is written as text.
            set => Registry.Default.WriteValue(SettingsPath, "InitialOpenFileDirectory", value ?? string.Empty);
        }

        /// <summary>
        /// Folder of the last export, offered for the next one.
        /// </summary>
        [Browsable(false)]
        public string CurrentExportPath
        {
            // Same pattern as InitialOpenFileDirectory, with its own value name.
            get => Registry.Default.ReadValue(SettingsPath, "CurrentExportPath",
                Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments));
            set => Registry.Default.WriteValue(SettingsPath, "CurrentExportPath", value ?? string.Empty);
        }

        /// <summary>
        /// Project file a new document is created from; empty for the built-in empty document.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_LoadSave", 8)]
        [LTPropertyRes("DefaultProject", Order = 3)]
        public string DefaultProject
        {
            get
            {
                // Example: a stored local path whose file was deleted gives null; a stored path
                // that is not local is returned without being checked; an empty value gives null.
                string value = Registry.Default.ReadValue(SettingsPath, "DefaultProject", string.Empty);
                // A stored local file that no longer exists falls back to the empty document.
                if (!string.IsNullOrEmpty(value) && BriveVik.Common.IO.UrlPath.IsLocal(value) && !System.IO.File.Exists(value))
                    return null;
                return string.IsNullOrEmpty(value) ? null : value;
            }
            // Null is written as an empty string, which the getter turns back into null.
            set => Registry.Default.WriteValue(SettingsPath, "DefaultProject", value ?? string.Empty);
        }

        /// <summary>
        /// Counts as user-set even when the stored file no longer exists; IsUserProjectTemplate
        /// therefore also checks the getter.
        /// </summary>
        private bool ShouldSerializeDefaultProject() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultProject");

        private void ResetDefaultProject() => Registry.Default.ResetValue(SettingsPath, "DefaultProject");

        /// <summary>
        /// True when the default project is a template the user chose (its page and layout
        /// settings are kept).
        /// </summary>
        [Browsable(false)]
        public bool IsUserProjectTemplate => ShouldSerializeDefaultProject() && !string.IsNullOrEmpty(DefaultProject);

        /// <summary>
        /// Cached like MultilineTabs, with false as the fallback; ExtendedProperty marks it as one
        /// of the expert settings.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabTabellen)]
        [CategoryRes("CAT_Tabellenansicht", 5)]
        [LTPropertyRes("EnableExtensions", Order = 110)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool EnableExtensions
        {
            get
            {
                if (!m_EnableExtensions.HasValue)
                    m_EnableExtensions = Registry.Default.ReadValue(SettingsPath, "EnableExtensions", false);
                return m_EnableExtensions.Value;
            }
            set
            {
                // Written first, then both caches are updated, in the same order as MultilineTabs
                // but raising no event.
                Registry.Default.WriteValue(SettingsPath, "EnableExtensions", value);
                m_EnableExtensions = value;
                if (!IsCurrentInstance && m_Current != null)
                    m_Current.m_EnableExtensions = value;
            }
        }

        private bool ShouldSerializeEnableExtensions() => Registry.Default.IsValueUserSet(SettingsPath, "EnableExtensions");

        /// <summary>
        /// Clearing the caches lets the next read take the default from the registry.
        /// </summary>
        private void ResetEnableExtensions()
        {
            Registry.Default.ResetValue(SettingsPath, "EnableExtensions");
            m_EnableExtensions = null;
            if (!IsCurrentInstance && m_Current != null)
                m_Current.m_EnableExtensions = null;
        }

        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_Diagnose", 10)]
        [LTPropertyRes("EnablePerformanceLogging", Order = 1)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool EnablePerformanceLogging
        {
            // No cache; the setter compares with this stored value to decide whether anything
            // changed.
            get => Registry.Default.ReadValue(SettingsPath, "EnablePerformanceLogging", false);
            set
            {
                // The old value is read before the write, because after it the comparison could no
                // longer tell.
                bool changed = value != EnablePerformanceLogging;
                Registry.Default.WriteValue(SettingsPath, "EnablePerformanceLogging", value);
                // The value is always written, but listeners are told only on a real change.
                // Example: stored false, set to false: the value is written again and no event is
                // raised.
                if (!changed)
                    return;
                EnablePerformanceLoggingChanged?.Invoke(this, EventArgs.Empty);
                // The event is per instance, so a change made on a copy is also raised on Current,
                // with Current as sender, for listeners attached there.
                if (!IsCurrentInstance)
                    Current.EnablePerformanceLoggingChanged?.Invoke(Current, EventArgs.Empty);
            }
        }

        private bool ShouldSerializeEnablePerformanceLogging() => Registry.Default.IsValueUserSet(SettingsPath, "EnablePerformanceLogging");

        /// <summary>
        /// Goes through the setter, so listeners are told if logging was on.
        /// </summary>
        private void ResetEnablePerformanceLogging() => EnablePerformanceLogging = false;

        /// <summary>
        /// Whether usage data may be sent. Off unless the user turns it on.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [CategoryRes("Cat_Diagnose", 10)]
        [LTPropertyRes("SendTelemetry", Order = 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool SendTelemetry
        {
            // Backed by SendTelemetrySwitch, whose default was set to false in the static
            // constructor.
            get => SendTelemetrySwitch.Value;
            set
            {
                SendTelemetrySwitch.Value = value;
                SendTelemetrySwitch.Save();
            }
        }

        private bool ShouldSerializeSendTelemetry() => SendTelemetrySwitch.IsValueUserSet;

        private void ResetSendTelemetry() => SendTelemetrySwitch.Reset();

        #endregion

        #region Element defaults

        /// <summary>
        /// The members carry explicit numbers because they are stored as integers; renumbering them
        /// would change the meaning of values already stored.
        /// </summary>
        public enum InitialImageSizeOptions
        {
            AlwaysUseEmDefinedSize = 0,
            AlwaysUseOptimalSize = 1,
            Mixed = 2,
        }

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Bilder", 4)]
        [LTPropertyRes("InitialImageSize", Order = 1)]
        [TypeConverter(typeof(InitialImageSizeConverter))]
        public InitialImageSizeOptions InitialImageSize
        {
            // Mixed (2) is the fallback when nothing is stored.
            get => (InitialImageSizeOptions)Registry.Default.ReadValue(SettingsPath, "InitialImageSize", (int)InitialImageSizeOptions.Mixed);
            set => Registry.Default.WriteValue(SettingsPath, "InitialImageSize", (int)value);
        }

        private bool ShouldSerializeInitialImageSize() => Registry.Default.IsValueUserSet(SettingsPath, "InitialImageSize");

        private void ResetInitialImageSize() => Registry.Default.ResetValue(SettingsPath, "InitialImageSize");

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Bilder", 4)]
        [LTPropertyRes("EmbedImages", Order = 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool EmbedImages
        {
            // True when nothing is stored.
            get => Registry.Default.ReadValue(SettingsPath, "EmbedImages", true);
            set => Registry.Default.WriteValue(SettingsPath, "EmbedImages", value);
        }

        private bool ShouldSerializeEmbedImages() => Registry.Default.IsValueUserSet(SettingsPath, "EmbedImages");

        private void ResetEmbedImages() => Registry.Default.ResetValue(SettingsPath, "EmbedImages");

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Bilder", 4)]
        [LTPropertyRes("WarnIfImageLargerThanKB", Order = 3)]
        public int WarnIfImageLargerThanKB
        {
            // The fallback is DefaultWarnIfImageLargerThanKB, which the static constructor sets to
            // 1024.
            get => Registry.Default.ReadValue(SettingsPath, "WarnIfImageLargerThanKB", DefaultWarnIfImageLargerThanKB);
            set
            {
                // Checked before the write, so a negative value leaves the stored one unchanged;
                // zero is accepted.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(nameof(value));
                Registry.Default.WriteValue(SettingsPath, "WarnIfImageLargerThanKB", value);
            }
        }

        private bool ShouldSerializeWarnIfImageLargerThanKB() => Registry.Default.IsValueUserSet(SettingsPath, "WarnIfImageLargerThanKB");

        private void ResetWarnIfImageLargerThanKB() => Registry.Default.ResetValue(SettingsPath, "WarnIfImageLargerThanKB");

        /// <summary>
        /// Placeholder text of a new text element.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Elementvorgaben", 3)]
        [LTPropertyRes("DefaultText", Order = 1)]
        public string DefaultText
        {
            // "Text" is the fallback; the setter stores null as an empty string.
            get => Registry.Default.ReadValue(SettingsPath, "DefaultText", "Text");
            set => Registry.Default.WriteValue(SettingsPath, "DefaultText", value ?? string.Empty);
        }

        private bool ShouldSerializeDefaultText() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultText");

        private void ResetDefaultText() => Registry.Default.ResetValue(SettingsPath, "DefaultText");

        // Fonts are stored in the invariant text form of the font converter; sizes are points.

        private static Font ReadFont(string name, string defaultValue)
        {
            // Example: the default string is DefaultWindowlessComponentFont plus ", 10pt", which
            // the converter parses as that family at 10 points; each read returns a new Font
            // object.
            var converter = new FontConverter();
            string value = Registry.Default.ReadValue(SettingsPath, name, defaultValue);
            try
            {
                // Parsing in the invariant form keeps the stored text readable whatever the
                // current culture is, for example its decimal separator.
                return (Font)converter.ConvertFromInvariantString(value);
            }
            catch (Exception ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
                // A stored text that cannot be parsed is logged and replaced by the default, and
                // the stored value itself stays unchanged.
                return (Font)converter.ConvertFromInvariantString(defaultValue);
            }
        }

        /// <summary>
        /// Writes the invariant string, the same form ReadFont parses, so a written font can be
        /// read back.
        /// </summary>
        private static void WriteFont(string name, Font value)
        {
            var converter = new FontConverter();
            Registry.Default.WriteValue(SettingsPath, name, converter.ConvertToInvariantString(value));
        }

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Elementvorgaben", 3)]
        [LTPropertyRes("DefaultFont", Order = 2)]
        [Editor(typeof(BriveVik.Drawing.Winforms.Design.Generic.UIOnLTTypeEditor<BriveVik.Common.TypeEditors.FontEditor>), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public Font DefaultFont
        {
            // The default for new elements is 10 points.
            get => ReadFont("DefaultFont", DefaultWindowlessComponentFont + ", 10pt");
            set => WriteFont("DefaultFont", value);
        }

        private bool ShouldSerializeDefaultFont() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultFont");

        private void ResetDefaultFont() => Registry.Default.ResetValue(SettingsPath, "DefaultFont");

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Legenden", 2)]
        [LTPropertyRes("DefaultLegendFont", Order = 1)]
        [Editor(typeof(BriveVik.Drawing.Winforms.Design.Generic.UIOnLTTypeEditor<BriveVik.Common.TypeEditors.FontEditor>), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public Font DefaultLegendFont
        {
            // Legends get 8 points and their headers 10 points bold, as in the next property.
            get => ReadFont("DefaultLegendFont", DefaultWindowlessComponentFont + ", 8pt");
            set => WriteFont("DefaultLegendFont", value);
        }

        private bool ShouldSerializeDefaultLegendFont() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultLegendFont");

        private void ResetDefaultLegendFont() => Registry.Default.ResetValue(SettingsPath, "DefaultLegendFont");

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Legenden", 2)]
        [LTPropertyRes("DefaultLegendHeaderFont", Order = 2)]
        [Editor(typeof(BriveVik.Drawing.Winforms.Design.Generic.UIOnLTTypeEditor<BriveVik.Common.TypeEditors.FontEditor>), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public Font DefaultLegendHeaderFont
        {
            get => ReadFont("DefaultLegendHeaderFont", DefaultWindowlessComponentFont + ", 10pt, style=Bold");
            set => WriteFont("DefaultLegendHeaderFont", value);
        }

        private bool ShouldSerializeDefaultLegendHeaderFont() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultLegendHeaderFont");

        private void ResetDefaultLegendHeaderFont() => Registry.Default.ResetValue(SettingsPath, "DefaultLegendHeaderFont");

        [GlobalSettingsTab(GlobalSettingsTabs.TabAnalysen)]
        [CategoryRes("Cat_Beschriftung", 1)]
        [LTPropertyRes("DefaultAnalysisLabellingFont", Order = 1)]
        [Editor(typeof(BriveVik.Drawing.Winforms.Design.Generic.UIOnLTTypeEditor<BriveVik.Common.TypeEditors.FontEditor>), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public Font DefaultAnalysisLabellingFont
        {
            // Uses a key constant instead of a string literal; the getter, setter, ShouldSerialize
            // and Reset all share it.
            get => ReadFont(KeyDefaultAnalysisLabellingFont, DefaultWindowlessComponentFont + ", 8pt");
            set => WriteFont(KeyDefaultAnalysisLabellingFont, value);
        }

        private bool ShouldSerializeDefaultAnalysisLabellingFont() => Registry.Default.IsValueUserSet(SettingsPath, KeyDefaultAnalysisLabellingFont);

        private void ResetDefaultAnalysisLabellingFont() => Registry.Default.ResetValue(SettingsPath, KeyDefaultAnalysisLabellingFont);

        [GlobalSettingsTab(GlobalSettingsTabs.TabAnalysen)]
        [CategoryRes("Cat_Beschriftung", 1)]
        [LTPropertyRes("DefaultMapBasedAnalysisUseLayerLabelDefaults", Order = 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool DefaultMapBasedAnalysisUseLayerLabelDefaults
        {
            // True when nothing is stored.
            get => Registry.Default.ReadValue(SettingsPath, KeyDefaultMapBasedAnalysisUseLayerLabelDefaults, true);
            set => Registry.Default.WriteValue(SettingsPath, KeyDefaultMapBasedAnalysisUseLayerLabelDefaults, value);
        }

        private bool ShouldSerializeDefaultMapBasedAnalysisUseLayerLabelDefaults() => Registry.Default.IsValueUserSet(SettingsPath, KeyDefaultMapBasedAnalysisUseLayerLabelDefaults);

        private void ResetDefaultMapBasedAnalysisUseLayerLabelDefaults() => Registry.Default.ResetValue(SettingsPath, KeyDefaultMapBasedAnalysisUseLayerLabelDefaults);

        // Pens and brushes are stored in their XML text form; widths are points.

        private static Pen ReadPen(string name, Func<Pen> defaultValue)
        {
            // An empty string is the fallback, so "nothing stored" and "stored but empty" both
            // lead to the default pen.
            string value = Registry.Default.ReadValue(SettingsPath, name, string.Empty);
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    // A parse that throws or returns null is logged if it threw, and then falls
                    // through to the default.
                    Pen pen = PenSerializerExtensions.StringRepresentationToPen(value);
                    if (pen != null)
                        return pen;
                }
                catch (Exception ex)
                {
                    BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
                }
            }
            // The default comes from a factory, so a call that builds a pen, such as new Pen,
            // gives each caller its own pen.
            return defaultValue();
        }

        private static void WritePen(string name, Pen value)
        {
            // Assigning null removes the stored value, so the next read returns the default pen
            // again.
            if (value == null)
                Registry.Default.ResetValue(SettingsPath, name);
            else
                Registry.Default.WriteValue(SettingsPath, name, PenSerializerExtensions.PenToStringRepresentation(value));
        }

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Elementvorgaben", 3)]
        [LTPropertyRes("DefaultPen", Order = 3)]
        [TypeConverter(typeof(PenRGBTypeConverter))]
        public Pen DefaultPen
        {
            // Black at width 1 unless set; the arrow pen below defaults to black at width 2.
            get => ReadPen("DefaultPen", () => new Pen(Color.Black, 1f));
            set => WritePen("DefaultPen", value);
        }

        private bool ShouldSerializeDefaultPen() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultPen");

        private void ResetDefaultPen() => Registry.Default.ResetValue(SettingsPath, "DefaultPen");

        /// <summary>
        /// Shadow of new elements; transparent (no shadow) unless set.
        /// </summary>
        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Elementvorgaben", 3)]
        [LTPropertyRes("DefaultShadowPen", Order = 4)]
        [TypeConverter(typeof(PenRGBTypeConverter))]
        public Pen DefaultShadowPen
        {
            // Returns PredefinedPens.Transparent unless a pen is stored.
            get => ReadPen("DefaultShadowPen", () => PredefinedPens.Transparent);
            set => WritePen("DefaultShadowPen", value);
        }

        private bool ShouldSerializeDefaultShadowPen() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultShadowPen");

        private void ResetDefaultShadowPen() => Registry.Default.ResetValue(SettingsPath, "DefaultShadowPen");

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Elementvorgaben", 3)]
        [LTPropertyRes("DefaultArrowPen", Order = 5)]
        [TypeConverter(typeof(PenRGBTypeConverter))]
        public Pen DefaultArrowPen
        {
            get => ReadPen("DefaultArrowPen", () => new Pen(Color.Black, 2f));
            set => WritePen("DefaultArrowPen", value);
        }

        private bool ShouldSerializeDefaultArrowPen() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultArrowPen");

        private void ResetDefaultArrowPen() => Registry.Default.ResetValue(SettingsPath, "DefaultArrowPen");

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Elementvorgaben", 3)]
        [LTPropertyRes("DefaultGeomFill", Order = 6)]
        [Editor(typeof(BriveVik.Drawing.Winforms.Design.Generic.UIOnLTTypeEditor<BriveVik.Common.TypeEditors.BrushEditor>), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(BrushRGBTypeConverter))]
        public Brush DefaultGeomFill
        {
            // Follows the same read pattern as ReadPen, but for a brush.
            get
            {
                string value = Registry.Default.ReadValue(SettingsPath, "DefaultGeomFill", string.Empty);
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        Brush brush = BrushSerializerExtensions.StringRepresentationToBrush(value);
                        if (brush != null)
                            return brush;
                    }
                    catch (Exception ex)
                    {
                        BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
                    }
                }
                // White solid fill when nothing valid is stored; a new brush is built on every
                // read.
                return new SolidBrush(Color.White);
            }
            set
            {
                // Null removes the stored value, as WritePen does, so the getter goes back to the
                // white default.
                if (value == null)
                    Registry.Default.ResetValue(SettingsPath, "DefaultGeomFill");
                else
                    Registry.Default.WriteValue(SettingsPath, "DefaultGeomFill", BrushSerializerExtensions.BrushToStringRepresentation(value));
            }
        }

        private bool ShouldSerializeDefaultGeomFill() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultGeomFill");

        private void ResetDefaultGeomFill() => Registry.Default.ResetValue(SettingsPath, "DefaultGeomFill");

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Elementvorgaben", 3)]
        [LTPropertyRes("DefaultRectElementAppearance", Order = 7)]
        [TypeConverter(typeof(RectElementAppearanceTypeConverter))]
        public RectElementAppearance DefaultRectElementAppearance
        {
            // default(RectElementAppearance) is the member with value 0, stored as an integer.
            get => (RectElementAppearance)Registry.Default.ReadValue(SettingsPath, "DefaultRectElementAppearance", (int)default(RectElementAppearance));
            set => Registry.Default.WriteValue(SettingsPath, "DefaultRectElementAppearance", (int)value);
        }

        private bool ShouldSerializeDefaultRectElementAppearance() => Registry.Default.IsValueUserSet(SettingsPath, "DefaultRectElementAppearance");

        private void ResetDefaultRectElementAppearance() => Registry.Default.ResetValue(SettingsPath, "DefaultRectElementAppearance");

        [GlobalSettingsTab(GlobalSettingsTabs.TabKartenobjekte)]
        [CategoryRes("Cat_Legenden", 2)]
        [LTPropertyRes("AutoInsertContentLegends", Order = 3)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public virtual bool AutoInsertContentLegends
        {
            // Backed by AutoInsertContentLegendsSwitch, whose default of true is set in the static
            // constructor.
            get => AutoInsertContentLegendsSwitch.Value;
            set
            {
                AutoInsertContentLegendsSwitch.Value = value;
                AutoInsertContentLegendsSwitch.Save();
            }
        }

        protected virtual bool ShouldSerializeAutoInsertContentLegends() => AutoInsertContentLegendsSwitch.IsValueUserSet;

        protected virtual void ResetAutoInsertContentLegends() => AutoInsertContentLegendsSwitch.Reset();

        #endregion

        #region Analysis defaults

        /// <summary>
        /// Applies the stored legend defaults of the analyses: the classification defaults.
        /// </summary>
        public void InitLegendDefaults()
        {
            // Verify runs its work only once per process, so later calls here return without
            // reading the registry again.
            Verify();
        }

        /// <summary>
        /// Applies the stored defaults of the radius and reachability (isoline) analyses.
        /// </summary>
        public void InitErreichbarkeitDefaults()
        {
            // Unlike Verify there is no once-only guard, so every call copies the user-set values
            // again.
            var reg = Registry.Default;
            var umkreis = UmkreisanalyseDefaults.Current;
            // Each value is copied only when the user set it; otherwise the default object keeps
            // its own value, which is also the fallback passed to ReadValue.
            if (reg.IsValueUserSet(RegistryPath, KeyInitialUmkreisRadiusM))
                umkreis.InitialRadiusM = reg.ReadValue(RegistryPath, KeyInitialUmkreisRadiusM, umkreis.InitialRadiusM);

            var isolinien = IsolinienanalyseDefaults.Current;
            // The range type is stored as an integer and cast back to RangeTypes.
            if (reg.IsValueUserSet(RegistryPath, KeyInitialRangeType))
                isolinien.InitialRangeType = (BriveVik.GeocoderService.Models.Common.Transportation.RangeTypes)reg.ReadValue(RegistryPath, KeyInitialRangeType, (int)isolinien.InitialRangeType);
            if (reg.IsValueUserSet(RegistryPath, KeyInitialRangeTimeSec))
                isolinien.InitialRangeTimeSec = reg.ReadValue(RegistryPath, KeyInitialRangeTimeSec, isolinien.InitialRangeTimeSec);
            if (reg.IsValueUserSet(RegistryPath, KeyInitialRangeDistanceM))
                isolinien.InitialRangeDistanceM = reg.ReadValue(RegistryPath, KeyInitialRangeDistanceM, isolinien.InitialRangeDistanceM);
            // The maximums are limits set by the administrator, read from the constraints path.
            if (reg.IsValueUserSet(RegistryPathAnalysisConstraints, KeyMaxRangeTimeSec))
                isolinien.MaxRangeTimeSec = reg.ReadValue(RegistryPathAnalysisConstraints, KeyMaxRangeTimeSec, isolinien.MaxRangeTimeSec);
            if (reg.IsValueUserSet(RegistryPathAnalysisConstraints, KeyMaxRangeMeterDistance))
                isolinien.MaxRangeMeterDistance = reg.ReadValue(RegistryPathAnalysisConstraints, KeyMaxRangeMeterDistance, isolinien.MaxRangeMeterDistance);
        }

        #endregion
    }

    /// <summary>
    /// Category of the classification defaults in the settings grid.
    /// </summary>
    internal class CategoryKlassifizierungDefaults : CategoryResAttribute
    {
        /// <summary>
        /// Bundles the resource key and number into a parameterless attribute, so properties can
        /// use it without repeating both.
        /// </summary>
        public CategoryKlassifizierungDefaults() : base("Cat_KlassifizierungDefaults", 6) { }
    }

    /// <summary>
    /// Category of the colour range defaults in the settings grid.
    /// </summary>
    internal class CategoryFarbverlauf : CategoryResAttribute
    {
        /// <summary>
        /// Same form as CategoryKlassifizierungDefaults, for the colour range category.
        /// </summary>
        public CategoryFarbverlauf() : base("Cat_Farbverlauf", 5) { }
    }

    /// <summary>
    /// Category of the size range defaults in the settings grid.
    /// </summary>
    internal class CategoryGroessenverlauf : CategoryResAttribute
    {
        /// <summary>
        /// Same form again, for the size range category.
        /// </summary>
        public CategoryGroessenverlauf() : base("Cat_Groessenverlauf", 4) { }
    }
}
