/*
 * Extends the geographic layer UI for area-text layers. When the layer has a logical layer, it
 * registers layout copy and paste, three placement commands and an ignore-filter command. If
 * area-text analysis is available for the layer, it also gives the layer a callback that builds
 * the analysis macro page on demand. Dispose clears that callback, so the layer no longer points
 * back into the disposed wrapper.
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
using BriveVik.Data.Common.Scripting;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicAreatextLayer;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.Analysen.PropertyPages;
using System.Diagnostics.Contracts;
using BriveVik.Common.Logging;
namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents {
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class EMGeographicAreatextLayerControlUI: EMGeographicLayerControlUI {
		private EMGeographicAreatextLayer m_Control;
		#region Binding

		public override void Bind(BriveVik.Common.ComponentModel.ILTComponent o) {
			// The field is assigned before base.Bind, so it is already set during the base
			// binding. The direct cast throws for any other component type.
			m_Control=(EMGeographicAreatextLayer) o;
			base.Bind(o);
			if(m_Control != null) {
				if(m_Control.LogicalLayer != null) {
					if(BriveVik.Maps.Analysis.Mapbased.AreatextAnalysis.AvailableForLayer(m_Control)) {
						// Only a delegate is stored here; the page is built later, each time the
						// layer invokes it.
						m_Control.CreateAreatextAnalysisMacroPage=CreateAreatextAnalysisMacroPage;
					}
					m_Control.Commands.Add(new CommandLayoutKopieren(m_Control));
					m_Control.Commands.Add(new CommandLayoutEinfuegen(m_Control, this.Document));

					PlacementCommand pCommand=new PlacementCommand(m_Control, this.Document);
					// All three placement commands are set to respect the current selection.
					pCommand.RespectSelection=true;
					m_Control.Commands.Add(pCommand);

					AttachPlacementCommand aCommand=new AttachPlacementCommand(m_Control, this.Document);
					aCommand.RespectSelection=true;
					m_Control.Commands.Add(aCommand);

					CentralPlacementCommand cCommand=new CentralPlacementCommand(m_Control, this.Document);
					cCommand.RespectSelection=true;
					m_Control.Commands.Add(cCommand);

					m_Control.Commands.Add(new BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.CommandIgnoreFilter(this.Document, m_Control));

					BindCommandProgress();
				}
			}
		}
		#endregion
		#region Dispose
		protected override void Dispose(bool disposing) {
			if(disposing) {
				if(m_Control != null) {
					// Detaches the delegate so the layer does not keep calling into this disposed
					// wrapper.
					m_Control.CreateAreatextAnalysisMacroPage=null;
				}
				m_Control=null;
			}
			base.Dispose(disposing);
		}
		#endregion
		private Control CreateAreatextAnalysisMacroPage() {
			// Returns null after disposal. It also returns null, after an assertion, when the
			// layer has no analysis.
			if(m_Control == null)
				return null;
			if(m_Control.AreatextAnalysis == null) {
				TraceHelper.Assert(false, false);
				return null;
			}
			AreatextAnalysisMacroPage macroPage=new AreatextAnalysisMacroPage();
			macroPage.Document=this.Document;
			macroPage.Analysis=m_Control.AreatextAnalysis;
			return macroPage;
		}
	}
}
