/*
 * A user control that lets the user pick a data table, a key column in it and the structure level
 * to match against, while a match statistic shows how well the keys line up. Setting Document
 * fills the table list from the document's filtered data sources. Setting Struktur fills the level
 * list. Choosing a table fills the column list and preselects the best-matching column. Choosing a
 * column or a level recalculates the statistic. Each such change raises PropertyChanged with the
 * name of the affected property.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using System.Windows.Forms;

using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.App;
using BriveVik.Maps.Layout;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
using System.ComponentModel;
using UIDescriptors = BriveVik.Easymap.App.UIDescriptors;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs
{
	public partial class PanelAskAggregtatedTableSettings : UserControl
	{
		private IGeographicStructure m_struktur = null;
		private EMDocument m_doc = null;
		private bool m_bListPseudoNoTable = false;
		/// <summary>
		/// Stored separately from the checkbox so that InsertNumericOnly can still respect the
		/// setting when the checkbox's Visible value is unreliable.
		/// </summary>
		private bool m_bShowNumericOnly = true;

		public PanelAskAggregtatedTableSettings()
		{
			InitializeComponent();
		}

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Does nothing when there are no subscribers. The designer's Dispose clears the handler
		/// list.
		/// </summary>
		private void RaiseSettingsChanged(string property)
		{
			if(PropertyChanged == null)
			{
				return;
			}
			PropertyChangedEventArgs args = new PropertyChangedEventArgs(property);
			PropertyChanged(this, args);
		}

		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGeographicStructure Struktur
		{
			get
			{
                return m_struktur;
			}
			set
			{
				m_struktur = value;
				// FillStructures clears and rebuilds the level list and then selects a new level,
				// so any earlier StrukturFuerTabelle choice is lost.
				FillStructures();
                RaiseSettingsChanged("Struktur");
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGeographicStructure StrukturFuerTabelle
		{
			get
			{
                return cbAggregate.SelectedItem as IGeographicStructure;
			}
            set
            {
                // Only while the level panel is hidden is a missing value added to the list, so a
                // caller can still select a structure that FillStructures did not offer.
                if(!ShowStrukturFuerTabelle && value != null && !cbAggregate.Items.Contains(value))
                {
                    cbAggregate.Items.Add(value);
                }
                cbAggregate.SelectedItem = value;
            }
		}

		public bool ShowStrukturFuerTabelle
		{
			get
			{
				return panelAggregat.Visible;
			}
			set
			{
				// The visibility also decides how the StrukturFuerTabelle setter treats values
				// that are not yet in the list.
				panelAggregat.Visible = value;
                RaiseSettingsChanged("ShowStrukturFuerTabelle");
			}
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EMDocument Document
        {
            get
            {
                return m_doc;
            }
            set
            {
                m_doc = value;
                // Assigned before FillTables, so the recalculation below uses this document's
                // calculator.
                matchStatistik1.MatchCalculator = Document?.MatchCalculator;
                FillTables();
                RaiseSettingsChanged("Document");
            }
        }

        public bool ListPseudoNoTable
        {
            get
            {
                return m_bListPseudoNoTable;
            }
            set
            {
                // Refilling resets the table selection to the first entry.
                m_bListPseudoNoTable = value;
                FillTables();
                RaiseSettingsChanged("ListPseudoNoTable");
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string LabelKeyColumnText
		{
			get
			{
				return labelKeycolumn.Text;
			}
			set
			{
				labelKeycolumn.Text = value;
			}
		}

        /// <summary>
        /// An extra predicate that is applied after the built-in exclusions in FilterTable;
        /// returning false hides that source from the list.
        /// </summary>
        public Predicate<object> TableFilter { get; set; }

        /// <summary>
        /// A list entry with no table behind it; SelectedDataSource returns null for it and the
        /// panel treats that as "no table chosen".
        /// </summary>
        private class PseudoTable : LTComponent
        {
            public PseudoTable()
            {
                this.Caption = "(Nur Basisdaten einfügen)";
            }

            public static PseudoTable Instance = new PseudoTable();
        }

        /// <summary>
        /// Rejects structural data sources, aggregation structures and base-layer holders. It also
        /// rejects geographic layers whose logical layer is a dead-border, decoration, area-text or
        /// aggregation-base layer. Whatever survives must then pass TableFilter.
        /// </summary>
        private bool FilterTable(object ds)
        {
            if(ds is IAggregationStructuralDataSource)
            {
                return false;
            }
            if(ds is AggregationStructure)
            {
                return false;
            }
            if(ds is BaseLayerHolderComponent)
            {
                return false;
            }
            GeographicLayer gl = ds as GeographicLayer;
            if(gl != null)
            {
                if(gl.LogicalLayer is ILogicalDeadBorderLayer ||
                    gl.LogicalLayer is ILogicalDecorationLayer ||
                    gl.LogicalLayer is ILogicalAreatextLayer)
                {
                    return false;
                }
            }
            if(gl != null && gl.LogicalLayer is AggregationBaseLayer)
            {
                return false;
            }
            if(TableFilter != null && !TableFilter(ds))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lazy and re-evaluated on every enumeration. The pseudo entry comes first when enabled,
        /// and it is yielded even when there is no document.
        /// </summary>
        private IEnumerable<object> EnumDataSource
        {
            get
            {
                if(ListPseudoNoTable)
                {
                    yield return PseudoTable.Instance;
                }
                if(Document == null)
                {
                    yield break;
                }
                foreach(ILTComponent c in Document.ViewManager.DataSourcesSorted)
                {
                    if(!FilterTable(c))
                    {
                        continue;
                    }
                    yield return c;
                }
            }
        }

		public IEnumerable<object> AvailableTables
		{
			get
			{
                return this.EnumDataSource;
			}
		}

		/// <summary>
		/// With no document, the table list is left as it was. Because the first entry is selected,
		/// the panel starts on the pseudo entry whenever ListPseudoNoTable is on.
		/// </summary>
		private void FillTables()
		{
            if(Document == null)
            {
                return;
            }
			// Table
			this.cbTables.Descriptor = UIDescriptors.TableUIDescriptor.Default;
			this.cbTables.DataSource = EnumDataSource;

			// Enumerates the lazy source again to pick the first entry.
			this.cbTables.SelectedItem = this.cbTables.DataSource.Cast<object>().FirstOrDefault();
		}

		/// <summary>
		/// A structure that is not an AggregationStructure becomes the only entry. For an
		/// aggregation, this structure and all of its base layers, found recursively, are listed
		/// and its RootLayer is chosen. In both cases the statistic's target is set directly to
		/// that choice.
		/// </summary>
		private void FillStructures()
		{
			this.cbAggregate.Items.Clear();

            if(Struktur == null)
            {
                return;
            }

            AggregationStructure aggStruct =
                Struktur as AggregationStructure;
            if(aggStruct == null)
            {
                this.cbAggregate.Items.Add(Struktur);
                this.cbAggregate.SelectedItem = Struktur;
                matchStatistik1.TargetTable = Struktur;
                return;
            }

			// Rekursiv die Basisebenen bestimmen

			foreach (IGeographicStructure gs in StructuralTree.GetThisAndBaseLayersRecursive(aggStruct))
			{
				this.cbAggregate.Items.Add(gs);
			}

            cbAggregate.SelectedItem = aggStruct.RootLayer;
            matchStatistik1.TargetTable = aggStruct.RootLayer;
		}

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILTComponent SelectedDataSource
        {
            get
            {
                // Maps the pseudo entry to null, so callers cannot tell it apart from having no
                // selection at all.
                return this.cbTables.SelectedItem is PseudoTable ? null : this.cbTables.SelectedItem as ILTComponent;
            }
            set
            {
                this.cbTables.SelectedItem = value;
            }
        }

        /// <summary>
        /// Uses the selected item itself when it is a DataSourceBase. Otherwise, if it is an
        /// IListSource, it tries the list that IListSource returns. It gives null when neither
        /// applies.
        /// </summary>
        public BriveVik.Data.Common.DataSourceBase SelectedDataSourceAsDataSource
        {
            get
            {
                BriveVik.Data.Common.DataSourceBase ds = 
                    this.cbTables.SelectedItem as BriveVik.Data.Common.DataSourceBase;
                if(ds == null && cbTables.SelectedItem is IListSource)
                {
                    ds = (cbTables.SelectedItem as IListSource).GetList() as 
                        BriveVik.Data.Common.DataSourceBase;
                }
                return ds;
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedKeyColumnName
        {
            get
            {
                return UIHelper.GetSelectedColumnName(cbColumns);
            }
            set
            {
                UIHelper.SetSelectedColumnName(cbColumns, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool InsertNumericOnly 
        {
            get 
            {
                // Returns false whenever ShowNumericOnly was set to false, even if the hidden
                // checkbox is still checked.
                return m_bShowNumericOnly && checkBoxNurNumerische.Checked;
            }
            set
            {
                checkBoxNurNumerische.Checked = value;
            }
        }

        [DefaultValue(true)]
        public bool ShowNumericOnly
        {
            get
            {
                // WinForms reports Visible as false while the panel itself is not displayed, which
                // is why InsertNumericOnly relies on the stored flag instead.
                return checkBoxNurNumerische.Visible;
            }
            set
            {
                m_bShowNumericOnly = value;
                checkBoxNurNumerische.Visible = value;
            }
        }

		/// <summary>
		/// The level list depends only on whether a real table is chosen, not on this.Enabled.
		/// Every other input is also disabled when the panel is disabled.
		/// </summary>
		private void EnableControls()
		{
            bool pseudo = SelectedDataSource == null;
            matchStatistik1.Enabled = this.Enabled && !pseudo;
			cbColumns.Enabled = this.Enabled && !pseudo;
			cbAggregate.Enabled = !pseudo;
			labelKeycolumn.Enabled = cbColumns.Enabled;
			lblAggregat.Enabled = cbAggregate.Enabled;
            checkBoxNurNumerische.Enabled = this.Enabled && !pseudo;
		}

		/// <summary>
		/// For the pseudo entry, only the enabled states change and the event fires. The column
		/// list and the statistic keep their previous contents. For a real table, the statistic's
		/// source is set, the column list is filled with the visible convertible columns and the
		/// first one is selected. After that, the best match for the current level replaces it.
		/// </summary>
		private void cbTables_SelectedIndexChanged(object sender, EventArgs e)
		{
            bool pseudo = SelectedDataSource == null;
			EnableControls();
            if(pseudo)
            {
                RaiseSettingsChanged("SelectedDataSource");
                return;
            }
            matchStatistik1.SourceTable = SelectedDataSource;
			cbColumns.Descriptor = UIDescriptors.TableUIDescriptor.Default;

            if(SelectedDataSourceAsDataSource != null)
            {
                cbColumns.DataSource = SelectedDataSourceAsDataSource.VisibleConvertibleColumns();
                cbColumns.SelectedItem = cbColumns.DataSource.Cast<object>().FirstOrDefault();
            
			    UIHelper.SelectBestMatchingColumn(cbColumns, StrukturFuerTabelle);
            }

            RaiseSettingsChanged("SelectedDataSource");
		}

		/// <summary>
		/// A selection that is not a Column clears the source key name before the recalculation.
		/// </summary>
		private void cbColumns_SelectedIndexChanged(object sender, EventArgs e)
		{
			Column col = cbColumns.SelectedItem as Column;
			matchStatistik1.SourceKeyColumnName = col != null ? col.Name : null;
            matchStatistik1.CalcMatch();
            RaiseSettingsChanged("SelectedKeyColumnName");
		}

		/// <summary>
		/// A level change retargets and recalculates the statistic, then reselects the column that
		/// best matches the new level.
		/// </summary>
		private void cbAggregate_SelectedIndexChanged(object sender, EventArgs e)
		{
			matchStatistik1.TargetTable = StrukturFuerTabelle;
            matchStatistik1.CalcMatch();
			UIHelper.SelectBestMatchingColumn(cbColumns, StrukturFuerTabelle);

            RaiseSettingsChanged("StrukturFuerTabelle");
		}

        private void cbAggregate_TextRequested(object sender, object item, ref string text)
        {
            IGeographicStructure gs = item as IGeographicStructure;
            // Structures show their context entity name. Any other item falls back to ToString,
            // for example a structure added through StrukturFuerTabelle that does not implement
            // the interface.
            text = gs == null ? item.ToString() : gs.GetEntityName(EntityNameArgs.ContextInfo);
        }

        private void cbAggregate_ImageRequested(object sender, object item, Size preferredSize, out IImage image)
        {
            // Items that are not icon providers get no image. Icons are requested at the preferred
            // size against the combo's background color.
            image = null;
            IIconProvider prov = item as IIconProvider;
            if(prov != null)
            {
                image = prov.GetIcon(new IconProviderArgs(preferredSize, cbAggregate.BackColor.FromGDI(), WinformsFactory.Default));
            }
        }

        /// <summary>
        /// Only re-enabling recomputes the states. On disabling, the child controls already appear
        /// disabled through their parent.
        /// </summary>
        private void PanelAskAggregtatedTableSettings_EnabledChanged(object sender, EventArgs e)
        {
            if(Enabled)
            {
                EnableControls();
            }
        }
	}
}
