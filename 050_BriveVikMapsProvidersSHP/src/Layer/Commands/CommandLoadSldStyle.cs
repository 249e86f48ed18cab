/*
 * Menu command that replaces the style of the selected shape layers with the text of a chosen SLD
 * file. Execution first warns that existing layout changes are lost, once per multi-selection. It
 * then asks for a file and hands its contents to each ShpLogicalLayer via SetSldStyleDefinition.
 * Without a file chooser or calling window nothing is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using System.IO;

namespace BriveVik.Maps.Providers.SHP.Layer.Commands
{
	public class CommandLoadSldStyle : Command
	{
		#region Members
		private List<ILogicalLayer> m_lls = new List<ILogicalLayer>();
		#endregion
		#region Constructor
		public CommandLoadSldStyle(IEnumerable<ILogicalLayer> lls)
			: base("Layout\\Darstellungsvorlage laden...")
		{
			m_lls.AddRange(lls);
			SupportsMultiselect = true;
		}

		public CommandLoadSldStyle(ILogicalLayer ll)
			: this(new ILogicalLayer[] { ll })
		{
		}
		#endregion
		#region Command Implementation
		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);

			// Shown and enabled only when at least one selected layer is a ShpLogicalLayer.
			bool bAny = m_lls.Any(CanExecFor);
			Visible = bAny;

			Enabled = Visible;
		}
		private static bool CanExecFor(ILogicalLayer ll)
		{
			return ll is ShpLogicalLayer;
		}
		#endregion
		#region Execute
		/// <summary>
		/// Without a calling window or message box service it returns OK, so execution continues
		/// with no warning.
		/// </summary>
		private DlgResult ShowWarning(IExecutionContext executionContext)
		{
			IMessageBox? ms = executionContext.GetService<IMessageBox>();
			if (executionContext.GetCallingWindow() == null || ms == null)
				return DlgResult.OK;

			DlgResult res = ms.ShowMessageBox(executionContext.GetCallingWindow(),
				"Wenn Sie die Darstellungsvorlage anwenden, gehen bereits vorgenommene Änderungen an dieser Ebene verloren.", "",
				MBButtons.OKCancel, MBIcon.Warning);
			return res;
		}
		/// <summary>
		/// Returns null when there is no window, no file chooser, or the dialog is not confirmed.
		/// Being virtual, it can be overridden to supply the file name another way.
		/// </summary>
		protected virtual string? GetSldFilename(IExecutionContext executionContext)
		{
			IFileChooser? fileChooser = executionContext.GetService<IFileChooser>();
			if (executionContext.GetCallingWindow() == null || fileChooser == null)
				return null;
			FileChooserArgs fca = new FileChooserArgs(executionContext.GetCallingWindow(), FileChooserTypes.Open,
				"SLD-Stildefinitionen (*.sld)|*.sld");
			if (fileChooser.ShowFileChooser(fca) != DlgResult.OK)
				return null;
			return fca.Filename;
		}
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			MultiCommandExecutionContext? mce = executeArgs.ExecutionContext as MultiCommandExecutionContext;
			// Outside a multi-command context this command counts as first; inside one, only the
			// first consumer warns. Cancel throws OperationCanceledException before any file is
			// chosen.
			bool bFirstCommand = mce?.IsFirstConsumer ?? true;
			if (bFirstCommand)
			{
				if (ShowWarning(executeArgs.ExecutionContext) == DlgResult.Cancel)
					throw new OperationCanceledException();
			}
			if (m_lls.Count == 0)
				return;
			ShpLogicalLayer? ll = m_lls.OfType<ShpLogicalLayer>().FirstOrDefault();
			if (ll == null)
				return;
			string? filename = GetSldFilename(executeArgs.ExecutionContext);
			if (filename == null)
				return;

			foreach (ILogicalLayer logicalLayer in m_lls)
			{
				if (!CanExecFor(logicalLayer))
					continue;
				if (logicalLayer is ShpLogicalLayer ll2)
				{
					// The file is read again for each layer, and every layer gets the same text.
					string sld = File.ReadAllText(filename);
					ll2.SetSldStyleDefinition(sld);
				}
			}
		}
		#endregion
	}
}
