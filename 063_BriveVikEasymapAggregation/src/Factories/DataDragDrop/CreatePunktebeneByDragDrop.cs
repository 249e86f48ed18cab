using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals;
using System;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;
using BriveVik.Common.Graphics;
using System.Drawing;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard;
using BriveVik.Common;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Maps.Providers;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik;

namespace BriveVik.Easymap.Aggregation.Factories.DataDragDrop {
    // create new PoS hierarchies via data drag&drop

    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DataDragDrop_Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DataDragDrop_Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.Factories.DataDragDrop.DataDragDrop_Resources", typeof(DataDragDrop_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Distriktebene.
        /// </summary>
        internal static string Distriktebene {
            get {
                return ResourceManager.GetString("Distriktebene", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Gebietsorganisation.
        /// </summary>
        internal static string Gebietsorganisation {
            get {
                return ResourceManager.GetString("Gebietsorganisation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Punktebene.
        /// </summary>
        internal static string Punktebene {
            get {
                return ResourceManager.GetString("Punktebene", resourceCulture);
            }
        }
    }
}
namespace BriveVik.Easymap.Aggregation.Factories.DataDragDrop {
    internal abstract class FakeElementFactory : ElementFactory {

        public EMDocument Document {
            get;
            set;
        }

        public IGeocoderKopplungDefinition GeocoderDefinition {
            get;
            set;
        }

        public sealed override object Create(BriveVik.WindowlessComponents.WindowlessComponentFactory factory) {
            throw new NotImplementedException();
        }

        public sealed override bool CanInsertInto(BriveVik.WindowlessComponents.WindowlessContainer ce) {
            throw new NotImplementedException();
        }

        public sealed override bool Insert(BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce) {
            throw new NotImplementedException();
        }

        public sealed override bool Insert(BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.PointF Origin) {
            throw new NotImplementedException();
        }

        public sealed override bool Insert(BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF Rect) {
            throw new NotImplementedException();
        }

        public sealed override bool CreateAndInsert(BriveVik.WindowlessComponents.WindowlessContainer ce) {
            return CreateAndInsert(ce as GeographicArea);
        }

        internal abstract bool CreateAndInsert(GeographicArea ga);

        public sealed override bool CreateAndInsert(BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.PointF Origin) {
            return CreateAndInsert(ce as GeographicArea);
        }

        public sealed override bool CreateAndInsert(BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF par) {
            return CreateAndInsert(ce as GeographicArea);
        }

        public sealed override Type GetInnerType() {
            throw new NotImplementedException();
        }

        public sealed override object InnerObject {
            get;
            set;
        }

        protected void ShowEigenschaftenDelayed(IEnumerable<IGeographicStructure> createdStructures) {
            IGeographicStructure editObject = createdStructures.FirstOrDefault();
            if (editObject == null) {
                return;
            }
            Deferrer.EnqueueDeferredAction(async () => {
                EMCommandEditProperties cep = new EMCommandEditProperties(new object[] { editObject });
                cep.Document = Document;
                cep.PreserveOpenedPages = false;
                cep.Update(null);
                await cep.ExecuteAsync();
            });
        }

        protected IEnumerable<IGeographicStructure> SnapshotStructures() {
            return Document.AggregationStructureManager.Items.OfType<IGeographicStructure>().ToArray();
        }

        protected IEnumerable<IGeographicStructure> GetCreatedStructures(IEnumerable<IGeographicStructure> snapshot) {
            return Document.AggregationStructureManager.Items.OfType<IGeographicStructure>().Except(snapshot).ToArray();
        }
    }
}
namespace BriveVik.Easymap.Aggregation.Factories.DataDragDrop {

    internal class CommandKundenebeneEinfuegenWithGivenSettings : CommandKundenebeneEinfuegen {

        public CommandKundenebeneEinfuegenWithGivenSettings(EMDocument doc)
            : base(doc) {
        }


        public EMPointStructureFactory.InitProperties InitProperties {
            get;
            set;
        }

        internal override System.Windows.Forms.DialogResult AskSettings(BriveVik.Easymap.Aggregation.Factories.PointStructures.EMPointStructureFactory f, System.Windows.Forms.IWin32Window parentWindow) {
            f.Properties = InitProperties;
            return DialogResult.OK;
        }
    }

    internal class CreatePunktebeneByDragDrop : FakeElementFactory {

        public string KeyColumnName {
            get;
            set;
        }

        internal override bool CreateAndInsert(GeographicArea ga) {
            EMPointStructureFactory.InitProperties i = new EMPointStructureFactory.InitProperties();
            i.Geocoder = KopplungHelper.GetGeocoder(GeocoderDefinition);
            i.DataSourceProvider = GeocoderDefinition.DataSource;
            i.DataAccessMode = EMPointStructureFactory.InitProperties.DataAccessModes.CopyTable;
            if (ga != null) {
                i.InsertIntoMaps.Add(ga.Name);
            }
            i.SingularEntityName = StructureCaptionService.GetEntityName(EntityNameArgs.SingularPos, 100000);
            i.PluralEntityName = StructureCaptionService.GetEntityName(EntityNameArgs.PluralPos, 100000);
            i.KeyColumnName = KeyColumnName;
            i.NameColumnName = KeyColumnName;
            if (i.KeyColumnName == null) {
                return false;
            }

            CommandKundenebeneEinfuegenWithGivenSettings cpe = new CommandKundenebeneEinfuegenWithGivenSettings(Document);
            cpe.InitProperties = i;

            // Doing this before running the command saves us from having to count insertions.
            IEnumerable<IGeographicStructure> snapshot = SnapshotStructures();

            cpe.ExecuteAsync().AssertCompleted();
            ShowEigenschaftenDelayed(GetCreatedStructures(snapshot));
            return true;
        }
    }

    internal class CreatePunktebeneByDragDropStub : CreateGeographicStructureByDragDropStub, IIconProvider {

        public static CreatePunktebeneByDragDropStub Instance { get; private set; } = new CreatePunktebeneByDragDropStub();
        public override string Caption {
            get { return DataDragDrop_Resources.Punktebene; }
        }

        public override BriveVik.WindowlessComponents.Special.Special.ElementFactory CreateFactory(EMDocument docuemnt, IGeocoderKopplungDefinition kopplungDef, ILTComponent dataSource, IEnumerable<string> preselectedColumns) {
            if (preselectedColumns.IsEmpty()) {
                return null;
            }
            CreatePunktebeneByDragDrop fe = new CreatePunktebeneByDragDrop();
            fe.Document = docuemnt;
            fe.GeocoderDefinition = kopplungDef;
            fe.KeyColumnName = preselectedColumns.FirstOrDefault();
            return fe;
        }

        public static void Register() {
            CustomFakeFactories.Instance.Register(Instance);
        }




        public override RequiresKopplungDefinitionResults RequiresKopplungDefinition(EMDocument docuemnt, ILTComponent dataSource, IEnumerable<string> preselectedColumns) {
            IDataSource ds = dataSource.ToDataSource();
            if (ds == null) {
                return RequiresKopplungDefinitionResults.None;
            }
            return RequiresKopplungDefinitionResults.ShowOk;
        }

        protected override bool IsValidLayerInKopplungDefinition(GeographicLayer gl) {
            ILogicalLayer ll = gl?.LogicalLayer;
            if (ll == null) {
                return false;
            }
            if (ll is ILogicalDeadBorderLayer) {
                return false;
            }
            bool result =
                ll is ILogicalAreaLayer ||
                ll is ILogicalBorderLayer ||
                ll is ILogicalPointLayer;
            return result;
        }

        BriveVik.Drawing.IImage IIconProvider.GetIcon(IconProviderArgs args) {
            return XamlImageCache.Instance.GetBitmap(PointStructureCommand_Resources.PunktebeneNew, args.Size, args.BackColor);
        }



    }
}
namespace BriveVik.Easymap.Aggregation.Factories.DataDragDrop {

    internal class CreateStructureByDragDrop : FakeElementFactory {

        public string ReferenceToColumnName {
            get;
            set;
        }

        internal override bool CreateAndInsert(GeographicArea ga) {
            IGeographicStructure refStructure = null;
            string refDataSourceName = null;
            var md = GeocoderDefinition as MapBoundGeocoderDefinition;
            if (md == null) {
                return false;
            }
            refStructure = md.Layer.LogicalLayer;
            refDataSourceName = md.BoundColumn?.Name;

            if (refStructure == null || refDataSourceName == null) {
                return false;
            }

            StructureCommonCreationInfo sci = new StructureCommonCreationInfo();
            sci.RootStructure = refStructure;
            if (ga != null) {
                sci.InsertIntoMaps.Add(ga.Name);
            }

            StructureCreationInfo si = new StructureCreationInfo();
            si.ReferenceDataSource = GeocoderDefinition.DataSource?.ToDataSource() as BriveVik.Data.Common.DataSource;
            si.ReferenceFromColumn = refDataSourceName;
            si.ReferenceToColumn = ReferenceToColumnName;
            si.ExternalReferenceAccessMode = CreateSelectedRefTableCopyOps.CreateCopy;
            si.UseInternalReference = false;
            sci.StructureCreationInfos.Add(si);

            int level = sci.GetBaseHierarchyLevel();
            si.InitNames(level);

            CommandNeueDistrikthierarchieWithGivenSettings cndh = new CommandNeueDistrikthierarchieWithGivenSettings(Document);
            cndh.StructureCommonCreationInfo = sci;

            // Doing this before running the command saves us from having to count insertions.
            IEnumerable<IGeographicStructure> snapshot = SnapshotStructures();

            cndh.ExecuteAsync().AssertCompleted();
            ShowEigenschaftenDelayed(GetCreatedStructures(snapshot));
            return true;
        }
    }

    internal class CommandNeueDistrikthierarchieWithGivenSettings : CommandNeueDistrikthierarchie {

        public CommandNeueDistrikthierarchieWithGivenSettings(EMDocument doc)
            : base(doc) {
        }


        public StructureCommonCreationInfo StructureCommonCreationInfo {
            get;
            set;
        }

        internal override StructureCommonCreationInfo GetStructureCommonCreationInfo() {
            return StructureCommonCreationInfo;
        }

        internal override void CleanUp() {
            base.CleanUp();
        }
    }

    internal class CreateStructureByDragDropStub : CreateGeographicStructureByDragDropStub, IIconProvider {

        public static CreateStructureByDragDropStub Instance { get; private set; } = new CreateStructureByDragDropStub();
        public override string Caption {
            get { return DataDragDrop_Resources.Distriktebene; }
        }

        public override BriveVik.WindowlessComponents.Special.Special.ElementFactory CreateFactory(EMDocument docuemnt, IGeocoderKopplungDefinition kopplungDef, ILTComponent dataSource, IEnumerable<string> preselectedColumns) {
            if (preselectedColumns.IsEmpty()) {
                return null;
            }
            CreateStructureByDragDrop fe = new CreateStructureByDragDrop();
            fe.Document = docuemnt;
            fe.GeocoderDefinition = kopplungDef;
            fe.ReferenceToColumnName = preselectedColumns.FirstOrDefault();
            return fe;
        }

        public static void Register() {
            CustomFakeFactories.Instance.Register(Instance);
        }

        public override RequiresKopplungDefinitionResults RequiresKopplungDefinition(EMDocument docuemnt, ILTComponent dataSource, IEnumerable<string> preselectedColumns) {
            IDataSource ds = dataSource.ToDataSource();
            if (ds == null) {
                return RequiresKopplungDefinitionResults.None;
            }
            return RequiresKopplungDefinitionResults.ShowNext;
        }

        protected override bool IsValidLayerInKopplungDefinition(GeographicLayer gl) {
            return StructureCommonCreationInfoFactory.IsAllowedRootLayer(gl);
        }

        BriveVik.Drawing.IImage IIconProvider.GetIcon(IconProviderArgs args) {
            return XamlImageCache.Instance.GetBitmap(Commands.Command_Resources.GebietsstrukturNew, args.Size, args.BackColor);
        }
    }
}
