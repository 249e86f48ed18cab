/*
 * Builds a property dialog that shows a new district record for editing. The two shorter
 * constructors create a fresh record through CreateNewDistrictData and chain to the main
 * constructor, which stores the document and hands the record to the base PropertyDialog as its
 * SelectedObject. After editing, DistrictData reads the record back, and GetMakeBaseAssignmentTo
 * returns the segment that a location-type record is assigned to.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Common.Controls.Wizard;

using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Easymap.Aggregation.UI.Dialogs.EditableDistrictData;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Components;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs
{
	public class DlgAskNewDistrictProperties : PropertyDialog
	{
        private EMDocument m_doc = null;

		public DlgAskNewDistrictProperties(AggregationStructure ast, EMDocument document, IDistrictData dd) 
            : base()
		{
            this.Document = document;
			this.DistrictData = dd;
		}

		public DlgAskNewDistrictProperties(AggregationStructure ast, EMDocument document, bool queryLocationData) : 
            this(ast, document, CreateNewDistrictData(ast, queryLocationData))
		{
		}

		/// <summary>
		/// Queries location data by default, so a non-area structure gets the record variant that
		/// carries a position.
		/// </summary>
		public DlgAskNewDistrictProperties(AggregationStructure ast, EMDocument document) : this(ast, document, true)
		{
		}

        /// <summary>
        /// The key comes from NextKeyProposal when the structure is an
        /// EMAggregationStructureComponent, otherwise from NextFreeKey. Area aggregations get a
        /// plain EditableDistrictData. Every other structure type gets a location record, upgraded
        /// to the position variant when queryLocationData is true. That record is assigned to the
        /// first segment the DualReference lists under the new key, or null when there is none.
        /// </summary>
        private static IDistrictData CreateNewDistrictData(AggregationStructure ast, bool queryLocationData)
        {
            // Neuer Gebietsdatensatz

            IDistrictData dd = null;
            EMAggregationStructureComponent ag = ast as EMAggregationStructureComponent;
            object nextKeyProposal = ag == null ? ast.NextFreeKey : ag.NextKeyProposal;

            if (ast.StructureType == AggregationStructure.AggregationStructureTypes.AreaAggregation)
            {
                dd = new EditableDistrictData.EditableDistrictData(nextKeyProposal, ast);
            }
            else
            {
                EditableDistrictLocationData dldd = new EditableDistrictLocationData(nextKeyProposal, ast);
                if (queryLocationData)
                {
                    dldd = new EditableDistrictLocationDataWithPosition(nextKeyProposal, ast);
                }
                dldd._ZugeordnetZu = ast.DualReference.ContainedSegments(nextKeyProposal).Cast<object>().FirstOrDefault();

                dd = dldd;
            }
            // The name is derived from dd.Key after construction. The fill is requested with a
            // fresh random integer on each call.
            dd.Name = AggregationStructure.GetDefaultAggregateName(ast, dd.Key);
            dd.Fill = AggregationStructure.GetErrorAggregateFill(new Random().Next());

            return dd;
        }


		/// <summary>
		/// Switches every PageProperties page's property grid to NoSort, so properties keep their
		/// declared order instead of being sorted alphabetically.
		/// </summary>
		private void AfterSelect()
		{
			foreach (WizardPage item in this.Pages)
			{
				if(item is BriveVik.Common.Controls.Wizard.Special.PageProperties)
				{
					((BriveVik.Common.Controls.Wizard.Special.PageProperties)item).PropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
				}
			}
		}

		public IDistrictData DistrictData
		{
			get
			{
                // Yields null whenever the selected object is not an IDistrictData.
                return this.SelectedObject as IDistrictData;
			}
			set
			{
				this.SelectedObject = value;
			}
		}

		/// <summary>
		/// Returns null for area records, because only EditableDistrictLocationData carries an
		/// assignment.
		/// </summary>
		public object GetMakeBaseAssignmentTo()
		{
            if(this.DistrictData is EditableDistrictLocationData)
            {
                return ((EditableDistrictLocationData)this.DistrictData)._ZugeordnetZu;
            }
            return null;
		}

        public EMDocument Document
        {
            get
            {
                return m_doc;
            }
            set
            {
                m_doc = value;
            }
        }

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgAskNewDistrictProperties));
			this.SuspendLayout();
			// 
			// DlgAskNewDistrictProperties
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "DlgAskNewDistrictProperties";
			this.ResumeLayout(false);

		}
	}
}
