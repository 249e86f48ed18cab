/*
 * Backs the property page of an aggregation structure, editing local copies of its settings until
 * Commit applies them. The constructor snapshots the multi-assignment flag, whether keys are
 * hierarchical, and the key schema. The grid's setters change only these copies, and a
 * multi-assignment change must first pass the command's check and the user's confirmation. Commit
 * writes the copies back through commands and then re-reads the stored state. HasModifications
 * compares the copies against the structure's current state, which tells the host whether a commit
 * is still pending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.UIElements;
using BriveVik.Data;
using BriveVik.Drawing.Design;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.AggregateData;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.DataManager.FormatSettings;
using BriveVik.Easymap.App.Doc;
using BriveVik.Data.Common.TypeEditors;
using BriveVik.Data.Aggregation;
using BriveVik.Data.FormatSettings;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    public abstract class EMAggregationStructureSurrogateBase
        : ICommitablePage
    {
        #region Static Methods

        /// <summary>
        /// NameAndAddress structures get EMAggregationStructureSurrogate, and every other structure
        /// type gets the locations surrogate.
        /// </summary>
        public static EMAggregationStructureSurrogateBase CreateFor(EMAggregationStructureComponent struktur, bool allowDelayedStatistik)
        {
            if (struktur.StructureType == AggregationStructure.AggregationStructureTypes.NameAndAddress)
            {
                return new EMAggregationStructureSurrogate(struktur, allowDelayedStatistik);
            }

            return new EMAggregationStructureLocationsSurrogate(struktur, allowDelayedStatistik);
        }

        /// <summary>
        /// This overload always allows delayed statistics.
        /// </summary>
        public static EMAggregationStructureSurrogateBase CreateFor(EMAggregationStructureComponent struktur) => CreateFor(struktur, true);

        #endregion Static Methods

        #region C'Tors

        static EMAggregationStructureSurrogateBase()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(EMAggregationStructureSurrogateBase));
        }

        protected bool m_allowDelayedStatistik = true;

        /// <summary>
        /// struktur and its Reference must be non-null, since the multi-assignment flag and the
        /// key-hierarchy flag are both read from them here.
        /// </summary>
        protected EMAggregationStructureSurrogateBase(EMAggregationStructureComponent struktur, bool allowDelayedStatistik)
        {
            m_struktur = struktur;
            m_allowDelayedStatistik = allowDelayedStatistik;
            var reference = m_struktur?.Reference;
            m_bUseMehrfachzuordnung = reference.UseMultiAssignment;
            m_bIsKeyHierarchisch = m_struktur.IsKeyHierarchisch;
            InitKeySchema();
        }

        #endregion C'Tors

        #region Fields

        protected EMAggregationStructureComponent m_struktur;
        protected bool m_bIsKeyHierarchisch;
        private bool m_bUseMehrfachzuordnung;
        private IKeySchema m_keySchema;

        #endregion Fields

        #region Properties

        public abstract string NameSingular { get; set; }
        public abstract string NamePlural { get; set; }
        public abstract string BaseTable { get; }
        protected EMDocument Document => m_struktur.Document;
        /// <summary>
        /// This is assigned from outside. While it is null, DependentTables shows an empty string.
        /// </summary>
        public IEnumerable<AggregationStructure> AllStructures { get; set; }

        [CategoryRes("Bezeichnung", 6)]
        [LTPropertyRes("Ebene", Order = 10)]
        public string Caption
        {
            get { return m_struktur.Caption; }
            // A null or empty caption is ignored, so the previous caption stays.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                m_struktur.Caption = value;
            }
        }

        /// <summary>
        /// True when at least one direct dependent layer is left after KeineStandorte filters the
        /// list.
        /// </summary>
        private bool ShowDependentTables
        {
            get
            {
                return
                    m_struktur.GetDirectDependentLayers(AllStructures).KeineStandorte().Count() >
                    0;
            }
        }

        [CategoryRes("Struktur", 5)]
        [LTPropertyRes("UebergeordneteEbene", Order = 10, Condition = "ShowDependentTables")]
        public string DependentTables
        {
            get
            {
                if (AllStructures == null)
                {
                    return string.Empty;
                }

                // The filtered layers are handed to SeparatedList.Calc as a non-generic sequence.
                // A null result is shown as an empty string.
                var sep = new SeparatedList();
                var res =
                    sep.Calc(
                        m_struktur.GetDirectDependentLayers(AllStructures).KeineStandorte() as
                            System.Collections.IEnumerable);
                return res?.ToString() ?? string.Empty;
            }
        }

        protected bool IsKeyHierarchisch => m_bIsKeyHierarchisch;

        /// <summary>
        /// Yields 0 for a hierarchical key whose base layer is not an AggregationStructure. It
        /// yields 2 when the change command is missing or would not be allowed to toggle the
        /// setting, and 1 otherwise.
        /// </summary>
        protected int ShowMehrfachzuordnungErlaubt
        {
            get
            {
                if (IsKeyHierarchisch && !(m_struktur.BaseLayer is AggregationStructure))
                {
                    return 0;
                }

                var cmd =
                    m_struktur.Commands[CommandUseMehrfachzuordnungAendern.DefaultName] as
                        CommandUseMehrfachzuordnungAendern;
                if (cmd == null)
                {
                    return 2;
                }

                // The probe sets the command's target to the opposite of the current value. The
                // setter and ApplyUseMehrfachzuordnung both set the target again before they use
                // the command.
                cmd.NewUseMehrfachzuordnung = !MehrfachzuordnungErlaubt;
                string reasonMessage = null;
                if (!cmd.CheckExecutionAllowed(ref reasonMessage))
                {
                    return 2;
                }

                return 1;
            }
        }

        [CategoryRes("Struktur", 5)]
        [LTPropertyRes("Mehrfachzuordnung", Order = 10, Condition = "ShowMehrfachzuordnungErlaubt")]
        [TypeConverter(typeof(BoolAllowTypeConverter))]
        [RedundantProperty]
        [RefreshProperties(RefreshProperties.All)]
        public bool MehrfachzuordnungErlaubt
        {
            get
            {
                return m_bUseMehrfachzuordnung;
            }
            // Only the local copy changes, and only after CheckExecutionAllowed passes and the
            // user confirms in AskExecute. The command itself runs later, in Commit. When the
            // check fails, any reason message is shown and the value stays as it was.
            set
            {
                var cmd =
                    m_struktur.Commands[CommandUseMehrfachzuordnungAendern.DefaultName] as
                        CommandUseMehrfachzuordnungAendern;
                if (cmd == null)
                {
                    return;
                }

                cmd.NewUseMehrfachzuordnung = value;
                string reasonMessage = null;
                if (!cmd.CheckExecutionAllowed(ref reasonMessage))
                {
                    if (reasonMessage != null)
                    {
                        MessageBox.Show(reasonMessage);
                    }

                    return;
                }

                if (!cmd.AskExecute(Document.MainForm))
                {
                    return;
                }

                m_bUseMehrfachzuordnung = value;
            }
        }

        /// <summary>
        /// Skips the work when there is no command or when the local copy already matches the
        /// reference. It also skips when the command, once updated, reports itself disabled.
        /// </summary>
        private void ApplyUseMehrfachzuordnung(IExecutionContext executionContext)
        {
            var cmd =
                m_struktur.Commands[CommandUseMehrfachzuordnungAendern.DefaultName] as
                    CommandUseMehrfachzuordnungAendern;
            if (cmd == null || m_bUseMehrfachzuordnung == m_struktur.Reference.UseMultiAssignment)
            {
                return;
            }

            cmd.NewUseMehrfachzuordnung = m_bUseMehrfachzuordnung;
            cmd.Update();
            if (!cmd.Enabled)
            {
                return;
            }

            cmd.ExecuteAsync(executionContext).AssertCompleted();
            // Reading the flag back from the reference makes the copy match the stored state, so
            // HasModifications reports no difference after a commit.
            m_bUseMehrfachzuordnung = m_struktur.Reference.UseMultiAssignment;
        }

        private bool IsKeyFrei => !IsKeyHierarchisch;

        /// <summary>
        /// Offered only for free keys whose district store allows property changes and whose
        /// reference exists and can be modified.
        /// </summary>
        private bool ShowUseFormatierteGebietsnummern
        {
            get
            {
                return IsKeyFrei && m_struktur?.DistrictPropertyStore != null &&
                       m_struktur.DistrictPropertyStore.CanModify(DistrictMetadataCategories.Properties) &&
                       m_struktur.Reference != null && m_struktur.CanModifyReference;
            }
        }

        [CategoryRes("Nummernformat", 3)]
        [LTPropertyRes("EinheitlicheLaenge", Condition = "ShowUseFormatierteGebietsnummern", Order = 13)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(BoolDefaultTypeConverter))]
        public bool UseFormatierteGebietsnummern
        {
            // Formatted numbering is considered on exactly when a key schema is present.
            get
            {
                return m_keySchema != null;
            }

            set
            {
                if (value == UseFormatierteGebietsnummern)
                {
                    return;
                }

                if (!value)
                {
                    m_keySchema = null;
                    return;
                }

                // The digit count is the length of the longest key text among the elements. For
                // example, keys 7, 123 and 45 give 3. A result of 0 is raised to 1.
                var format = new EMNummerFormatSetting
                {
                    Stellen = m_struktur.Elements.Cast<ILayerElement>().LongestTextLen(k => k.Key?.ToString()),
                };
                format.Stellen = Math.Max(1, format.Stellen);

                m_keySchema = new TypeConverterKeySchema
                {
                    KeySchemaConverter = format,
                };
            }
        }

        private bool ShowFormatSettingProperties => IsKeyFrei && UseFormatierteGebietsnummern;

        [CategoryRes("Nummernformat", 3)]
        [LTPropertyRes("AnzahlStellen", Condition = "ShowFormatSettingProperties", Order = 14)]
        [Editor(typeof(FormatSettingTypeEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(ExtFormatSettingsConverter))]
        [RedundantProperty]
        [RefreshProperties(RefreshProperties.All)]
        public IFormatSetting FormatSettingProperties
        {
            // The grid receives a clone, so edits to it do not reach the stored schema until the
            // property is set again.
            get
            {
                var conv = m_keySchema as TypeConverterKeySchema;
                if (conv == null)
                {
                    return null;
                }

                var settings = conv.KeySchemaConverter as IFormatSetting;
                return (IFormatSetting)settings.Clone();
            }

            set
            {
                if (ReferenceEquals(FormatSettingProperties, value))
                {
                    return;
                }

                // The schema is cloned before it is changed. Without this, the object loaded by
                // InitKeySchema, which is the provider's own schema, would be edited in place, and
                // the Equals check in HasModifications could no longer see the change.
                if (m_keySchema is ICloneable)
                {
                    m_keySchema = (IKeySchema)(m_keySchema as ICloneable).Clone();
                }

                var conv = m_keySchema as TypeConverterKeySchema;
                if (conv == null)
                {
                    return;
                }

                // Only format settings that are also TypeConverters are accepted. Any other value
                // leaves the converter unchanged.
                if (!(value is System.ComponentModel.TypeConverter))
                {
                    return;
                }

                conv.KeySchemaConverter = value.Clone() as System.ComponentModel.TypeConverter;
            }
        }

        /// <summary>
        /// The schema is null when the district store is not a DataSourceBasedDistrictDataProvider,
        /// which turns formatted numbering off.
        /// </summary>
        private void InitKeySchema()
        {
            var data = m_struktur?.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
            m_keySchema = data?.KeySchema;
        }

        /// <summary>
        /// The command is built on every commit, whether or not the schema changed. It is skipped
        /// only when it reports itself disabled. Reloading afterwards syncs the copy with what the
        /// provider now holds.
        /// </summary>
        private void ApplyKeySchema()
        {
            var cmd = new CommandSchluesselformatierungAendern(m_struktur, Document)
            {
                NewKeySchema = m_keySchema,
            };
            cmd.Update();
            if (!cmd.Enabled)
            {
                return;
            }

            cmd.ExecuteAsync(null).AssertCompleted();
            InitKeySchema();
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The multi-assignment change is applied before the key schema. The method returns true no
        /// matter whether either command ran.
        /// </summary>
        public virtual bool Commit()
        {
            ApplyUseMehrfachzuordnung(null);
            ApplyKeySchema();
            return true;
        }

        bool ICommitablePage.HasModifications()
        {
            if (m_bUseMehrfachzuordnung != m_struktur.Reference.UseMultiAssignment)
            {
                return true;
            }

            // m_bIsKeyHierarchisch is protected, so a derived page can change it, and that change
            // counts as a modification.
            if (m_bIsKeyHierarchisch != m_struktur.IsKeyHierarchisch)
            {
                return true;
            }

            var dataProvider = m_struktur?.DistrictPropertyStore as DataSourceBasedDistrictDataProvider;
            // The schema is compared only when the store is a data-source provider. Equals also
            // handles the case where either side is null.
            if (dataProvider != null && !Equals(dataProvider.KeySchema, m_keySchema))
            {
                return true;
            }

            return false;
        }

        public event EventHandler HasModificationsChanged;

        #endregion Methods
    }
}
