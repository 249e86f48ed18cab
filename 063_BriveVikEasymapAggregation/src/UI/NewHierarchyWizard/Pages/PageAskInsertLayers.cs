/*
 * A wizard page that asks which maps and papers receive the new layers, whether tables are
 * created, and which data source is joined to them. OnEnterPage fills the controls from
 * CreationInfo and checks the highest-scoring entry in listViewKarten. OnExitPage writes the
 * choices back into CreationInfo. CheckEnableJoin and CheckEnableGroupBoxJoin run on entry and
 * from the two checkbox handlers. Together they keep cbJoinData and panelSachdaten enabled only
 * when the settings above them allow a join.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Providers.Properties;
using WC = BriveVik.WindowlessComponents;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using System.Linq;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;

namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
    public partial class PageAskInsertLayers : NewHierarchyWizardPage
    {
        public PageAskInsertLayers()
        {
            InitializeComponent();

            TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode, false);
            ShowFinish = true;

            // Hides tables that the parent wizard reports as temporary data sources from the join
            // panel's table list.
            panelSachdaten.TableFilter = FilterJoinableTable;

            ApplyAutoScaleModeFont(typeof(PageAskInsertLayers));
        }

        /// <summary>
        /// A layer belongs to a structure if its logical layer is that structure, or is an
        /// AggregationBaseLayer built on it. The null-conditional makes any other kind of layer
        /// fall through to false.
        /// </summary>
        private static bool BelongsTo(GeographicLayer gl, IGeographicStructure gs)
        {
            if (gl.LogicalLayer == gs)
                return true;

            if ((gl.LogicalLayer as AggregationBaseLayer)?.Structure == gs)
                return true;

            return false;
        }

        /// <summary>
        /// Linear search by reference on Tag; returns null when no item carries the component.
        /// </summary>
        private ListViewItem GetListViewItem(WindowlessComponent ga)
        {
            foreach (ListViewItem item in listViewKarten.Items)
                if (item.Tag == ga)
                    return item;
            return null;
        }

        private bool ContainsLayerWithRootStructure(GeographicArea ga)
        {
            if (ga == null)
                return false;
            // Layers are matched with BaseLayerComparer rather than by reference against the root
            // structure.
            foreach (GeographicLayer gl in LTComponentHelper.FindByType<GeographicLayer>(ga, false))
                if (BaseLayerComparer.Instance.Equals(gl.LogicalLayer, CreationInfo.RootStructure))
                    return true;
            return false;
        }

        /// <summary>
        /// Ranks list entries for preselection. For example, an area on the active page that holds
        /// the root structure and covers half its viewport scores 100 + 50 + 25 + 5 = 180. A paper
        /// on the active page scores 100. A tag that is not a component scores -1.
        /// </summary>
        int GetItemScore(object tag)
        {
            WindowlessComponent wc = tag as WindowlessComponent;
            if (wc == null)
                return -1;

            int score = 0;
            
            if (wc.IsChildOf(Document.ActivePage.MapContainer.Root))
                score += 100;

            GeographicArea ga = wc as GeographicArea;
            if (ga != null)
                score += 50;
            if (ContainsLayerWithRootStructure(ga))
                score += 25;

            // Adds tenths of the parent viewport covered by the area, truncated to an integer;
            // full coverage adds 10.
            if (ga != null)
                score += (int)(ga.Location.Area * 10 / ga.Parent.Viewport.Area);

            return score;
        }

        /// <summary>
        /// Checks at most one item and leaves other check marks as they are. An empty list checks
        /// nothing.
        /// </summary>
        private void PreselectBestMap()
        {
            ListViewItem bestListViewItem = null;
            int bestItemScore = -1;

            foreach(ListViewItem item in listViewKarten.Items)
            {
                int score = GetItemScore(item.Tag);
                // Using >= lets a later item win a tie, and an item scoring -1 can still be
                // chosen.
                if (score >= bestItemScore)
                {
                    bestItemScore = score;
                    bestListViewItem = item;
                }
            }

            if (bestListViewItem != null)
                bestListViewItem.Checked = true;
        }

        /// <summary>
        /// Lazily yields areas whose projection fits the root structure, and is re-evaluated on
        /// each enumeration.
        /// </summary>
        private IEnumerable<GeographicArea> CompatibleMaps
        {
            get
            {
                SpatialReference sr = null;

                try
                {
                    sr = this.CreationInfo.RootStructure.ProjectionSettings;
                }
                catch (Exception e1)
                {
                    // If reading the projection throws, the error is traced and sr stays null.
                    // Only areas without projection settings are then offered.
                    TraceHelper.TraceError(e1, true);
                }
                
                var gas = Document.NodeManager.FindByType<GeographicArea>(false);

                foreach(var ga in gas)
                {
                    if (sr == null)
                    {
                        if (ga.ProjectionSettings == null)
                            yield return ga;
                        
                        continue;
                    }

                    // When reprojection is allowed, every area qualifies regardless of its
                    // projection.
                    if (AssemblyGlobalProperties.AllowReprojectLayers)
                    {
                        yield return ga;
                        continue;
                    }

                    // Otherwise an area qualifies only if an affine transform exists from the root
                    // projection over its default viewport bounds.
                    var affineMatrix =
                        GeographicArea.GetProjectionAffineTransform(sr, ga.ProjectionSettings, ga.DefaultIntendedViewport.Bounds);

                    if (affineMatrix != null)
                        yield return ga;
                }
            }
        }

        private IEnumerable<Paper> Blaetter
        {
            get
            {
                return Document.NodeManager.FindByType<Paper>(false);
            }
        }

        private IEnumerable<ILTComponent> CompatibleMapsAndBlaetter
        {
            get
            {
                IEnumerable<ILTComponent> blattMaps = CompatibleMaps.Cast<ILTComponent>();
                IEnumerable<ILTComponent> blaetter = Blaetter.Cast<ILTComponent>();
                // Union drops entries that appear in both sequences.
                return blattMaps.Union(blaetter);
            }
        }

        private IGeographicStructure UltimateRootStructure
        {
            get
            {
                // For an aggregation structure, the table structure is its root layer rather than
                // the structure itself.
                var logicalStructure = CreationInfo.RootStructure as AggregationStructure;
                if(logicalStructure != null)
                {
                    return logicalStructure.RootLayer;
                }

                return CreationInfo.RootStructure;
            }
        }

        protected override void OnEnterPage()
        {
            base.OnEnterPage();

            // The descriptor must be set before the data source, so paper captions are formatted
            // with localizedTextNeuKarteAufXXX when items are built.
            listViewKarten.Descriptor = new PageAskInsertLayersDescriptor(localizedTextNeuKarteAufXXX.Value);
            listViewKarten.DataSource = this.CompatibleMapsAndBlaetter;

            PreselectBestMap();

            cbCreateTables.Checked = CreationInfo.CreateViews;

            CheckEnableJoin();
            // The join box starts checked only if tables are created and a join source was saved
            // earlier.
            cbJoinData.Checked = cbCreateTables.Checked && CreationInfo.JoinSachdaten != null;

            CheckEnableGroupBoxJoin();

            panelSachdaten.Document = Document;

            // Repeated after the panel receives the Document; the AvailableTables count from the
            // first call was taken before that.
            CheckEnableJoin();

            panelSachdaten.StrukturFuerTabelle = UltimateRootStructure;

            if (CreationInfo.JoinSachdaten != null)
                panelSachdaten.SelectedDataSource = CreationInfo.JoinSachdaten;

            if (CreationInfo.JoinSachdatenKeyColumn != null)
                panelSachdaten.SelectedKeyColumnName = CreationInfo.JoinSachdatenKeyColumn;

            panelSachdaten.InsertNumericOnly = CreationInfo.JoinOnlyNumericSachdaten;

            cbInsertMissingRootLayers.Checked = CreationInfo.InsertMissingRootLayers;

            if(CreationInfo.RootStructure is ILogicalLayer)
            {
                labelInsertMissingRootLayers.SetParameters(locTextGrundbausteinebene.Value);
            }
            else
            {
                labelInsertMissingRootLayers.SetParameters(locTextBausteinebenen.Value);
            }

            // Builds the key-column label from the singular entity name and the localized column
            // text, joined by ": ".
            panelSachdaten.LabelKeyColumnText =
                $"{panelSachdaten.StrukturFuerTabelle.GetEntityName(EntityNameArgs.Singular)}: {localizedTextNummerInSpalte.Value}";
        }

        /// <summary>
        /// Wraps the non-generic item collection so LINQ operators can be applied to it.
        /// </summary>
        public static IEnumerable<ListViewItem> ToEnumerable(ListView.ListViewItemCollection c)
        {
            foreach (ListViewItem item in c)
            {
                yield return item;
            }
        }

        protected override void OnExitPage(ExitPageModes m)
        {
            base.OnExitPage(m);
            // The list is cleared first, so it holds only the current selection: the names of
            // checked components, not the components themselves.
            CreationInfo.InsertIntoMaps.Clear();
            var items = ToEnumerable(listViewKarten.Items);
            var checkedItems = items.Where(item => item.Checked);
            var checkedMapList = checkedItems.Select(item => ((ILTComponent)item.Tag).Name);

            CreationInfo.InsertIntoMaps.AddRange(checkedMapList);

            CreationInfo.CreateViews = cbCreateTables.Checked;

            // Join settings are stored only when tables, the join box, a data source and a key
            // column are all present. Otherwise they are reset below, so no earlier join survives.
            if (CreationInfo.CreateViews && cbJoinData.Checked && panelSachdaten.SelectedDataSource != null && panelSachdaten.SelectedKeyColumnName != null)
            {
                CreationInfo.JoinSachdaten = panelSachdaten.SelectedDataSource;
                CreationInfo.JoinSachdatenKeyColumn = panelSachdaten.SelectedKeyColumnName;
                CreationInfo.JoinOnlyNumericSachdaten = panelSachdaten.InsertNumericOnly;
            }
            else
            {
                CreationInfo.JoinSachdaten = null;
                CreationInfo.JoinSachdatenKeyColumn = null;
                CreationInfo.JoinOnlyNumericSachdaten = false;
            }

            CreationInfo.InsertMissingRootLayers = this.cbInsertMissingRootLayers.Checked;
        }
        
        private void CheckEnableGroupBoxJoin()
        {
            panelSachdaten.Enabled = cbJoinData.Checked;
        }

        private void cbJoinData_CheckedChanged(object sender, EventArgs e)
        {
            CheckEnableGroupBoxJoin();
        }

        private void CheckEnableJoin()
        {
            // Disabling the join box also unchecks it, which through cbJoinData_CheckedChanged
            // disables panelSachdaten.
            cbJoinData.Enabled = cbCreateTables.Checked;
            if (!cbJoinData.Enabled)
                cbJoinData.Checked = false;

            // The box stays enabled only if the panel also lists at least one table. This check
            // does not clear its checked state.
            cbJoinData.Enabled &= panelSachdaten.AvailableTables.Count() > 0;
        }

        private void cbCreateTables_CheckedChanged(object sender, EventArgs e)
        {
            CheckEnableJoin();
        }

        /// <summary>
        /// Any object that is not a component, or not a temporary source, is accepted.
        /// </summary>
        bool FilterJoinableTable(object obj)
        {
            if (obj is ILTComponent c && this.ParentWizard.IsTemporaryDataSource(c))
                return false;
            return true;
        }
    }
}
