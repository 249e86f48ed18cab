/*
 * Edits an EMRepresentativePointColumn in a property dialog, wrapped in one undo container. Edit
 * gives up when the document has no geographic layer over an area logical layer. Otherwise it
 * fills the column's source list, records the column's state for undo and runs the dialog between
 * StartEdit and EndEdit. After OK it invalidates the column; after cancel it discards the
 * container.
 */
using System;
using System.Design;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Data.Common.Columns;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.DataManager;
using Microsoft.Win32;

namespace BriveVik.Easymap.App.CalculatedData.Geographic
{
	class EMRepresentativePointColumnEditor : EMCalculatedColumnEditor
	{

		public EMRepresentativePointColumnEditor (EMRepresentativePointColumn col)
			: base(col)
		{
		}


		/// <summary>
		/// Lazily yields the geographic layers whose logical layer is an area layer.
		/// </summary>
		internal static IEnumerable GetLayerEnumerator (EMDocument doc)
		{
			foreach (GeographicLayer gl in doc.NodeManager.FindByType<GeographicLayer> (false)) {
				if (gl.LogicalLayer is ILogicalAreaLayer)
					yield return gl;
			}
		}


		public override bool Edit (IWin32Window wnd)
		{
			EMRepresentativePointColumn col = Column as EMRepresentativePointColumn;
			if (col == null)
				return false;

			// This cast throws InvalidCastException if the column's data source does not implement
			// IDataManagerProperty.
			EMDocument doc = ((IDataManagerProperty)Column.DataSource).DataManager.Document;
			
			// With no area layers, Edit returns false before any dialog is shown or any undo entry
			// is made.
			if (GetLayerEnumerator (doc).Cast<object> ().Count () == 0)
				return false;

			col.InitAvailableSources (doc);
			var pd = new PropertyDialog ();
			pd.SelectedObject = col;
			pd.ConstantHeader = true;
			pd.Title = "Nummer geokodieren";
			pd.Caption = pd.Title;
			pd.Description = string.Empty;
			pd.Description = "Diese Spalte weist liefert für ein Gebiet oder ein Symbol eine repräsentative Koordiate.";
			// The undo entry is added before StartEdit, so it captures the column before the
			// dialog changes anything. A cancel discards the whole container. The finally block
			// always ends the edit session and closes the container, even if the dialog throws.
			doc.UndoManager.BeginContainer (String.Format (CalculatedData_Resources.Bearbeiten, col.Caption), null);

			try {
				doc.UndoManager.AddUndo ("", new UndoCalculatedColumnEdit (col));
				col.StartEdit ();
				if (pd.ShowDialog (wnd) != DialogResult.OK) {
					doc.UndoManager.CancelCurrentContainer ();
					return false;
				}
			} finally {
				col.EndEdit ();
				doc.UndoManager.EndContainer ();
			}
			// Reached only after OK.
			Invalidate ();
			return true;
		}

	}
}
