/*
 * Abstract base for commands that act on a point structure inside a document. It stores the
 * structure, the document and the description text with its placeholders. OnUpdate refreshes the
 * caption from that description and sets Enabled and Visible through the virtual CalcEnabled and
 * CalcVisible hooks. Subclasses use the helpers to throttle progress messages, show a wait dialog,
 * and group changes into undo containers; ConnectProgess must be paired with DisconnectProgess,
 * and BeginUndoAction with EndUndoAction.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Interfaces;
using BriveVik.Common.List;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Aggregation;
using BriveVik.Easymap.Aggregation.UI.ControlUI.PointStructures;
using BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages.Naming;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.GeocoderService;
using BriveVik.GeocoderService.Models;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Services;
using BriveVik.Undo;

namespace BriveVik.Easymap.Aggregation.Commands.PointStructures
{
	public abstract class PointStructureCommand : XamlCommand
	{
		private PointStructure m_psSrc;

		private EMDocument m_doc;

		/// <summary>
		/// Kept unchanged so OnUpdate can expand the placeholders again on every update rather than
		/// working on an already replaced Text.
		/// </summary>
		protected string m_cmdDescriptionOrg;

		/// <summary>
		/// Tick count of the last forwarded progress message; its starting value lies far from any
		/// current tick so the first message is not held back.
		/// </summary>
		private int m_nLastMsg = int.MinValue;

		private string m_sLastMsgText;

		private PleaseWait _WaitDialog;

		public PointStructureCommand(PointStructure astSrc, EMDocument doc, string cmdDescription)
			: base(cmdDescription)
		{
			SupportsMultiselect = true;
			m_psSrc = astSrc;
			m_doc = doc;
			m_cmdDescriptionOrg = cmdDescription;
		}

		/// <summary>
		/// Drops the document and structure references after base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			Document = null;
			Struktur = null;
		}

		public static string ToCmdName(string kategorie, string name)
		{
			// Example: ("Punkte", "Umbenennen") gives "Punkte\Umbenennen"; SolidCaption later
			// keeps only the part after the last backslash.
			return $"{kategorie}\\{name}";
		}

		public EMDocument Document
		{
			get
			{
				return m_doc;
			}
			set
			{
				m_doc = value;
			}
		}

		public PointStructure Struktur
		{
			get
			{
				return m_psSrc;
			}
			set
			{
				m_psSrc = value;
			}
		}

		protected internal virtual string SolidCaption
		{
			get
			{
				// Example: "Punkte\Umbenennen..." becomes "Umbenennen"; every "..." is removed,
				// not just a trailing one.
				string caption = base.Text;
				int backslashIndex = caption.LastIndexOf('\\');
				if (backslashIndex >= 0)
				{
					caption = caption.Substring(backslashIndex + 1);
				}
				caption = caption.Replace("...", "");
				return caption;
			}
		}

		public string OriginalDescription
		{
			get
			{
				return m_cmdDescriptionOrg;
			}
		}

		protected void RaiseSlightError(IWin32Window parentWindow, Exception ex, string msg, params object[] msgArgs)
		{
			// The message is formatted before the window check, so both paths carry the final
			// text. Without a parent window nothing is displayed and ex is not attached to the
			// thrown exception.
			msg = string.Format(msg, msgArgs);
			if (parentWindow == null)
			{
				throw new InvalidOperationException(msg);
			}
			TraceHelper.DisplayError(parentWindow.ToIWindow(), ex, msg, true, true, true);
		}

		internal PointStructureControlUI GetControlUI(PointStructure ps)
		{
			// Compares against the ps argument, not Struktur, and returns the first control UI
			// that matches, or null.
			foreach (PointStructureControlUI item in Document.ControlUIManager.FindByType<PointStructureControlUI>())
			{
				// Compares against the ps argument, which may differ from the command's own
				// structure.
				if (item.PointStructure == ps)
				{
					return item;
				}
			}
			return null;
		}

		protected virtual bool RequiresAllowAggregationOps
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Sealed so subclasses cannot override it; they affect visibility only through
		/// CalcVisible, which OnUpdate applies.
		/// </summary>
		public sealed override bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				base.Visible = value;
			}
		}

		protected virtual bool CalcVisible
		{
			get
			{
				// Commands that require aggregation operations stay hidden unless plugin state
				// exists and planning mode is on.
				if (RequiresAllowAggregationOps)
				{
					AggregationPluginState aggregationPluginState = AggregationPluginState.GetAggregationPluginState(Document);
					if (aggregationPluginState == null || !aggregationPluginState.DocumentWideProperties.UsePlanungsmodus)
					{
						return false;
					}
				}
				return true;
			}
		}

		protected virtual bool CalcEnabled
		{
			get
			{
				// Enabled only with a structure that reports Ready and an attached document.
				bool res = m_psSrc != null && m_psSrc.Ready && Document != null;
				return res;
			}
		}

		/// <summary>
		/// Sealed for the same reason as Visible; subclasses decide through CalcEnabled.
		/// </summary>
		public sealed override bool Enabled
		{
			get
			{
				return base.Enabled;
			}
			set
			{
				base.Enabled = value;
			}
		}

		protected bool CanModify
		{
			get
			{
				if (m_psSrc != null)
				{
					// Modification is possible only when the structure supplies a data writer.
					return m_psSrc.GetDataWriter() != null;
				}
				return false;
			}
		}

		protected virtual bool DoAutoUpdateDescription
		{
			get
			{
				return true;
			}
		}

		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			if (DoAutoUpdateDescription && m_psSrc != null)
			{
				// Example: with a generic plural of "Filialen", "[S_PLURAL] löschen" becomes
				// "Filialen löschen"; the dative and genitive forms are derived from that same
				// plural.
				string text = m_cmdDescriptionOrg.Replace("[S_PLURAL]", m_psSrc.GetEntityName(EntityNameArgs.GenericPlural));
				text = text.Replace("[S_DAT_PLURAL]", DistrictNaming.Instance.GetDativPlural(m_psSrc.GetEntityName(EntityNameArgs.GenericPlural)));
				text = text.Replace("[S_GEN_PLURAL]", DistrictNaming.Instance.GetGenitivPlural(m_psSrc.GetEntityName(EntityNameArgs.GenericPlural)));
				text = text.Replace("[S_SINGULAR]", m_psSrc.GetEntityName(EntityNameArgs.GenericSingular));
				Text = text;
			}
			Enabled = CalcEnabled;
			Visible = CalcVisible;
		}

		protected bool CancelExecution(CommandExecuteArgs executeArgs)
		{
			// Throws when the document is missing or the structure is null or deleted, and
			// otherwise returns false, so it never reports a cancellation.
			if (Document == null || m_psSrc.IsNullOrDeleted())
			{
				throw new InvalidOperationException();
			}
			return false;
		}

		protected void SomeProgressChanged(object sender, ProgressEventArgs e)
		{
			// A message is dropped only when all three conditions hold: under 1000 ms since the
			// last forwarded message, not finished, and the same text. Example: an identical text
			// 300 ms later is dropped, while a changed text or a finished message goes through.
			if (Math.Abs(Environment.TickCount - m_nLastMsg) < 1000 && !e.Finished && object.Equals(m_sLastMsgText, e.Text))
			{
				return;
			}
			Document.SomeProgressChanged(sender, e);
			m_nLastMsg = Environment.TickCount;
			m_sLastMsgText = e.Text;
		}

		protected virtual bool ShowWaitIfProgressActive
		{
			get
			{
				return true;
			}
		}

		protected void ConnectProgess(IProgressReporter pr)
		{
			pr.ProgressChanged += SomeProgressChanged;
			// The wait dialog is owned by the document form and is created only when
			// ShowWaitIfProgressActive is true.
			_WaitDialog = ShowWaitIfProgressActive? new PleaseWait(Document.Form): null;
		}

		protected void DisconnectProgess(IProgressReporter pr)
		{
			// Closes the wait dialog before unsubscribing; pass the same reporter that was given
			// to ConnectProgess.
			_WaitDialog?.Dispose();
			_WaitDialog = null;
			pr.ProgressChanged -= SomeProgressChanged;
		}

		protected void BeginUndoAction(string s)
		{
			if (Document != null && Document.UndoManager != null)
			{
				// A null name falls back to the command's current Text.
				if (s == null)
				{
					s = base.Text;
				}
				// Without a document or undo manager nothing is opened, and the matching
				// EndUndoAction and AddUndo calls also do nothing.
				Document.UndoManager.BeginContainer(s, null);
			}
		}

		protected void EndUndoAction(bool cancel)
		{
			if (Document != null && Document.UndoManager != null)
			{
				// Cancelling discards the container opened by BeginUndoAction; otherwise it is
				// closed as one undo step.
				if (cancel)
				{
					Document.UndoManager.CancelContainer();
				}
				else
				{
					Document.UndoManager.EndContainer();
				}
			}
		}

		protected void AddUndo(string s, IUndo undo)
		{
			if (Document != null && Document.UndoManager != null)
			{
				Document.UndoManager.AddUndo(s, undo);
			}
		}

		protected void AddPropertyChangeUndo(object target, string propertyName, object oldValue, object newValue)
		{
			if (Document != null && Document.UndoManager != null)
			{
				// Records the target, the property name and both values, and adds the undo through
				// AddUndoDirect rather than AddUndo.
				PropertyChangeUndo undo = new PropertyChangeUndo(target, propertyName, oldValue, newValue);
				Document.UndoManager.AddUndoDirect(undo);
			}
		}

		protected void RollbackByLastUndo()
		{
			if (Document != null && Document.UndoManager != null)
			{
				Document.UndoManager.Undo();
				// Clearing the redo containers prevents the rolled-back step from being restored
				// by a later redo.
				Document.UndoManager.RedoContainers.Clear();
			}
		}
	}
}
