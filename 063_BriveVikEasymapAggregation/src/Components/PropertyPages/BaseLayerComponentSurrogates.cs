/*
 * Exposes a geographic structure and its document to a property grid, together with the commands
 * that can act on the structure. The constructor fills the command list only when a document is
 * given. It then sets the caption to the structure's plural name, hooks command refreshing, and
 * points the distance-matrix entry at the structure's logical layer. The name, key-length and
 * count properties read straight from the structure. The map-source properties go through a
 * surrogate that is built anew from the logical layer each time it is read. They fall back to
 * empty, zero or null when no logical layer can be found.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.UI;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.MELRANIA;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using UITypeDescriptor = BriveVik.Common.UIElements.UITypeDescriptor;

namespace BriveVik.Easymap.Aggregation.Components.PropertyPages
{
    [DefaultResourceClass(typeof(PropertyPages_Resources))]
    internal class BaseLayerComponentSurrogates
        : LTComponent, ICommandSupport
    {
        #region Fields

        private readonly IGeographicStructure m_gsRoot;
        private readonly EMDocument m_doc;

        #endregion Fields

        #region C'Tors

        /// <summary>
        /// A static constructor runs once per type, before the first instance is created or any
        /// static member is used, so registration happens ahead of any property lookup.
        /// </summary>
        static BaseLayerComponentSurrogates()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(BaseLayerComponentSurrogates));
        }

        #endregion C'Tors

        #region Properties

        /// <summary>
        /// Field initializers run before the constructor body, so the collection already exists
        /// when InsertRootLayerCommands adds to it.
        /// </summary>
        private readonly CommandCollection m_commands = new CommandCollection();

        [CategoryRes("ZusatzdateienFuerOptimierung", 1)]
        [LtNestedObject]
        public DistanceMatrixDummy DistanceMatrices { get; set; } = new DistanceMatrixDummy();

        #endregion Properties

        #region C'Tors

        /// <summary>
        /// gsRoot must not be null, because the caption line dereferences it. doc may be null, in
        /// which case the command list stays empty.
        /// </summary>
        public BaseLayerComponentSurrogates(IGeographicStructure gsRoot, EMDocument doc)
        {
            m_gsRoot = gsRoot;
            m_doc = doc;

            InsertRootLayerCommands();

            Caption = gsRoot.GetEntityName(EntityNameArgs.SystematicPlural);
            // Subscribing after the commands are inserted means every handler call walks the full,
            // fixed list.
            Commands.UpdateCommands += Commands_UpdateCommands;
            // This runs last because it needs m_gsRoot, which is set above.
            AddDistanceMatrixProperties();
        }

        #endregion C'Tors

        #region Public Methods

        public CommandCollection Commands => m_commands;

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Without a document no commands are created, and table association is skipped as well.
        /// </summary>
        private void InsertRootLayerCommands()
        {
            if (m_doc == null)
            {
                return;
            }

            m_commands.Add(new CommandCreateAggregatedTable(m_gsRoot, m_doc));
            m_commands.Add(new CommandZuordnungVergleichen(m_gsRoot, m_doc));
            m_commands.Add(new CommandVollstaendigeZuordnungErzeugen(m_gsRoot, m_doc));

            // The `as` cast yields null when the root is not itself a logical layer. Unlike the
            // surrogate getter below, there is no fallback to a holder's layer here.
            CommandTabelleHervorheben.AutoAssociateTables(m_doc, m_gsRoot as ILogicalLayer, this);

            m_commands.Add(new CommandZuordnungenNachObenFreigeben(m_gsRoot, m_doc));
            m_commands.Add(new CommandZuordnungenNachObenSperren(m_gsRoot, m_doc));

            m_commands.Add(new CommandEditStructure(m_gsRoot, m_doc));
        }

        /// <summary>
        /// Each command refreshes its state against the document's form, or against null when there
        /// is no document.
        /// </summary>
        private void Commands_UpdateCommands(object sender, EventArgs e)
        {
            foreach (var cmd in m_commands)
            {
                cmd.Update(m_doc?.Form);
            }
        }

        #endregion Private Methods

        #region Properties

        [CategoryRes("Bezeichnung", 2)]
        [LTPropertyRes("BezeichnungSingular", Order = 11)]
        public string NameSingular => m_gsRoot.GetEntityName(EntityNameArgs.SystematicSingular);

        [CategoryRes("Bezeichnung", 2)]
        [LTPropertyRes("BezeichnungPlural", Order = 11)]
        public string NamePlural => m_gsRoot.GetEntityName(EntityNameArgs.SystematicPlural);

        /// <summary>
        /// Reports the length of the longest key in the structure, as computed by GetLongestKey.
        /// </summary>
        [CategoryRes("Schluesselsystematik", 5)]
        [LTPropertyRes("Schluessellaenge", Order = 11)]
        public int Schluessellaenge => m_gsRoot.GetLongestKey();

        /// <summary>
        /// Element counts are unsigned, so the value is never negative.
        /// </summary>
        [CategoryRes("Statistik", 4)]
        [LTPropertyRes("AnzahlBausteine", Order = 11)]
        public uint StatBausteinCount => m_gsRoot.Elements.Count;

        /// <summary>
        /// Finds the logical layer in one of two ways: the structure itself when it implements
        /// ILogicalLayer, otherwise the layer of a BaseLayerHolderComponent. When neither applies
        /// the result is null. Every read builds a new host control, GeographicLayer and surrogate,
        /// so properties that read this more than once create more than one.
        /// </summary>
        private GeographicLayerSurrogateAllgemein GeographicLayerSurrogateAllgemein
        {
            get
            {
                var logicalLayer = m_gsRoot as ILogicalLayer;
                if (logicalLayer == null)
                {
                    var holder = m_gsRoot as BaseLayerHolderComponent;
                    if (holder != null)
                    {
                        logicalLayer = holder.LogicalLayer;
                    }
                }

                if (logicalLayer == null)
                {
                    return null;
                }

                var host = new WindowlessHostControl();
                var geographicLayer = new GeographicLayer(logicalLayer);
                // The layer is attached under the host's root before the surrogate wraps it.
                host.Root.AddChild(geographicLayer);

                return new GeographicLayerSurrogateAllgemein(geographicLayer);
            }
        }
        /// <summary>
        /// Serves as the display condition for the source properties below. It is 0 when no logical
        /// layer is available.
        /// </summary>
        public int ShowMapSource => GeographicLayerSurrogateAllgemein?.ShowMapSource ?? 0;

        [CategoryRes("Quelle", 6)]
        [LTPropertyRes("Kartengrundlage_Datei", Condition = "ShowMapSource", Order = 20)]
        public string PhysicalFileMapSource => GeographicLayerSurrogateAllgemein?.PhysicalFileMapSource ?? string.Empty;

        [CategoryRes("Quelle", 6)]
        [LTPropertyRes("Kartengrundlage", Condition = "ShowMapSource", Order = 21)]
        public string PhysicalMapDescription
        {
            get
            {
                // The null check builds one surrogate, and each later read of the property builds
                // another.
                if (GeographicLayerSurrogateAllgemein == null)
                {
                    return string.Empty;
                }

                // The caption comes from the default structural descriptor applied to the logical
                // layer, with an empty size.
                var desc = BriveVik.Maps.Aggregation.UI.UITypeDescriptor.StructuralUIDescriptor.Default;
                var caption = desc.GetTypeDescription(GeographicLayerSurrogateAllgemein.LogicalLayer, null, default(Drawing.Size), false);
                if (caption == null)
                {
                    return string.Empty;
                }

                // SkipCategoriesHint is cleared before FullCaption is read, so the caption is
                // taken with that hint at 0.
                caption.SkipCategoriesHint = 0;
                return caption.FullCaption;
            }
        }

        [CategoryRes("Quelle", 6)]
        [LTPropertyRes("Koordinatensystem", Order = 22, Condition = "ShowMapSource")]
        [TypeConverter(typeof(ProjectionConverter))]
        public SpatialReference CoordinateSystem
        {
            get
            {
                // Returns null when there is no surrogate or when its LogicalLayer is null.
                if (GeographicLayerSurrogateAllgemein?.LogicalLayer == null)
                {
                    return null;
                }

                var spatRef = GeographicLayerSurrogateAllgemein.LogicalLayer.ProjectionSettings;
                return spatRef;
            }
        }

        public int ShowMapLayer => GeographicLayerSurrogateAllgemein?.ShowMapLayer ?? 0;

        [CategoryRes("Quelle", 6)]
        [LTPropertyRes("Gebietsebene", Condition = "ShowMapSource", Order = 30)]
        public string PhysicalMapLayer => GeographicLayerSurrogateAllgemein?.LogicalLayer.GetEntityName(EntityNameArgs.SystematicPlural) ?? string.Empty;

        /// <summary>
        /// Unlike the other source strings, this yields null rather than an empty string when the
        /// layer does not implement IBarrierProvider.
        /// </summary>
        [CategoryRes("ZusatzdateienFuerOptimierung", 1)]
        [LTPropertyRes("Barrieren", Condition = "ShowMapSource", Order = 31)]
        public string Barrierendatei => (GeographicLayerSurrogateAllgemein?.LogicalLayer as IBarrierProvider)?.GetDescription();

        /// <summary>
        /// A structure that is neither a logical layer nor a holder leaves the distance matrices
        /// without a structure.
        /// </summary>
        private void AddDistanceMatrixProperties()
        {
            // The surrogate is read once into a local, so only one host and layer are built here.
            var surrogate = GeographicLayerSurrogateAllgemein;
            if (surrogate == null)
            {
                return;
            }

            DistanceMatrices.Struktur = surrogate.LogicalLayer;
        }

        #endregion Properties
    }
}
