using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Charts;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Maps.Analysis;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents
{
	/// <summary>
	/// Inserts a single diagram of one diagram type for a given table and its columns (e.g. a
	/// table dropped on the page). CreateAvailableFactories offers one factory per registered
	/// diagram type.
	/// </summary>
	internal class PreselectedDiagramComponentFactory : EMElementFactory<EMDataSourceBoundDiagramComponent, DiagramControlUI>
	{
		/// <summary>
		/// One factory per diagram type of DiagramCollection.Availables.
		/// </summary>
		public static IEnumerable<PreselectedDiagramComponentFactory> CreateAvailableFactories(ILTComponent dataSource, IEnumerable<string> columnNames)
		{
			foreach (var kv in DiagramCollection.Availables)
			{
				// "Separator" entries are layout markers of the list, not diagram types.
				if (kv.Key.Equals("Separator") || kv.Value == null)
					continue;
				yield return new PreselectedDiagramComponentFactory
				{
					Caption = kv.Key,
					ChartType = kv.Value,
					PreselectedDataSource = dataSource,
					PreselectedColumns = columnNames?.ToArray(),
				};
			}
		}

		public string Caption { get; set; }

		/// <summary>
		/// Type of the chart (an IMultiChart) the diagram draws.
		/// </summary>
		public Type ChartType { get; set; }

		public ILTComponent PreselectedDataSource { get; set; }

		public IEnumerable<string> PreselectedColumns { get; set; }

		/// <summary>
		/// Opens the properties of the new diagram after it was inserted.
		/// </summary>
		public bool ShowPropertyWindow { get; set; }

		public override object Create(WindowlessComponentFactory factory)
		{
			var dia = base.Create(factory) as EMDataSourceBoundDiagramComponent;
			if (dia != null && ChartType != null)
				dia.MultiChart = (IMultiChart)Activator.CreateInstance(ChartType);
			return dia;
		}

		public override void Finish(object[] createdObjects)
		{
			base.Finish(createdObjects);
			if (createdObjects == null)
				return;
			foreach (object o in createdObjects)
			{
				var dia = o as EMDataSourceBoundDiagramComponent;
				if (dia == null)
					continue;
				if (PreselectedColumns != null)
					dia.DataColumnNames = PreselectedColumns.ToArray();
				if (PreselectedDataSource != null && Document != null)
				{
					var binding = new DiagramComponentDataSourceBinding(Document, dia, PreselectedDataSource);
					Document.DataBindingManager.Items.Add(binding);
					binding.Bind();
				}
				if (ShowPropertyWindow && Document != null)
				{
					var eep = new EMCommandEditProperties(new object[] { dia }, Document);
					eep.Update(new BriveVik.Common.CommandSupport.WinformsExecutionContext(Document.Form));
					eep.ExecuteAsync(new BriveVik.Common.CommandSupport.WinformsExecutionContext(Document.Form)).AssertCompleted();
				}
			}
		}

		public override string ToString()
		{
			return Caption ?? base.ToString();
		}
	}
}
