/*
 * Control UI for a point structure that adds the structure's commands and reacts to its changes.
 * Bind registers a set of commands when the structure supports ICommandSupport, subscribes to
 * PointAdded and points the PropertyChangeAdapter at it. Each added point runs
 * CommandNeuenDistriktZuordnenFrei for the point's key, so the user assigns that key in the
 * dependent layers. Property changes other than Deleted become undo entries, and Caption changes
 * also rename the structure.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.EventHandlers;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;
using BriveVik.Easymap.Aggregation.Components.PointStructures;
using BriveVik.Easymap.Aggregation.UI.ControlUI.Internal;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.Undo;

namespace BriveVik.Easymap.Aggregation.UI.ControlUI.PointStructures
{
	[BoundProperty("ControlName", BindingType.Immutable)]
	public class PointStructureControlUI : BaseControlUI
	{
		PointStructure m_ps;
		PropertyChangeAdapter m_psa;
		public PointStructureControlUI()
		{
			// The adapter is created once and survives rebinding; Bind only swaps its
			// SupervisedObject, and Dispose releases it.
			m_psa = new PropertyChangeAdapter(new PropertyChangeAdapter.LTPropertyChangedEventHandler(ps_PropertyChanged),"Caption");
		}

		#region Events und Wut

		public PointStructure PointStructure 
		{ 
			get 
			{
				return m_ps;
			}
		}

		protected override ILTContainer ComponentSearchRoot
		{
			get { return Document.AggregationStructureManager; }
		}

		public override void Bind(ILTComponent o)
		{
			if (m_ps != null)
			{
				// The handler is removed from the previous structure before rebinding so it does
				// not keep firing for a structure this control no longer shows.
				m_ps.PointAdded -= m_ps_PointAdded;
			}

			base.Bind(o);
			m_ps = o as PointStructure;
			if (m_ps != null)
			{
				ICommandSupport cs = m_ps as ICommandSupport;

				if (cs != null)
				{

					cs.Commands.Add(new CommandKundenebeneLoeschen(Document, m_ps));
					cs.Commands.Add(new CommandKundenebeneBasisdatenLaden(Document, m_ps));
					cs.Commands.Add(new CommandKundenebeneEditieren(Document, m_ps));
					cs.Commands.Add(new CommandKundenebeneKopieren(Document, m_ps));
					cs.Commands.Add(new CommandPasteStructures(Document));
					cs.Commands.Add(new CommandEbeneUmbenennenInTreeview(m_ps, Document));
					
					cs.Commands.Add(new CommandKundenebeneNeuenKundenAnlegen(m_ps, Document));
					cs.Commands.Add(new CommandKundenebeneKundeDurchKlickHinzufuegen(m_ps, this.Document));
				}

				m_ps.PointAdded += m_ps_PointAdded;
			}

			// Also set when o is not a PointStructure, in which case the adapter watches null.
			m_psa.SupervisedObject = m_ps;
		}

		private void m_ps_PointAdded(object sender, PointStructureModifiedEventArgs e)
		{
			CommandNeuenDistriktZuordnenFrei cmd = new CommandNeuenDistriktZuordnenFrei(Document);
			cmd.Struktur = m_ps;
			cmd.Key = e.Key;
			// Update evaluates Enabled first, so the command only runs when CalcEnabled allows it
			// for this key.
			cmd.Update(this.Document.Form);
			if (cmd.Enabled)
				cmd.ExecuteAsync(Document.Form, false).AssertCompleted();
		}

		bool AddPropertyChangedUndo(PropertyChangedEventArgs e)
		{
			// Deletion is not recorded as a property-change undo.
			if (e.PropertyName == "Deleted")
			{
				return false;
			}
			return true;
		}

		private void ps_PropertyChanged(object sender, LTPropertyChangedArgs<object> e)
		{
			if (e.PropertyName == "Caption")
				OnCaptionChanged(e);

			if (AddPropertyChangedUndo(e))
			{
				// The undo stores the sender with the property's old and new value.
				PropertyChangeUndo undo = new PropertyChangeUndo(sender, e.PropertyName, e.OldValue, e.NewValue);
				Document.UndoManager.AddUndo(String.Format(ControlUI_Resources.Fmt_EigenschaftXGeaendert, e.PropertyName), undo);
			}
		}
		#endregion

		/// <summary>
		/// The adapter is released and the PointAdded handler is detached from the bound structure.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_ps != null)
					m_ps.PointAdded -= m_ps_PointAdded;
				m_psa.Dispose();
			}

			base.Dispose(disposing);
		}

		public bool EditingProperties { get; set; }

		private void OnCaptionChanged(LTPropertyChangedArgs<object> ltArgs)
		{
			if (m_ps == null)
				return;

			string oldValue = ltArgs.OldValue?.ToString();
			string newValue = ltArgs.NewValue?.ToString();

			// The rename is passed !EditingProperties as its last argument, so it differs while
			// properties are being edited.
			EMAggregationStructureComponentControlUI.RenameStructure(m_ps, oldValue, newValue, Document, !EditingProperties);
		}
	}
}
