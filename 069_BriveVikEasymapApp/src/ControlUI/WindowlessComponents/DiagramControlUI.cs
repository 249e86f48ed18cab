/*
 * Binds a diagram component to its UI wrapper by adding commands to the component's own command
 * list and wiring header scripting to it. When the bound object is not a BaseDiagramComponent,
 * only the base binding runs and nothing is added.
 */
using System.Windows.Forms;
using static System.Windows.Forms.WinformsCommandExtensions;

using BriveVik.Common.ComponentModel;
using BriveVik.Classify;
using BriveVik.WindowlessComponents;

using BriveVik.Easymap.App.Doc.Attributes;


using System.CodeDom.Compiler;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents.Special.Scripting;

using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;

using BriveVik.Easymap.App.ControlUI.SpecialCommands.DiagramComponentCommands;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Data.Common.Scripting;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Commands;
namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	class DiagramControlUI : WindowlessComponentControlUI {
		private BaseDiagramComponent m_diagram;

		public override void Bind(BriveVik.Common.ComponentModel.ILTComponent o) {
			base.Bind(o);
			// The "as" cast leaves m_diagram null for any other component type, which skips all
			// command registration below.
			m_diagram = o as BaseDiagramComponent;

			if(m_diagram != null) {
				// Conversion commands are added first, so they come before the filter, rebuild and
				// new-legend commands in the component's command list.
				foreach(var cmd in CommandDiagrammComponentUmwandeln.GetUmwandelnCommands(m_diagram, this.Document)) {
					m_diagram.Commands.Add(cmd);
				}

				m_diagram.Commands.Add(new BriveVik.Easymap.App.ControlUI.SpecialCommands.DiagramComponentCommands.CommandIgnoreFilter(this.Document, m_diagram));
				m_diagram.Commands.Add(new CommandRebuildLegend(m_diagram));
				m_diagram.Commands.Add(new CommandNeueAnalyselegendeInInhaltsansicht(this.Document, m_diagram));
				m_diagram.Commands.Add(new CommandNeueAnalyselegendeBlatt(this.Document, m_diagram));
				// Passes the diagram so the scripting factory lambda captures the instance that
				// was bound here.
				AttachHeaderScripting(m_diagram);
				BindCommandProgress();
			}
		}

		/// <summary>
		/// Casts the base class's WindowlessComponent rather than returning m_diagram, so it yields
		/// null for any other component type.
		/// </summary>
		public BaseDiagramComponent Diagram => this.WindowlessComponent as BaseDiagramComponent;
		private void AttachHeaderScripting(BaseDiagramComponent diagram) {
			// The factory builds a new context each time it is invoked, using the document and the
			// diagram captured at bind time.
			HeaderedGridScriptingContext.AttachHeaderScripting(
				this.Diagram,
				this.Document,
				() => new DiagramComponentScriptingContext(this.Document, diagram));
		}
	}
}
