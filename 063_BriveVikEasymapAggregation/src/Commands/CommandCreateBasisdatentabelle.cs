/*
 * Creates a base-data table view for a geographic structure and leaves the undo history, document
 * properties and command settings ready for the next run. A BasisdatenViewFactoryProperties object
 * holds every option. The constructor and OnGeographicStructureChanged fill it, the Allow…
 * properties decide what ClearSettings may enable, and OnExecute hands it to a
 * BasisdatenViewFactory. Creation runs inside one undo container and can add a
 * deletion-propagation binding. A clone of the options is stored under the new view's name, and
 * afterwards ClearSettings resets the options. Subclasses can adjust the factory or cancel in
 * OnInitFactory, and can react to the finished view in OnAfterCreatedView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Collections;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Easymap.Aggregation.References;
using ExtensionMethods_Data_Common_Winforms = BriveVik.Data.Common.Winforms.ExtensionMethods;
using View = BriveVik.Data.Common.Views.View;

namespace BriveVik.Easymap.Aggregation.Commands
{
    [Category("12_Tabellen")]
    [BriveVik.Common.CommandSupport.CommandOrdinal(0)]
    internal class CommandCreateBasisdatentabelle : GeographicStructureCommand
    {
        private BasisdatenViewFactoryProperties m_properties = new BasisdatenViewFactoryProperties();
        public CommandCreateBasisdatentabelle(IGeographicStructure gs, EMDocument doc)
            : base(gs, doc, Command_Resources.CommandCreateBasisdatentabelleDesc)
        {
            // Defaults for a new command; ClearSettings replaces the assignment flags later with
            // the values the Allow… properties allow, but leaves InsertNameFarbe and
            // InsertDistriktZusatzdaten as they are.
            this.Properties.InsertZuordnungen = true;
            this.Properties.InsertZuordnungenRecursive = true;
            this.Properties.InsertUntereZuordnungen = true;
            this.Properties.InsertNameFarbe = true;
            this.Properties.InsertDistriktZusatzdaten = false;
            this.Properties.CreateGridView = true;
            this.Properties.InsertLoeschweitergabe = true;
            this.Properties.SetKoppelnMit(Document, DefaultKoppelnMit);
        }
        #region Overrides
        protected override string GetXamlImageContent()
        {
            return Command_Resources.NeueTabelle;
        }
        protected override void OnGeographicStructureChanged()
        {
            base.OnGeographicStructureChanged();
            // Keeps the options pointing at the current structure, because GetInitialCaption reads
            // the caption prefix from GetCreatedForStructure.
            Properties.SetCreatedForStructure(Document, GeographicStructure);
        }
        #endregion
        public BasisdatenViewFactoryProperties Properties
        {
            get { return m_properties; }
            set { m_properties = value; }
        }
        public bool AllowAddZuordnungen
        {
            get
            {
                bool blnFound = false;
                // Returns false as soon as any dependent structure with a reference uses
                // multi-assignment. Otherwise it returns true only if at least one such structure
                // has a reference, so an empty list gives false.
                foreach (AggregationStructure ast in StructuralTree.KeineStandorte(StructuralTree.GetDirectDependentLayers(GeographicStructure, Document.AggregationStructureManager.Strukturen)))
                {
                    if (ast != null && ast.Reference != null)
                    {
                        if (ast.Reference.UseMultiAssignment)
                            return false;
                        blnFound = true;
                    }
                }
                return blnFound;
            }
        }

        public bool AllowAddUntereZuordnungen
        {
            get
            {
                AggregationStructure ast = GeographicStructure as AggregationStructure;
                // True only when the structure is an AggregationStructure of type Untere; any
                // other IGeographicStructure gives false.
                return ast != null && ast.StructureType == AggregationStructure.AggregationStructureTypes.Untere;
            }
        }

        /// <summary>
        /// Builds the caption as the structure's caption followed by "+" and each Sachdaten table
        /// caption in order, e.g. "Kreise" with one table "Bevölkerung" gives "Kreise+Bevölkerung".
        /// Any exception while resolving captions yields null instead of an error.
        /// </summary>
        public string GetInitialCaption()
        {
            if (Properties == null)
                throw new InvalidOperationException("Properties == null");

            if (Document == null)
                throw new InvalidOperationException("Document == null");

            try
            {
                StringBuilder builder = new StringBuilder();

                builder.Append(Properties.GetCreatedForStructure(Document).Caption);

                foreach (BasisdatenViewFactoryProperties.SachdatenProperties sp in Properties.Sachdaten)
                {
                    builder.Append("+");
                    builder.Append(sp.GetSachdatenTable(Document).Caption);
                }

                return builder.ToString();

            }
            catch
            {
                return null;
            }
        }

        protected virtual void OnAfterCreatedView(IWin32Window parentWindow, View ds)
        {

        }

        protected virtual bool OnInitFactory(IWin32Window parentWindow, BasisdatenViewFactory f)
        {
            // The base implementation only passes the shared options to the factory; overrides
            // returning false make OnExecute stop before the undo container is opened.
            f.Properties = this.Properties;
            return true;
        }

        protected virtual void ClearSettings()
        {
            // InsertZuordnungenRecursive follows InsertZuordnungen, so recursion is never on
            // without the flat assignments. TableCaption goes back to null so the next run
            // computes a fresh caption.
            Properties.InsertZuordnungen = AllowAddZuordnungen;
            Properties.InsertZuordnungenRecursive = Properties.InsertZuordnungen;
            Properties.InsertUntereZuordnungen = AllowAddUntereZuordnungen;
            Properties.CreateGridView = true;
            Properties.InsertLoeschweitergabe = true;
            Properties.TableCaption = null;
            Properties.SetKoppelnMit(Document, DefaultKoppelnMit);
        }

        protected IEnumerable<GeographicLayer> KoppelbareLayer
        {
            get
            {
                return LayerFinder.GetLayersFor(GeographicStructure, Document);
            }
        }

        /// <summary>
        /// Picks the layer to couple with. The first layer is kept unless a later one lies on the
        /// active page's map container, and the first map layer found replaces a non-map first
        /// layer. Among map layers, an IAnalysisLayer is replaced by the next map layer, and a
        /// focused or selected map layer wins and ends the search. Example: A (not on map), B (map,
        /// analysis), C (map, plain) gives B after C's predecessor, then C. With no layers the
        /// result is null.
        /// </summary>
        public static GeographicLayer GetDefaultKoppelnMit(IGeographicStructure gs, EMDocument doc)
        {
            GeographicLayer layer = null;
            bool blnMapLayerFound = false;

            foreach (GeographicLayer geoLayer in LayerFinder.GetLayersFor(gs, doc))
            {
                if (layer == null)
                {
                    layer = geoLayer;
                    blnMapLayerFound = geoLayer.Control == doc.ActivePage.MapContainer;
                    // A first layer that is on the map and already focused or selected is taken at
                    // once.
                    if (blnMapLayerFound && (geoLayer.HasFocus || geoLayer.Selected))
                        break;
                }
                else if (geoLayer.Control == doc.ActivePage.MapContainer)
                {
                    if (!blnMapLayerFound)
                    {
                        blnMapLayerFound = true;
                        layer = geoLayer;
                    }
                    else
                    {
                        if (layer is IAnalysisLayer)
                            // Bevorzuge unklassifizierte Daten
                            layer = geoLayer;

                        if (geoLayer.HasFocus || geoLayer.Selected)
                        {
                            layer = geoLayer;
                            break;
                        }
                    }
                }
            }
            return layer;
        }

        protected GeographicLayer DefaultKoppelnMit
        {
            get
            {
                return GetDefaultKoppelnMit(GeographicStructure, Document);
            }
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (CancelExecution(executeArgs))
                return;

            // The factory and the stored clone below share this.Properties, so changes made in
            // OnInitFactory reach both.
            BasisdatenViewFactory f = new BasisdatenViewFactory(this.Properties, Document);
            if (!OnInitFactory(executeArgs.GetParentWindow(), f)) // Abbruch
                return;

            // Everything created from here to EndContainer forms one undo step; the finally block
            // closes it and resets the settings even when creation throws.
            Document.UndoManager.BeginContainer(SolidCaption, null);
            try
            {
                // Only fills in a caption the caller has not set; ClearSettings nulls it again
                // after every run.
                if (this.Properties.TableCaption == null)
                    this.Properties.TableCaption = GetInitialCaption();

                View ds = f.CreateDataSource();

                if (this.Properties.InsertLoeschweitergabe)
                {
                    ILTComponent gsc = GeographicStructure.ToLTComponent(Document);
                    // The binding is only created when the structure resolves to an ILTComponent;
                    // otherwise the view is made without deletion propagation.
                    if (gsc != null)
                    {
                        var binding = new BasisdatenViewLöschweitergabeBinding(Document, gsc, ds);
                        Document.CreateBinding(binding, binding.BindFrom, binding.BindTo, false, true);
                    }
                }

                // Props im Dokument ablegen, für spätere Reaktualisierungen
                try
                {
                    // Stores Properties.Clone() rather than the live object, which ClearSettings
                    // changes right after. The key combines the prefix with the view name, so each
                    // view keeps its own options. A failure here is traced and reported but does
                    // not stop the command.
                    Document.DocumentProperties["BasisdatenViewProps_" + ds.Name, (IXmlSerializable)Properties] = (IXmlSerializable)Properties.Clone();
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceAndReportError(ex, true);
                }

                OnAfterCreatedView(executeArgs.GetParentWindow(), ds);
            }
            finally
            {
                Document.UndoManager.EndContainer();
                ClearSettings();
            }
        }
    }
}
