/*
 * Replaces analysis layers in a multi-object edit with stub components that keep the layer and its
 * document, and builds the property page for a selection made only of such stubs. The Editor
 * attribute routes stubs to the editor class, so stubs only appear when HandleMultiEditAnalyses
 * has rewritten the edited objects first. The editor wraps each stub's analysis with the document
 * in a surrogate and shows one surrogate directly or several merged in a single committable grid.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection.Emit;
using System.Resources;
using System.Runtime;
using System.Runtime.Hosting;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Geometry;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Data.Common.Properties;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.WindowlessComponents;
using EditEventArgs = BriveVik.Easymap.Controls.MapViewHelper.CommandEditProperties.EditEventArgs;

namespace BriveVik.Easymap.App.Analysen.PropertyPages.Surrogates
{
	[Editor(typeof (AnalysisMultiSelectStubEditor), typeof (WinformsPropertyPageEditor))]
	internal class AnalysisMultiSelectStub : WindowlessComponent
	{
		public AnalysisMultiSelectStub(IAnalysisLayer al, EMDocument doc)
		{
			m_al = al;
			m_doc = doc;
		}

		public IAnalysisLayer AnalysisLayer => m_al;

		public EMDocument Document => m_doc;

		public static bool AllesAnalysen(EditEventArgs e)
		{
			// True when no entry fails the analysis-layer test, so an empty selection also gives
			// true.
			return e.EditedObjects.Where(_x => !(_x is IAnalysisLayer)).FirstOrDefault() == null;
		}

		public static void HandleMultiEditAnalyses(EditEventArgs e, EMDocument doc)
		{
			// Zero or one edited object leaves the selection untouched.
			if (e.EditedObjects.Count() <= 1) {
				return;
			}
			var neu = new List<object>();
			bool multiselectAnalysen = false;
			foreach (object o in e.EditedObjects) {
				IAnalysisLayer al = o as IAnalysisLayer;
				if (al == null) {
					neu.Add(o);
				} else {
					AnalysisMultiSelectStub stub = new AnalysisMultiSelectStub(al, doc);
					neu.Add(stub);
					multiselectAnalysen = true;
				}
			}
			// The list is swapped only if a layer was found, and order is kept: [layer A, shape B]
			// becomes [stub(A), B].
			if (multiselectAnalysen) {
				e.EditedObjects = neu;
			}
		}

		private IAnalysisLayer m_al;
		private EMDocument m_doc;
	}

	internal class AnalysisMultiSelectStubEditor : WinformsPropertyPageEditor
	{
		public AnalysisMultiSelectStubEditor() { }

		protected override bool InternalSupportsPropertyPages(PropertyPageEditorArgs args)
		{
			// Any non-stub instance rejects the whole selection; an empty selection is accepted.
			foreach (object o in args.Instances) {
				if (!(o is AnalysisMultiSelectStub)) {
					return false;
				}
			}
			return true;
		}

		protected override CreatePropertyPagesResult InternalCreatePropertyPages(PropertyPageEditorArgs args)
		{
			var cpg = new CommitablePropertyGrid();
			var neu = new List<object>();
			// The same object instance is handed to every surrogate created below.
			object clean = new object();
			foreach (object o in args.Instances) {
				AnalysisMultiSelectStub stub = o as AnalysisMultiSelectStub;
				// Stubs whose layer is not a WindowlessComponent, has no analysis, or lack a
				// document add nothing.
				WindowlessComponent al = stub?.AnalysisLayer as WindowlessComponent;
				if (al != null) {
					BriveVik.Maps.Analysis.Analysis analysis = stub?.AnalysisLayer?.Analysis;
					if (analysis != null) {
						if (stub?.Document != null) {
							ObjektMitEMZusatzeigenschaftenSurrogate s = new ObjektMitEMZusatzeigenschaftenSurrogate(stub?.Document, analysis, clean);
							neu.Add(s);
						}
					}
				}
			}

			// Two stubs give two surrogates and a MergedObjects; no usable stubs also reach
			// MergedObjects, with an empty list.
			if (neu.Count == 1) {
				cpg.SelectedObject = neu[0];
			} else {
				MergedObjects mo = new MergedObjects(neu);
				cpg.SelectedObject = mo;
			}
			cpg.Name = "Allgemein";
			return new CreatePropertyPagesResult(new Control[] { cpg }, true);
		}
	}
}
