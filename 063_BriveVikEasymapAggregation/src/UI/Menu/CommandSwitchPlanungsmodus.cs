using System;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.UI.Menu
{
	/// <summary>
	/// Schaltet den Planungsmodus des Dokuments ein oder aus. Das Einschalten läuft über
	/// <see cref="AggregationDocWideProperties.ActivateAggregationOps"/> und damit über die Lizenzprüfung; ohne
	/// Erlaubnis bleibt der Modus aus.
	/// </summary>
	[System.ComponentModel.Category("00_Global")]
	public class CommandSwitchPlanungsmodus : XamlCommand
	{
		private readonly EMDocument m_doc;

		public CommandSwitchPlanungsmodus(EMDocument doc) : base(Command_Resources.CommandSwitchPlanungsmodusDesc)
		{
			m_doc = doc;
			this.Name = DefaultName;
			this.Text = Command_Resources.CommandSwitchPlanungsmodusDesc;
			this.ToolTipText = this.Text;
		}

		public static string DefaultName
		{
			get { return "CommandSwitchPlanungsmodus"; }
		}

		public EMDocument Document
		{
			get { return m_doc; }
		}

		private AggregationDocWideProperties DocWideProperties
		{
			get
			{
				var state = AggregationPluginState.GetAggregationPluginState(m_doc);
				return state == null ? null : state.DocumentWideProperties;
			}
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);
			var props = DocWideProperties;
			Checked = props != null && props.UsePlanungsmodus;
			// Ausschalten geht immer; Einschalten nur, wenn der Distriktmodus erlaubt ist.
			Enabled = props != null && (props.UsePlanungsmodus || AggregationPluginState.AllowDistrictMode(m_doc));
		}

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			var props = DocWideProperties;
			if (props == null)
				return;
			if (props.UsePlanungsmodus)
				props.DeactivateAggregationOps();
			else
				props.ActivateAggregationOps(m_doc, executeArgs == null ? null : executeArgs.GetParentWindow());
		}
	}
}
