/*
 * Menu command that exports the template styles of the selected shape layers into one SLD file. It
 * asks for a target name defaulting to the first layer's name. It then gathers the style templates
 * of each ShpLogicalLayer whose StyleGenerator is a TemplateStyleGenerator and writes the
 * SldCreator output.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Common.UIServices;
using BriveVik.Data.Common.Scripting;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.SLD;
using System.IO;
using System;

namespace BriveVik.Maps.Providers.SHP.Layer.Commands
{
	public class CommandSaveSldStyle : Command
	{
		#region Members
		private List<ILogicalLayer> m_lls = new List<ILogicalLayer>();
		#endregion
		#region Constructor
		public CommandSaveSldStyle(IEnumerable<ILogicalLayer> lls)
			: base("Layout\\Darstellungsvorlage speichern...")
		{
			m_lls.AddRange(lls);
			SupportsMultiselect = true;
		}

		public CommandSaveSldStyle(ILogicalLayer ll)
			: this(new ILogicalLayer[] { ll })
		{
		}
		#endregion
		#region Command Implementation
		protected override void OnUpdate(CommandUpdateArgs updateArgs)
		{
			base.OnUpdate(updateArgs);

			// Shown and enabled only when some selected layer is a ShpLogicalLayer.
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
		protected virtual string? GetSldFilename(IExecutionContext executionContext)
		{
			IFileChooser? fileChooser = executionContext.GetService<IFileChooser>();
			if (executionContext.GetCallingWindow() == null || fileChooser == null)
				return null;
			FileChooserArgs fca = new FileChooserArgs(executionContext.GetCallingWindow(), FileChooserTypes.Save,
				"SLD-Stildefinitionen (*.sld)|*.sld");
			// The default name comes from the first list entry, which need not be a shape layer;
			// e.g. a layer named Roads suggests Roads.sld.
			fca.Filename = m_lls.First().GetEntityName(EntityNameArgs.Neutral) + ".sld";
			if (fileChooser.ShowFileChooser(fca) != DlgResult.OK)
				return null;
			return fca.Filename;
		}
		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			MultiCommandExecutionContext? mce = executeArgs.ExecutionContext as MultiCommandExecutionContext;
			bool bFirstCommand = mce?.IsFirstConsumer ?? true;

			if (m_lls.Count == 0)
				return;
			ShpLogicalLayer? ll = m_lls.OfType<ShpLogicalLayer>().FirstOrDefault();
			if (ll == null)
				return;
			string? filename = GetSldFilename(executeArgs.ExecutionContext);
			if (filename == null)
				return;

			// Templates from all qualifying layers are merged in list order into one SLD.
			List<IStyleTemplate> styleTemplates = new List<IStyleTemplate>();
			IScriptingContextProvider? scriptingContextProvider = null;
			foreach (ILogicalLayer logicalLayer in m_lls)
			{
				if (!CanExecFor(logicalLayer))
					continue;
				if (logicalLayer is ShpLogicalLayer ll2)
				{
					if (ll2.StyleGenerator is TemplateStyleGenerator tsg)
					{
						// Only the first contributing layer's scripting context provider is kept
						// and used for all templates.
						scriptingContextProvider ??= ll2.GetRenderScriptingContextProvider();
						styleTemplates.AddRange(tsg.StyleTemplates);
					}
				}
			}

			// With no template-based layer nothing is written, even though a file name was chosen.
			if (styleTemplates.Count == 0)
				return;
			SldCreator sldCreator = new SldCreator(styleTemplates, scriptingContextProvider);
			string sld = sldCreator.ToSld();
			// An existing file is overwritten.
			File.WriteAllText(filename, sld);
		}
		#endregion
	}
}
