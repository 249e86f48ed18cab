/*
 * Switches the map view into a distance-measuring mouse mode. The command is enabled only when the
 * selected object, or else the selection target, lies under a geographic area. On the first run in
 * the process, it tries to turn the command's icon into a bitmap cursor for the mode. The mode
 * restores the default mode when finished. When it finishes, or when its context-menu item is
 * chosen, the measured line is inserted as an image inside one undo group. Subclasses can replace
 * the mode, the caption and the comment.
 */
using System;
using System.ComponentModel;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics.Cursors;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Mouse;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Windows.Forms;
using SysColor = System.Drawing.Color;
using BriveVik.Common.Graphics;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Edit
{
	[CommandOrdinal(181)]
	[Category(@"Edit\Rest")]
	public class CommandStartMeasureDistanceMode : MapViewCommand
	{
		/// <summary>
		/// Static, so the cursor attempt happens once for all instances. It is set before the try
		/// block, so a failed attempt is not retried.
		/// </summary>
		private static bool _changedModeCursor;
		public CommandStartMeasureDistanceMode(IContainer c)
			: base(c, MapView_Command_Resources.CommandStartMeasureDistanceMode_Text)
		{
		}

		protected override string GetXamlImageContent()
		{
			return Common.Resources.Messen;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) return;
			MapContainer.Focus();
			MapView.SetNewMode(CreateMeasureDistanceMode());
		}

		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled()) return false;
			WindowlessComponent ss = MapContainer?.UniqueSelectedObject;
			if (ss == null) ss = MapContainer?.SelectionTarget;
			// The command is enabled only if a geographic area is found through the typed-parent
			// lookup.
			if (ss != null) ss = ss.FindTypedParent<GeographicArea>();
			return ss != null;
		}

		public IMouseMode CreateMeasureDistanceMode()
		{
			if (BriveVik.Common.Graphics.Cursors.BitmapCursor.Enabled && MapContainer!=null && !_changedModeCursor)
			{
				_changedModeCursor = true;
				try
				{
					var size = MapContainer.GetDpiAware(16);
					 var img = GetIcon(new IconProviderArgs(new Size(size, size), Color.White, MapContainer?.DrawingFactory));

					var cursor = BriveVik.Common.Graphics.Cursors.BitmapCursor.CreateIconCursor(img, Cursors.Arrow);
					// DefaultCursor is static on MeasureDistanceMode, so every mode created
					// afterwards uses this cursor.
					MeasureDistanceMode.DefaultCursor = cursor;
				}
				catch
				{
					// Any failure while building the cursor turns bitmap cursors off globally, not
					// just for this command.
					BriveVik.Common.Graphics.Cursors.BitmapCursor.Enabled = false;
				}
			}

			var mode = InternalCreateMouseMode();
			mode.AddContextMenuCommand(MapView_Command_Resources.LinieAlsGrafikEinfuegen,CmdAddLineAsImage);
			mode.RestoreDefaultModeOnFinish = true;
			// Finishing inserts the line but does not end the selection. The context-menu path
			// inserts the line and also ends the selection.
			mode.Finished += Mode_Finished;
			return mode;
		}

		private void Mode_Finished(object sender, EventArgs e)
		{
			InsertLineAsImage(((MeasureDistanceMode) sender), false);
		}

		protected virtual MeasureDistanceMode InternalCreateMouseMode()
		{
			return new MeasureDistanceMode(MapContainer);
		}

		/// <summary>
		/// When this is unset, AddAuxiliariesAsImage receives null.
		/// </summary>
		public Func<ElementFactory> ImageFactoryProvider { get; set; }
		
		protected virtual string GetSaveAsImageComment(MeasureDistanceMode mode)
		{
			return mode.LastStatusText;
		}

		protected virtual string GetSaveAsImageCaption(MeasureDistanceMode mode)
		{
			return MapView_Command_Resources.Entfernungsmessung;
		}

		private void CmdAddLineAsImage(object sender, EventArgs ea)
		{
			var crm = (MeasureDistanceMode) sender;
			InsertLineAsImage(crm, true);
		}

		private void InsertLineAsImage(MeasureDistanceMode crm, bool endSelection)
		{
			if (UndoManager != null)
			{
				UndoManager.BeginContainer(MapView_Command_Resources.LinieAlsGrafikEinfuegen, null);
			}
			var crmA = crm.AddAuxiliariesAsImage(ImageFactoryProvider?.Invoke());
			// Change events stay suspended while Comment and Caption are set, then resume. The
			// caption is requested from GetNextCaption under the image's parent, starting from the
			// caption text with " 1" appended.
			crmA.SuspendChangedEvent();
			crmA.Comment = GetSaveAsImageComment(crm);
			crmA.Caption = LTComponentHelper.GetNextCaption(crmA.Parent, GetSaveAsImageCaption(crm)+" 1", true);
			crmA.ResumeChangedEvent();
			if (UndoManager != null)
			{
				UndoManager.EndContainer();
			}
			// Only the context-menu command passes true here.
			if (endSelection)
			{
				crm.EndSelection(true);
			}
		}
	}

}
