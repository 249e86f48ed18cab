using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Analysen.Internal;
using BriveVik.Easymap.App.ControlUI.CommonCommands;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.UI;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.PropertyView;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Control UI of the property panel (Eigenschaften): docks on the right together with the
	/// table windows and shows the properties of the selected objects. A change on the pages of a shown
	/// analysis is one undo step (its state before, as CommandUnivariatSetzen saves it), and so is a
	/// change on a shown label layer's Beschriftung page (its label analysis's, named as the layer's), and a
	/// change on a shown layer's style pages (its logical layer's style generator, a MELRANIA layer's
	/// fill, border, text and symbol styles and its arrows to the original positions, before and after), and
	/// so is a chart edit on a shown sheet diagram's pages (its columns and chart, before and after).
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class PropertyViewControlUI : DockingControlUI
	{
		private PropertyView m_View;
		// The shown analysis's state before its next change; null while a change is under way.
		private AnalysisState m_State;
		// The shown analysis's state before a change on the pages not yet recorded, and the newest step then.
		private AnalysisState m_Pending;
		private BriveVik.Undo.UndoContainer m_Last;
		// The shown layer and its style generator's (or a territory layer's styles') changes (each before) not yet recorded.
		private ILTComponent m_Styled;
		private List<LTComponentForeignPropertyChangedEventArgs> m_Style;
		// The shown label layer's analysis, whose text its Beschriftung page edits.
		private BriveVik.Maps.Analysis.Analysis m_Label;
		// The shown sheet diagram's columns and a copy of its chart before its next edit on the pages; null while a change is under way.
		private LTComponentForeignPropertyChangedEventArgs[] m_Chart;

		public PropertyViewControlUI()
			: base()
		{
			TraceCreation("PropertyViewControlUI()");
		}

		#region Docking defaults

		public override Type[] DockingFindWindow
		{
			get
			{
				return new Type[] {
					typeof(PropertyView),
					typeof(GridControl)
				};
			}
		}

		public override Type[] DockingFindZone
		{
			get { return DockingFindWindow; }
		}

		public override Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates
		{
			get
			{
				return new Crownwood.DotNetMagic.Docking.State[] {
					Crownwood.DotNetMagic.Docking.State.AutoOver,
					Crownwood.DotNetMagic.Docking.State.FloatingOver
				};
			}
		}

		public override Crownwood.DotNetMagic.Docking.State DockingState
		{
			get { return Crownwood.DotNetMagic.Docking.State.DockRight; }
		}

		public override bool DockingAutoHiddenDefault
		{
			get { return false; }
		}

		#endregion

		public override void Bind(ILTComponent o)
		{
			base.Bind(o);
			m_View = o as PropertyView;
			if (m_View != null)
			{
				m_View.SelectectedObjectsChanged += (s, e) => SaveState();
				m_View.ExternalPropertyChange += View_ExternalPropertyChange;
			}
		}

		private void SaveState()
		{
			var shown = m_View?.SelectectedObjects.Length == 1 ? m_View.SelectectedObjects[0] : null;
			if (m_Label != null)
				m_Label.Changed -= Label_Changed;
			m_Label = (shown as BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicAreatextLayer)?.AreatextAnalysis;
			if (m_Label != null)
				m_Label.Changed += Label_Changed;
			var a = shown as BriveVik.Maps.Analysis.Analysis ?? m_Label;
			m_State = a == null ? null : new AnalysisState(a);
			WithoutResultTables(() => m_State?.Save(Document));
			var diagram = shown as BriveVik.Maps.Analysis.LegendComponents.Special.DiagramComponent.DataSourceBoundDiagramComponent;
			m_Chart = diagram?.MultiChart == null ? null : new[] { new LTComponentForeignPropertyChangedEventArgs(diagram, "DataColumnNames", diagram.DataColumnNames.ToArray(), null), new LTComponentForeignPropertyChangedEventArgs(diagram, "MultiChart", diagram.MultiChart.CloneBySerialization(), null) };
			var map = Document?.ActivePage?.MapContainer;
			if (map != null)
			{
				map.AfterPaintContent -= Map_AfterPaintContent;
				map.AfterPaintContent += Map_AfterPaintContent;
			}
		}

		// A drawing sets up the shown sheet diagram's chart (its pen's joins) without a change event: its copy is taken anew, unless an edit is under way.
		private void Map_AfterPaintContent(object sender, EventArgs e)
		{
			if (m_Chart != null)
				SaveState();
		}

		// A change of the shown label layer's analysis is a change of a shown analysis.
		private void Label_Changed(object sender, LTComponentChangedEventArgs e)
		{
			View_ExternalPropertyChange(sender, new ExternalPropertyChangeArgs(e, m_Label.Deleted));
		}

		// The analysis's state without its result table, which a table window builds when it shows it.
		internal static void WithoutResultTables(Action action)
		{
			bool serialize = BriveVik.Maps.Analysis.Analysis.SerializeResultTables;
			BriveVik.Maps.Analysis.Analysis.SerializeResultTables = false;
			try
			{
				action();
			}
			finally
			{
				BriveVik.Maps.Analysis.Analysis.SerializeResultTables = serialize;
			}
		}

		/// <summary>
		/// The first change event of the shown analysis keeps its state before, recorded when the program
		/// is idle again (or an undo or redo begins); the others of the same change join it. A change
		/// within another recorded action, by undo or redo, or by an action that records its step after
		/// its changes, is that action's; the pages then show the analysis anew (any shown object's after
		/// an undo or redo). The deletion
		/// of a shown object (any, by Löschen, Entf or undo of its insert) is the deletion's; the pane then
		/// shows the other objects, none if it was the only one. A change while the map is drawn or laid
		/// out (the layout fits the analysis's sizes to the scale drawn, a Lupe's too, and to the sheet
		/// Seite einrichten left, at the next drawing or mouse move) is no edit; the pages then show the
		/// analysis as it now is (<see cref="Refit"/>). The style change of a shown layer (its style pages) joins the same way, its
		/// first change event keeping the style generator before; within another action it is that
		/// action's only if the action records a step (a row of the Alle Ebenen page is an action that
		/// records the layer's own changes, not its logical layer's).
		/// </summary>
		private void View_ExternalPropertyChange(object sender, ExternalPropertyChangeArgs e)
		{
			var undo = Document?.UndoManager;
			var style = new[] { "StyleGenerator", "DefaultStyle", "OutwardStyle", "AllAreaBrushes", "Schattenfarbe", "Schattenbreite", "Grenzdarstellungen", "Textdarstellungen", "Symboldarstellungen", "HiddenLegendEntries", "StylePosArrows" }.Contains((e.InnerArgs as LTComponentForeignPropertyChangedEventArgs)?.PropertyName) ? (LTComponentForeignPropertyChangedEventArgs)e.InnerArgs : null;
			// The chart editors on a shown sheet diagram's pages change its chart itself, which the diagram reports as an inner change.
			if (style == null && m_Chart?[1].PropertyOwner == sender && e.InnerArgs.Category == ChangeCategory.Internal)
				style = m_Chart[1];
			// A territory border layer's commit sets its inner and its outer style: both join the step.
			if (style != null && m_Style != null && undo?.UndoInProgress == false && m_Style.All(s => s.PropertyName != style.PropertyName))
				m_Style.Add(style);
			var map = Document?.ActivePage?.MapContainer;
			if (!e.IsDeletedEvent && undo != null && m_State != null && sender == m_State.Analyse && (map?.IsPainting == true || map?.IsPerformingLayout == true))
				BriveVik.Common.Deferrer.EnqueueDeferredAction(Refit, BriveVik.Common.Deferrer.Priority.Idle);
			if (!e.IsDeletedEvent && (undo == null || map?.IsPainting == true || map?.IsPerformingLayout == true || !undo.UndoInProgress && (style == null ? m_State == null || sender != m_State.Analyse : m_Style != null)))
				return;
			bool onPages = !e.IsDeletedEvent && !undo.UndoInProgress && (style != null || undo.CurrentUndoContainer?.Closed != false);
			if (onPages)
			{
				m_Pending = m_State;
				m_Styled = (sender == m_Label ? m_View.SelectectedObjects[0] : sender) as ILTComponent;
				m_Style = style == null ? null : style == m_Chart?[1] ? m_Chart.ToList() : new List<LTComponentForeignPropertyChangedEventArgs> { style };
				m_Last = undo.UndoContainers.FirstOrDefault(c => c.Closed);
				undo.BeginUndo += Undo_BeginUndo;
			}
			m_State = null;
			m_Chart = null;
			BriveVik.Common.Deferrer.EnqueueDeferredAction(onPages ? (Action)Record : ShowAgain, BriveVik.Common.Deferrer.Priority.Idle);
		}

		/// <summary>
		/// Records the change on the pages, unless the action that made it has recorded its own step
		/// since (Feld hinzufügen and Spalte löschen record theirs after their changes), or it left the
		/// analysis as it was (a page that writes back what it was shown, as the Kontinuierlich page
		/// when its data arrive; a table window that builds its result table). The batch-update
		/// markers of the analysis's table recorded since (a Datengebirge's tables built anew over it)
		/// are the change's own and no step of their own.
		/// </summary>
		private void Record()
		{
			var undo = Document?.UndoManager;
			if (m_Pending == null && m_Style == null || undo == null)
				return;
			undo.BeginUndo -= Undo_BeginUndo;
			var state = m_Pending;
			var style = m_Style;
			m_Pending = null;
			m_Style = null;
			var since = undo.UndoContainers.TakeWhile(c => c != m_Last).ToArray();
			if (since.Any(c => !c.Closed || c.UndoStack.Any(u => !(u is BriveVik.Undo.Special.AutoSyncUndo))))
			{
				ShowAgain();
				return;
			}
			foreach (var c in since)
				undo.UndoContainers.Pop().Dispose();
			if (style != null)
			{
				// Each undo and redo sets a copy, so the generator the pages then edit is none the step keeps; a
				// territory layer's style setter reports no change, so the pages are shown anew after it.
				var properties = style.Select(s => s.PropertyOwner.GetType().GetProperty(s.PropertyName)).ToArray();
				object[] before = style.Select(s => s.OldValue).ToArray(), after = style.Select((s, i) => Copy(properties[i].GetValue(s.PropertyOwner))).ToArray();
				// A sheet diagram's columns and chart left as they were (its pages set up anew) are no edit.
				if (before.Last() is BriveVik.Charts.IMultiChart chart && ((string[])before[0]).SequenceEqual((IEnumerable<string>)after[0]) && ObjectToStringConverter.ToXmlString(chart, null) == ObjectToStringConverter.ToXmlString((BriveVik.Charts.IMultiChart)after.Last(), null))
				{
					SaveState();
					return;
				}
				Action<object[]> set = values => { for (int i = 0; i < properties.Length; i++) properties[i].SetValue(style[i].PropertyOwner, Copy(values[i])); BriveVik.Common.Deferrer.EnqueueDeferredAction(ShowAgain, BriveVik.Common.Deferrer.Priority.Idle); };
				undo.AddUndo(string.Format(ControlUI_CommonCommands_Resources.FmtObjekt0Bearbeiten, m_Styled.Caption), new BriveVik.Undo.GenericUndo(() => set(before), () => set(after)));
				// A label layer's analysis state, set aside at the change, is kept again for its Beschriftung page.
				SaveState();
				return;
			}
			bool unchanged = false;
			WithoutResultTables(() => unchanged = state.IsUnchanged(Document));
			if (unchanged)
			{
				m_State = state;
				return;
			}
			undo.AddUndo(string.Format(ControlUI_CommonCommands_Resources.FmtObjekt0Bearbeiten, m_Styled.Caption), new UndoAnalysis(Document, state));
			SaveState();
		}

		// A value a step keeps or sets is a copy (a chart by its serialization), so the pages never edit one a step keeps.
		private static object Copy(object value)
		{
			return value is BriveVik.Charts.IMultiChart chart ? chart.CloneBySerialization() : value.CloneIfClonable();
		}

		// Rückgängig or Wiederholen before the change on the pages is recorded: it is recorded first, the
		// undo takes it back, and there is nothing left to redo.
		private void Undo_BeginUndo(object sender, BriveVik.Undo.BeginUndoEventArgs e)
		{
			Record();
			e.Cancel = e.Action == BriveVik.Undo.UndoAction.Redo && !((BriveVik.Undo.UndoManager)sender).CanRedo;
		}

		/// <summary>
		/// After a change of the shown analysis made while the map was drawn or laid out, the pages show
		/// it as it now is, so that their next edit starts from it and its Rückgängig gives it back; a
		/// row being typed into keeps its text, and only the state the edit's step starts from is kept
		/// anew. A drawing that left the analysis as it was changes nothing.
		/// </summary>
		private void Refit()
		{
			bool unchanged = true;
			if (m_State != null && m_View != null)
				WithoutResultTables(() => unchanged = m_State.IsUnchanged(Document));
			if (unchanged)
				return;
			if (Typing(m_View))
				SaveState();
			else
			{
				// The pages built anew write back what they show (a Diagramme's chart editor its parts): no edit on the pages.
				m_State = null;
				ShowAgain();
			}
		}

		// A row being typed into: a list's cell whose editor holds a changed text, or a text box with the focus.
		private static bool Typing(Control c)
		{
			if (c is DataGridView list)
				return (list.EditingControl as IDataGridViewEditingControl)?.EditingControlValueChanged == true;
			return c is TextBoxBase ? c.Focused : c.Controls.Cast<Control>().Any(Typing);
		}

		private void ShowAgain()
		{
			if (m_View != null)
				m_View.SelectectedObjects = m_View.SelectectedObjects.Where(o => (o as ILTComponent)?.Deleted != true).ToArray();
		}

		/// <summary>
		/// Shows the objects selected on the active page.
		/// </summary>
		public void Initialize()
		{
			if (m_View == null || Document == null)
				return;
			var host = Document.ActivePage?.MapContainer;
			if (host != null)
				m_View.SelectectedObjects = host.SelectedObjects.Cast<object>().ToArray();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_View = null;
			base.Dispose(disposing);
		}
	}
}
