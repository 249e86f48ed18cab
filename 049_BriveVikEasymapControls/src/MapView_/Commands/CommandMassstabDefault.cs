/*
 * Resets each selected zoomable container by setting its Location to its parent's UsableArea and
 * calling ResetView. All changes are grouped in one undo container. The command is enabled only
 * when at least one selected object is a WindowlessZoomableContainer.
 */
using System.ComponentModel;
using System.Linq;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Localization;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.Controls.MapView_.Commands
{
	#region CommandMassstabDefault
	[CommandOrdinal(182)]
	[Category("Edit\\Scale")]
	public class CommandMassstabDefault : MapViewCommand
	{
		public CommandMassstabDefault(IContainer c) : base(c, MapView_Command_Resources.CommandMassstabDefault_Text) 
			=> this.InitializeComponent();
		private LocalizedText localizedTextStandardMaszstab;
		private IContainer components;

		private void InitializeComponent()
		{
			this.components = new Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandMassstabDefault));
			this.localizedTextStandardMaszstab = new LocalizedText(this.components);
			resources.ApplyResources(this.localizedTextStandardMaszstab, "localizedTextStandardMaszstab");
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled())
				return false;
			if (MapContainer != null)
				return MapContainer.SelectedObjects.Where(so => so is WindowlessZoomableContainer).FirstOrDefault() != null;
			return false;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;

			if (MapContainer == null)
				throw new System.InvalidOperationException();

			if (UndoManager != null)
				UndoManager.BeginContainer(localizedTextStandardMaszstab);

			try
			{
			// Each selected object is cast to WindowlessComponent; those that are not zoomable
			// containers are skipped.
			foreach (WindowlessComponent wc in MapContainer.SelectedObjects)
			{
				var wzc = wc as WindowlessZoomableContainer;
				if (wzc != null)
				{
					var parent = wzc.Parent;
					wzc.Location = parent.UsableArea;
					wzc.ResetView();
				}
			}

			}
			finally
			{
				// EndContainer runs in finally, so the undo container is closed even if a reset
				// throws.
				if (UndoManager != null)
					UndoManager.EndContainer();
			}
		}
	}
	#endregion
}
