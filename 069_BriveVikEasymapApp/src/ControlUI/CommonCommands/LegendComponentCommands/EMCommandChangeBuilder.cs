using System;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis.LegendComponents.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.Commands;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.LegendComponentCommands
{
	/// <summary>
	/// Changes the layout (builder) of a legend as one undo step of the document.
	/// </summary>
	public class EMCommandChangeBuilder : CommandChangeBuilder
	{
		public EMCommandChangeBuilder(LegendComponent legendComponent, Type builderType)
			: base(legendComponent, builderType)
		{
			// The layout's name, as the legend wizard's layout page shows it; the undo step reads it too.
			Text = MetaInfos.GetDescription(builderType);
		}

		public EMDocument Document { get; set; }

		protected override void OnExecute(CommandExecuteArgs executeArgs)
		{
			var undo = Document?.UndoManager;
			undo?.BeginContainer(this.Text);
			try
			{
				base.OnExecute(executeArgs);
			}
			finally
			{
				undo?.EndContainer();
			}
		}
	}
}
