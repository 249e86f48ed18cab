/*
 * Wraps an analysis legend component with commands and scripting once it is bound. Bind casts the
 * component and hands it and the document to an undo handler. It then adds commands in a fixed
 * order: the optional auto-legend and legend-type switches, one layout command per known builder
 * type, rebuild, and export. Header scripting and legend scripting both get their context from one
 * factory. That factory picks a diagram-based or a classification context depending on whether the
 * legend has a diagram at that moment. The undo handler lives as long as this object and is
 * disposed with it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using static System.Windows.Forms.WinformsCommandExtensions;
using System.Collections;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Classify;
using BriveVik.WindowlessComponents;

using BriveVik.Easymap.App.Doc.Attributes;


using System.CodeDom.Compiler;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents.Special.Scripting;
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents;
using BriveVik.Maps.Analysis.LegendComponents.Interfaces;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents.Internal;
using BriveVik.Easymap.App.ControlUI.CommonCommands.LegendComponentCommands;
namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMAnalysisLegendUI: WindowlessComponentControlUI {
		private AnalysisLegendComponent m_Legende;
		protected override void Dispose(bool disposing) {
			// The undo handler is disposed outside any check on disposing, after the base class
			// has been disposed.
			base.Dispose(disposing);
			m_legendRebuildUndoHandler.Dispose();
		}
		public override void Bind(BriveVik.Common.ComponentModel.ILTComponent o) {
			base.Bind(o);
			// The direct cast throws InvalidCastException for any other component type, so only a
			// null argument reaches the null check below.
			m_Legende = (AnalysisLegendComponent) o;
			if (m_Legende != null) {
				m_legendRebuildUndoHandler.LegendComponent = m_Legende;
				m_legendRebuildUndoHandler.Document = this.Document;

				// The commands are materialized so they can be counted. The type switches and the
				// auto-legend command are added only when at least two types are offered, so a
				// legend with one available type gets none of them.
				var legendTypeCommands = GetChangeLegendTypeCommands().ToArray();
				if (legendTypeCommands.Length > 1) {
					// The base implementation returns false, so the command appears only in
					// subclasses that override AllowSetAutoLegend.
					if(AllowSetAutoLegend()) {
						m_Legende.Commands.Add(new SetAutoLegendCommand(m_Legende, this.Document));
					}
					foreach(var cmd in legendTypeCommands) {
						m_Legende.Commands.Add(cmd);
					}
				}

				foreach(var cmd in GetChangeLayoutCommands()) {
					m_Legende.Commands.Add(cmd);
				}

				m_Legende.Commands.Add(new BriveVik.WindowlessComponents.Special.Predefined.Legends.Commands.CommandRebuildLegend(m_Legende));

				var exportCommand = new CommandExportLegendenbeschreibung(m_Legende);
				exportCommand.Document = this.Document;
				m_Legende.Commands.Add(exportCommand);

				AttachHeaderScripting();
				AttachLegendScripting();
				BindCommandProgress();
			}
		}
		protected virtual bool AllowSetAutoLegend() => false;

		private IEnumerable<Command> GetChangeLayoutCommands() {
			foreach(var builderType in MetaInfos.GetLegendBuilderTypes()) {
				var command = new EMCommandChangeBuilder(m_Legende, builderType);

				command.Document = this.Document;
				// Document may be null, and Update then receives null as the main form.
				command.Update(this.Document?.MainForm);

				yield return command;
			}
		}
		private IEnumerable<Command> GetChangeLegendTypeCommands() {
			// Distinct drops enum members that share an underlying value, so each feature value
			// yields at most one command.
			foreach(EditedFeature feature in Enum.GetValues(typeof(EditedFeature)).Cast<EditedFeature>().Distinct()) {
				// Skips None and any feature that ChangeEditedFeatureCommand reports as never
				// available for this legend.
				if(feature != EditedFeature.None && !ChangeEditedFeatureCommand.IsNeverAvailable(m_Legende, feature)) {
					ChangeEditedFeatureCommand command = new ChangeEditedFeatureCommand(m_Legende, feature);
					command.Document = this.Document;
					yield return command;
				}
			}
		}
		public AnalysisLegendComponent Legende {
			get {
				return m_Legende;
			}
		}

		private readonly LegendRebuildUndoHandler m_legendRebuildUndoHandler = new LegendRebuildUndoHandler();

		private IScriptingContext CreateScriptingContext() {
			// Direct cast: the legend must implement IDiagramBasedLegend, or creating a context
			// throws InvalidCastException.
			var diagram = ((IDiagramBasedLegend)Legende).Diagram;
			if(diagram != null) {
				return new DiagramLegendScriptingContext(this.Document, this.Legende);
			} else {
				return new LegendKlassifizierungScriptingContext(this.Document, this.Legende);
			}
		}

		private void AttachHeaderScripting() {
			// Passing the method group means the context type is decided anew on each call, based
			// on whether a diagram is set at that time.
			HeaderedGridScriptingContext.AttachHeaderScripting(
				this.Legende,
				this.Document,
				CreateScriptingContext);
		}
		
		private void AttachLegendScripting() {
			this.Legende.SetDefaultContextProvider(() => CreateScriptingContext());
		}

	}
}
