/*
 * Converts a data-source-bound diagram's multi-chart into another chart type. GetUmwandelnCommands
 * creates one command per destination type listed in DiagramCollection.Availables, and each
 * command takes its caption and icon from that type. On execution the chart is converted and
 * assigned back to the diagram, as one undo step when the document has an undo manager.
 */
using BriveVik.Charts;
using BriveVik.Charts.Conversion;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Reflection;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI.AnalyseLayer;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.DiagramComponentCommands
{
	[CommandOrdinal(40)]
	[CommandImportance(10)]
	public class CommandDiagrammComponentUmwandeln : XamlCommand
	{
		private Type m_destinationType;

		public static string GetCaption(Type destinationType)
		{
			// Uses the single-diagram text when the type has no static Caption string or it is
			// empty, then formats it into the convert resource text.
			string caption = StaticProperties.GetStaticPropertyValue(destinationType, "Caption") as string;
			if (string.IsNullOrEmpty(caption))
			{
				caption = CommonCommands.ControlUI_CommonCommands_Resources.Einzeldiagramm;
			}
			return string.Format(WindowlessComponents.ControlUI_WindowlessComponents_Resources.Umwandeln, caption);
		}

		public CommandDiagrammComponentUmwandeln(DataSourceBoundDiagramComponent diagram, EMDocument doc, Type destinationType)
			: base(GetCaption(destinationType))
		{
			this.Document = doc;
			Diagram = diagram;
			m_destinationType = destinationType;

			// Appending the destination type keeps the names of the commands created for one
			// diagram distinct.
			Name += "/" + m_destinationType.ToString();
		}

		protected override IImage InternalGetIconImage(IconProviderArgs args)
		{
			return TypeIconProviders.GetTypeIcon(m_destinationType, args);
		}

		public DataSourceBoundDiagramComponent Diagram
		{
			get;
			set;
		}

		public EMDocument Document
		{
			get;
			set;
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			Enabled = Diagram != null;
			Visible = Enabled;

		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			var converter = new ChartToChartConverter();
			// Both the current chart type and the destination type must be supported; otherwise a
			// message box is shown and the diagram is left unchanged.
			if (!converter.CanConvertFrom(Diagram.MultiChart.GetType())
				|| !converter.CanConvertTo(m_destinationType)
				)
			{
				System.Windows.Forms.MessageBox.Show(ControlUI_AnalyseLayer_Resources.UmwandlungNichtMoeglich);
				return;
			}
			converter.MaintainSizeForThisData = Diagram.ChartValues;
			IMultiChart mc = converter.ConvertTo(Diagram.MultiChart, m_destinationType) as IMultiChart;


			// The container opens before the assignment and closes after it, so the change lands
			// in one undo entry labeled with the command text and the diagram caption.
			if (Document?.UndoManager != null)
			{
				Document.UndoManager.BeginContainer(Text + " " + Diagram.Caption, null);
			}

			Diagram.MultiChart = mc;

			if (Document?.UndoManager != null)
			{
				Document.UndoManager.EndContainer();
			}
		}

		public static IEnumerable<CommandDiagrammComponentUmwandeln> GetUmwandelnCommands(BaseDiagramComponent dc, EMDocument doc)
		{
			// Only data-source-bound diagrams get commands; keys named "Separator" and entries
			// with a null type produce none.
			if (!(dc is DataSourceBoundDiagramComponent dbc)) yield break;

			Dictionary<string, Type> available = BriveVik.Maps.Analysis.DiagramCollection.Availables;
			foreach (var item in available)
			{
				if (item.Key.Equals("Separator"))
				{
					continue;
				}
				Type itemType = item.Value;
				if (itemType == null)
				{
					continue;
				}
				yield return new CommandDiagrammComponentUmwandeln(dbc, doc, itemType);
			}
		}
	}
}
