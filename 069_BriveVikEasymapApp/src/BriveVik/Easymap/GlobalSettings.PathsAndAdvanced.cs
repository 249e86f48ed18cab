/*
 * Exposes the path and advanced options of the global settings to a property grid, backed by
 * persistent stores instead of instance fields. Each property reads and writes the registry, a
 * switch object, CommonPaths or static flags on command classes, so every GlobalSettings instance
 * sees the same values. The paired ShouldSerializeX and ResetX methods follow the
 * System.ComponentModel naming convention: the grid asks the first whether a value counts as
 * changed and calls the second to restore the default. Some setters notify listeners on both this
 * instance and Current, some ask for a restart, and some log telemetry only when the value
 * actually changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Diagnostics;
using System.Windows.Forms;
using System.Security.Principal;

using BriveVik.Common.Registry;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.GarlaRio;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Winforms.Design.Generic;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories.Dialogs;
using BriveVik.Easymap.App.UpgradeWizard.Commands;

using EMTraceLevel = System.Diagnostics.TraceLevel;
using BriveVik.Easymap.GlobalSettingsClasses;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.BrinoVik;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Analysis;
using BriveVik.Geometry;
using BriveVik.Data.Common.Columns.RowState;
using BriveVik.Services;
using BriveVik.Easymap.Controls.Suche;
using BriveVik.Data.Matching;
using AssemblyGlobalProperties = BriveVik.Maps.Analysis.AssemblyGlobalProperties;

namespace BriveVik.Easymap
{
    public partial class GlobalSettings : IDisposable
    {
        #region controlproperties

        /// <summary>
        /// Stored only in the "Settings" registry section with a default of false, so a missing
        /// value reads as false.
        /// </summary>
        [LTPropertyRes("ImPlanungsmodusStarten", Order = 7, Condition = "ShowStartWithPlanungsmodus")]
        [CategoryRes("Cat_LoadSave", 8)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool StartWithPlanungsmodus
        {
            get => Registry.Default.ReadValue("Settings", "StartWithPlanungsmodus", false);
            set => Registry.Default.WriteValue("Settings", "StartWithPlanungsmodus", value);
        }

        /// <summary>
        /// Whether the value counts as changed depends on the registry's user-set state, not on
        /// comparing it with false; ResetStartWithPlanungsmodus clears that state.
        /// </summary>
        private bool ShouldSerializeStartWithPlanungsmodus() => Registry.Default.IsValueUserSet("Settings", "StartWithPlanungsmodus");

        private void ResetStartWithPlanungsmodus()
        {
            Registry.Default.ResetValue("Settings", "StartWithPlanungsmodus");
        }

        /// <summary>
        /// Raised by the MelraniaGeoPath setter on the edited instance and, when that is not the
        /// current one, on Current as well.
        /// </summary>
        public event EventHandler MelraniaGeoPathChanged;
        private void RaiseMelraniaGeoPathChanged()
        {
            // Without this check, raising the event with no subscribers would throw a
            // NullReferenceException.
            if (MelraniaGeoPathChanged != null)
            {
                MelraniaGeoPathChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The path is owned by MGeographie rather than the registry helpers. A failing read is
        /// logged and turned into the generic error text, so the grid displays a message instead of
        /// propagating the exception.
        /// </summary>
        [LTPropertyRes("MelraniaGeoPath", Order = 0)]
        [CategoryRes("Cat_Paths", 7)]
        [Editor(typeof(UIOnLTTypeEditor<BrowseFolderLocalEditor>), typeof(UITypeEditor))]
        [Editor(typeof(BrowseFolderLocalEditor), typeof(LTTypeEditor))]
        public string MelraniaGeoPath
        {
            get
            {
                try
                {
                    string result = MGeographie.GetGeoPath(0);
                    return result;
                }
                catch (Exception x)
                {
                    TraceHelper.TraceError(x, true);
                    return GlobalSettings_Resources.GenericErrorText;
                }
            }
            set
            {
                // Null or empty input is ignored without raising events. This also makes
                // ResetMelraniaGeoPath a no-op when GetHKLMGeoPath returns null.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                // Both MGeographie and the search path list receive the new path before any
                // handler runs, so handlers see it in either place.
                MGeographie.SetGeoPath(value);
                SearchPath.Current.SetGeoPath(value);

                RaiseMelraniaGeoPathChanged();
                // If this object is not the shared Current instance, listeners attached to Current
                // are notified too. This keeps them informed of changes made through another
                // instance.
                if (!IsCurrentInstance)
                {
                    Current.RaiseMelraniaGeoPathChanged();
                }
            }
        }

        /// <summary>
        /// Reads the machine-wide value from the product-independent registry. If it is absent, the
        /// fallback under %ALLUSERSPROFILE% is used after environment expansion. Any exception
        /// yields null.
        /// </summary>
        private string GetHKLMGeoPath()
        {
            try
            {
                return Registry.ProductIndependent.ReadValueMachine("Settings", "GeoPath", System.Environment.ExpandEnvironmentVariables(@"%ALLUSERSPROFILE%\Lutum+Tappert\Maps"));
            }
            catch
            { }
            return null;
        }

        /// <summary>
        /// The path counts as changed only when both the machine path and the current path are
        /// non-empty and differ. The comparison ignores case and trailing backslashes. For example,
        /// "C:\Maps\" and "c:\maps" are treated as equal, so this returns false.
        /// </summary>
        private bool ShouldSerializeMelraniaGeoPath()
        {
            string geoPathHKLM = GetHKLMGeoPath();
            if (string.IsNullOrEmpty(geoPathHKLM))
            {
                return false;
            }
            string geoPath = MelraniaGeoPath;
            if (string.IsNullOrEmpty(geoPath))
            {
                return false;
            }
            if (string.Equals(geoPathHKLM.TrimEnd('\\'), geoPath.TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The reset goes through the setter, so both stores are updated and the change events fire
        /// as for a user edit.
        /// </summary>
        private void ResetMelraniaGeoPath()
        {
            MelraniaGeoPath = GetHKLMGeoPath();
        }

        /// <summary>
        /// Read-only, with no setter and no Reset. It joins the entries of SearchPath.Current with
        /// ";", keeping the first spelling of each path and dropping later case-insensitive
        /// duplicates. For example, ["A", "a", "B"] gives "A;B", and an empty list gives "".
        /// </summary>
        [LTPropertyRes("OtherGeoPaths", Order = 1)]
        [CategoryRes("Cat_Paths", 7)]
        public string OtherGeoPaths
        {
            get
            {
                string result = "";
                HashSet<string> allPaths = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
                foreach (string path in SearchPath.Current)
                {
                    if (!allPaths.Contains(path))
                    {
                        if (!string.IsNullOrEmpty(result))
                        {
                            result += ";";
                        }
                        result += path;
                        allPaths.Add(path);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Delegates entirely to CommonPaths. That class decides the default, whether the user set
        /// a value (ShouldSerializeSymbolPath) and how a reset works.
        /// </summary>
        [LTPropertyRes("SymbolPath", Order = 2)]
        [CategoryRes("Cat_Paths", 7)]
        [Editor(typeof(UIOnLTTypeEditor<BrowseFolderLocalEditor>), typeof(UITypeEditor))]
        [Editor(typeof(BrowseFolderLocalEditor), typeof(LTTypeEditor))]
        public string SymbolPath
        {
            get
            {
                return CommonPaths.SymbolPath;
            }
            set
            {
                CommonPaths.SymbolPath = value;
            }
        }

        private bool ShouldSerializeSymbolPath()
        {
            return CommonPaths.IsUserSymbolPath;
        }

        private void ResetSymbolPath()
        {
            CommonPaths.ResetSymbolPath();
        }

        /// <summary>
        /// Follows the same CommonPaths delegation as SymbolPath, using the palette members.
        /// </summary>
        [LTPropertyRes("PalettePath", Order = 3)]
        [CategoryRes("Cat_Paths", 7)]
        [Editor(typeof(UIOnLTTypeEditor<BrowseFolderLocalEditor>), typeof(UITypeEditor))]
        [Editor(typeof(BrowseFolderLocalEditor), typeof(LTTypeEditor))]
        public string PalettePath
        {
            get
            {
                return CommonPaths.PalettePath;
            }
            set
            {
                CommonPaths.PalettePath = value;
            }
        }

        private bool ShouldSerializePalettePath()
        {
            return CommonPaths.IsUserPalettePath;
        }

        private void ResetPalettePath()
        {
            CommonPaths.ResetPalettePath();
        }

        /// <summary>
        /// An empty switch value falls back to %APPDATA%\CompanyName\ProductName\Templates, built
        /// from the Application properties and then expanded. The getter therefore returns that
        /// fallback rather than an empty string.
        /// </summary>
        [LTPropertyRes("TemplatePath", Order = 4)]
        [CategoryRes("Cat_Paths", 7)]
        [Editor(typeof(UIOnLTTypeEditor<BrowseFolderLocalEditor>), typeof(UITypeEditor))]
        [Editor(typeof(BrowseFolderLocalEditor), typeof(LTTypeEditor))]
        public string TemplatePath
        {
            get
            {
                var path = TemplatePathSwitch.Value;
                if (string.IsNullOrEmpty(path))
                {
                    path = System.Environment.ExpandEnvironmentVariables(@"%APPDATA%\" + Application.CompanyName + @"\" + Application.ProductName + @"\Templates");
                }
                return path;
            }

            set
            {
                // The value is saved immediately, so it persists without a separate save step.
                TemplatePathSwitch.Value = value;
                TemplatePathSwitch.Save();
            }
        }
        private bool ShouldSerializeTemplatePath()
        {
            return TemplatePathSwitch.IsValueUserSet;
        }

        private void ResetTemplatePath()
        {
            TemplatePathSwitch.Reset();
        }

        /// <summary>
        /// The value lives in a static switch on the file dialog class, so the change affects every
        /// file dialog that reads it.
        /// </summary>
        [LTPropertyRes("UseStandardFileDialog", Order = 5)]
        [CategoryRes("Cat_Paths", 7)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool UseStandardFileDialog
        {
            get => BriveVik.Common.Controls.FileDialogs.FileDialog.UseStandardFileDialogSwitch.Value;
            set
            {
                // The old value is captured before writing, so telemetry is logged only for a real
                // change and not for re-setting the same value.
                bool prevValue = UseStandardFileDialog;

                BriveVik.Common.Controls.FileDialogs.FileDialog.UseStandardFileDialogSwitch.Value = value;
                BriveVik.Common.Controls.FileDialogs.FileDialog.UseStandardFileDialogSwitch.Save();

                if (prevValue != value)
                {
                    Services.Telemetry.LogAction("GlobalSettings", new Dictionary<string, string>() { { "UseStandardFileDialog", value.ToString() } });
                }
            }
        }

        private bool ShouldSerializeUseStandardFileDialog()
        {
            return BriveVik.Common.Controls.FileDialogs.FileDialog.UseStandardFileDialogSwitch.IsValueUserSet;
        }

        /// <summary>
        /// Unlike the setter, the reset logs telemetry every time, whether or not the value
        /// changes.
        /// </summary>
        private void ResetUseStandardFileDialog()
        {
            BriveVik.Common.Controls.FileDialogs.FileDialog.UseStandardFileDialogSwitch.Reset();
            Services.Telemetry.LogAction("GlobalSettings.UseStandardFileDialog: Reset");
        }

        /// <summary>
        /// The alias EMTraceLevel is System.Diagnostics.TraceLevel.
        /// </summary>
        [LTPropertyRes("TraceLevel", Order = 3)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(TraceLevelTypeConverter))]
        [ExtendedProperty]
        public EMTraceLevel TraceLevel
        {
            get => Registry.DefaultTraceLevel.Value;
            set
            {
               
                // The value is saved at once and the restart warning is shown on every assignment,
                // even one that leaves the level unchanged.
                Registry.DefaultTraceLevel.Value = value;
                Registry.DefaultTraceLevel.Save();
                MessageBox.Show(EMApplication.CurrentForm, BriveVik.Easymap.App.GlobalSettings_Resources.MsgChangeRestart, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private bool ShouldSerializeTraceLevel()
        {
            return Registry.DefaultTraceLevel.IsValueUserSet;
        }

        private void ResetTraceLevel()
        {
            Registry.DefaultTraceLevel.Reset();
        }

        /// <summary>
        /// Persisted as an int with a default of 0, which is cast to the enum on read. The property
        /// is virtual and its ShouldSerialize and Reset methods are protected, so a derived class
        /// can override them.
        /// </summary>
        [LTPropertyRes("Masssystem", Order = 2)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(EMDisplayUnitSetsConverter))]
        public virtual EMDisplayUnitSets EMDisplayUnitSet
        {
            get
            {
                var displayUnitSet = (EMDisplayUnitSets)Registry.Default.ReadValue("Settings", "EMDisplayUnitSet", 0);
                return displayUnitSet;
            }
            set
            {
                Registry.Default.WriteValue("Settings", "EMDisplayUnitSet", (int)value);
            }
        }

        protected bool ShouldSerializeEMDisplayUnitSet()
        {
            return Registry.Default.IsValueUserSet("Settings", "EMDisplayUnitSet");
        }

        /// <summary>
        /// Clears the registry value and logs telemetry. The next read then returns the enum value
        /// for 0.
        /// </summary>
        protected void ResetEMDisplayUnitSet()
        {
            Registry.Default.ResetValue("Settings", "EMDisplayUnitSet");
            Services.Telemetry.LogAction("GlobalSettings.EMDisplayUnitSet: Reset");
        }

        /// <summary>
        /// The change flag is computed before writing, since ServicesEnabledSwitch.Value holds the
        /// new value afterwards.
        /// </summary>
        [LTPropertyRes("AutomaticExternalServicesEnabled", "", Order = 4)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool ServicesEnabled
        {
            get => ServicesEnabledSwitch.Value;
            set
            {
                bool hasChanged = ServicesEnabledSwitch.Value != value;

                ServicesEnabledSwitch.Value = value;
                ServicesEnabledSwitch.Save();

                // Every assignment, changed or not, clears the in-memory geocode cache of every
                // open document. Only a real change shows the restart warning.
                foreach (EMDocument doc in EMApplication.Current.Documents)
                {
                    doc.GeocodeManager.ClearMemoryCache();
                }

                if (hasChanged)
                {
                    MessageBox.Show(EMApplication.CurrentForm, BriveVik.Easymap.App.GlobalSettings_Resources.MsgChangeRestart, Application.ProductName,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private bool ShouldSerializeServicesEnabled()
        {
            return ServicesEnabledSwitch.IsValueUserSet;
        }

        private void ResetServicesEnabled()
        {
            ServicesEnabledSwitch.Reset();
        }

        /// <summary>
        /// Follows the same pattern as ServicesEnabled, without clearing any cache.
        /// </summary>
        [LTPropertyRes("ChatEnabled", "", Order = 5)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool ChatEnabled
        {
            get => ChatEnabledSwitch.Value;
            set
            {
                bool hasChanged = ChatEnabledSwitch.Value != value;

                ChatEnabledSwitch.Value = value;
                ChatEnabledSwitch.Save();

                if (hasChanged)
                {
                    MessageBox.Show(EMApplication.CurrentForm, BriveVik.Easymap.App.GlobalSettings_Resources.MsgChangeRestart, Application.ProductName,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private bool ShouldSerializeChatEnabled()
        {
            return ChatEnabledSwitch.IsValueUserSet;
        }

        private void ResetChatEnabled()
        {
            ChatEnabledSwitch.Reset();
        }

        /// <summary>
        /// Stored as an int where any non-zero value reads as true.
        /// </summary>
        [LTPropertyRes("BarrierenKartengrundlagenAuflisten", Order = 6)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool ShowBarrierenLtgs
        {
            get
            {
                return Registry.Default.ReadValue("Settings", "ShowBarrierLtgs", 0) != 0;
            }
            set
            {
                // An unchanged value returns early, so there is no registry write and no event is
                // raised.
                if (value == this.ShowBarrierenLtgs)
                {
                    return;
                }
                Registry.Default.WriteValue("Settings", "ShowBarrierLtgs", value ? 1 : 0);

                // The notification follows the same two-step pattern as MelraniaGeoPath: this
                // instance first, then Current if this is not the current instance.
                RaiseShowBarrierenLtgsChanged();
                if (!IsCurrentInstance)
                {
                    Current.RaiseShowBarrierenLtgsChanged();
                }
            }
        }

        private void RaiseShowBarrierenLtgsChanged()
        {
            if (ShowBarrierenLtgsChanged != null)
            {
                ShowBarrierenLtgsChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler ShowBarrierenLtgsChanged;

        /// <summary>
        /// Uses the value itself rather than the registry's user-set state, so only true counts as
        /// changed.
        /// </summary>
        private bool ShouldSerializeShowBarrierenLtgs()
        {
            return this.ShowBarrierenLtgs;
        }

        private void ResetShowBarrierenLtgs()
        {
            Registry.Default.ResetValue("Settings", "ShowBarrierLtgs");
        }

        /// <summary>
        /// The default is 10 entries.
        /// </summary>
        [LTPropertyRes("ZuletztVerwendeteKartenmappen", Order = 1)]
        [CategoryRes("Cat_Erweitert", 2)]
        public int MRUListCount
        {
            get
            {
                return Registry.Default.ReadValue("Settings", "MRUListCount", 10);
            }

            set
            {
                // Only 1 to 255 inclusive is accepted. For example, 0 or 256 throw before anything
                // is written, so the stored value stays unchanged.
                if (value < 1 || value > 255)
                {
                    throw new ArgumentOutOfRangeException();
                }
                Registry.Default.WriteValue("Settings", "MRUListCount", value);
            }
        }

        private bool ShouldSerializeMRUListCount()
        {
            return Registry.Default.IsValueUserSet("Settings", "MRUListCount");
        }

        private void ResetMRUListCount()
        {
            Registry.Default.ResetValue("Settings", "MRUListCount");
        }

        /// <summary>
        /// The value defaults to true. The setter persists it and then applies it to the running
        /// process through SetParallelComputing.
        /// </summary>
        [LTPropertyRes("UseElleMexParallelism", Order = 7)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool UseElleMexParallelism
        {
            get => Registry.Default.ReadValue("Settings", "UseElleMexParallelism", true);
            set
            {
                Registry.Default.WriteValue("Settings", "UseElleMexParallelism", value);

                SetParallelComputing(value);
            }
        }

        /// <summary>
        /// Copies one flag to three static switches used by different components. It does not touch
        /// the registry, so calling it alone changes only the current run.
        /// </summary>
        public void SetParallelComputing(bool value)
        {
            Config.UseParallelComputing = value;
            AssemblyGlobalProperties.AllowThreadedCalculations = value;
            MatchStatistik.AllowParallelCalculation = value;
        }

        private bool ShouldSerializeUseElleMexParallelism()
        {
            return Registry.Default.IsValueUserSet("Settings", "UseElleMexParallelism");
        }

        private void ResetUseElleMexParallelism()
        {
            Registry.Default.ResetValue("Settings", "UseElleMexParallelism");
        }

        [LTPropertyRes("UseAutoCompletion", Order = 8)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool UseAutoCompletion
        {
            // Defaults to true. The setter also applies the value immediately to
            // StdSearch.HandleAutoComplete.
            get => Registry.Default.ReadValue("Settings", "UseAutoCompletion", true);
            set
            {
                Registry.Default.WriteValue("Settings", "UseAutoCompletion", value);

                StdSearch.HandleAutoComplete = value;
            }
        }

        private bool ShouldSerializeUseAutoCompletion()
        {
            // Consistent with the default of true: only false counts as changed.
            return !UseAutoCompletion;
        }

        private void ResetUseAutoCompletion()
        {
            Registry.Default.ResetValue("Settings", "UseAutoCompletion");
        }

        /// <summary>
        /// The registry key "PublishMaxSize" differs from the property name, so reads, writes and
        /// resets must all use that key. The setter does no range check. The default is 209715200,
        /// displayed through SizeMBTypeConverter.
        /// </summary>
        [LTPropertyRes("PublishMaxWorkbookSize", Order = 9)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(SizeMBTypeConverter))]
        [ExtendedProperty]
        public int PublishMaxWorkbookSize
        {
            get => Registry.Default.ReadValue("Settings", "PublishMaxSize", 209715200);
            set => Registry.Default.WriteValue("Settings", "PublishMaxSize", value);
        }

        private bool ShouldSerializePublishMaxWorkbookSize()
        {
            return Registry.Default.IsValueUserSet("Settings", "PublishMaxSize");
        }

        private void ResetPublishMaxWorkbookSize()
        {
            Registry.Default.ResetValue("Settings", "PublishMaxSize");
        }

        /// <summary>
        /// Backed by a switch object that is saved on every assignment.
        /// </summary>
        [LTPropertyRes("LicenseCheckoutSendUsername", Order = 10)]
        [CategoryRes("Cat_Erweitert", 2)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        [ExtendedProperty]
        public bool LicenseCheckoutSendUsername
        {
            get => LicenseCheckoutSendUsernameSwitch.Value;
            set
            {
                LicenseCheckoutSendUsernameSwitch.Value = value;
                LicenseCheckoutSendUsernameSwitch.Save();
            }
        }

        private bool ShouldSerializeLicenseCheckoutSendUsername()
        {
            return LicenseCheckoutSendUsernameSwitch.IsValueUserSet;
        }

        private void ResetLicenseCheckoutSendUsername()
        {
            LicenseCheckoutSendUsernameSwitch.Reset();
        }

        /// <summary>
        /// Read-only; the getter returns the DeleteGeocoderCache resource text for display. The
        /// action itself lives in the editor type and in ResetAdditionalLayersSettings, which
        /// empties AdditionalLayerRegistry.
        /// </summary>
        [LTPropertyRes("AdditionalLayersSettings", Order = 5)]
        [CategoryRes("Cat_Meldungen", 1)]
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [Editor(typeof(DeleteTopoEbenenEinfuegenCacheEditor), typeof(UITypeEditor))]
        public string AdditionalLayersSettings
        {
            get
            {
                return BriveVik.Easymap.App.GlobalSettings_Resources.DeleteGeocoderCache;
            }
        }

        private void ResetAdditionalLayersSettings()
        {
            AdditionalLayerRegistry.Clear();
        }

        /// <summary>
        /// Always false, so this entry never counts as changed.
        /// </summary>
        private bool ShouldSerializeAdditionalLayersSettings()
        {
            return false;
        }

        /// <summary>
        /// Two static flags on separate command classes back this one value. The getter combines
        /// them into a TriState through ToTriState.
        /// </summary>
        [LTPropertyRes("ShowAutoUpgradeQuestion", Order = 6)]
        [CategoryRes("Cat_Meldungen", 1)]
        [GlobalSettingsTab(GlobalSettingsTabs.TabAllgemein)]
        [TypeConverter(typeof(TriStateConverter))]
        public TriState ShowAutoUpgradeQuestion
        {
            get
            {
                return CommandAnZoomautomatikAnpassen.ErneutNachfragen.ToTriState(CommandInhaltslegendenEinfuegen.ErneutNachfragen);
            }
            set
            {
                // TriState.Unknown is ignored, so neither flag is overwritten with a guessed
                // value.
                if (value == TriState.Unknown)
                {
                    return;
                }

                bool boolValue = value == TriState.True;

                // Each flag is compared with its own previous value. A single assignment can
                // therefore log zero, one or two telemetry entries.
                bool prevValue = CommandAnZoomautomatikAnpassen.ErneutNachfragen;
                CommandAnZoomautomatikAnpassen.ErneutNachfragen = boolValue;
                if (boolValue != prevValue)
                {
                    Services.Telemetry.LogAction("GlobalSettings", new Dictionary<string, string>() { { "ShowAutoUpgradeQuestion", value.ToString() } });
                }

                prevValue = CommandInhaltslegendenEinfuegen.ErneutNachfragen;
                CommandInhaltslegendenEinfuegen.ErneutNachfragen = boolValue;
                if (boolValue != prevValue)
                {
                    Services.Telemetry.LogAction("GlobalSettings", new Dictionary<string, string>() { { "ShowAutoUpgradeQuestion", value.ToString() } });
                }
            }
        }

        /// <summary>
        /// Counts as changed when either flag is user-set. ResetShowAutoUpgradeQuestion resets both
        /// flags.
        /// </summary>
        private bool ShouldSerializeShowAutoUpgradeQuestion()
        {
            return CommandAnZoomautomatikAnpassen.ShouldSerializeErneutNachfragen() || CommandInhaltslegendenEinfuegen.ShouldSerializeErneutNachfragen();
        }

        private void ResetShowAutoUpgradeQuestion()
        {
            CommandAnZoomautomatikAnpassen.ResetErneutNachfragen();
            CommandInhaltslegendenEinfuegen.ResetErneutNachfragen();
        }

        #endregion
        #region referenced properties

        /// <summary>
        /// Returns the static s_defControlFont, so every instance hands out the same Font object.
        /// </summary>
        public Font ControlFont => s_defControlFont;

        #endregion
    }
}
