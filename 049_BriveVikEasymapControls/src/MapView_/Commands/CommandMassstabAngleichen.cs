/*
 * Gives the selected map-scale objects the scale of another map-scale object that the user picks
 * in a dialog. All IMapScaleObject components found by the object navigator are offered as
 * sources. If exactly one object is selected, that object is removed from the list of sources. The
 * first candidate under the container root that is a GeographicArea is preselected. On OK, the
 * chosen object's scale is applied to every selected map-scale object, and optionally their
 * location too, inside one undo container.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Localization;
using BriveVik.Easymap.Controls.Dialogs;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Maps.Layout;

namespace BriveVik.Easymap.Controls.MapView_.Commands
{
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	#region CommandMassstabAngleichen
	[CommandOrdinal(181)]
	[Category("Edit\\Scale")]
	public class CommandMassstabAngleichen : MapViewCommand
	{
		public CommandMassstabAngleichen(IContainer c) : base(c, MapView_Command_Resources.CommandMassstabAngleichen_Text) 
			=> this.InitializeComponent();
		private LocalizedText localizedTextMaszstabAngleichen;
		private IContainer components;

		private void InitializeComponent()
		{
			this.components = new Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandMassstabAngleichen));
			this.localizedTextMaszstabAngleichen = new LocalizedText(this.components);
			resources.ApplyResources(this.localizedTextMaszstabAngleichen, "localizedTextMaszstabAngleichen");
		}

		/// <summary>
		/// Enabled only when the base allows it and at least one selected object implements
		/// IMapScaleObject.
		/// </summary>
		protected override bool CalcEnabled()
		{
			if (!base.CalcEnabled())
				return false;
			if (MapContainer != null)
				return MapContainer.SelectedObjects.Where(so => so is WindowlessComponents.Special.IMapScaleObject).FirstOrDefault() != null;
			return false;
		}

		protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs))
				return;

			var ObjectNavigator = MapView.ObjectNavigator;
			if (ObjectNavigator == null || MapContainer == null)
				throw new System.InvalidOperationException();

			using (var form = new DlgAdaptMaszstab())
			{
			var relevantComponents = ObjectNavigator.FindTypedObject(typeof(WindowlessComponents.Special.IMapScaleObject), false);
			var selobjs = MapContainer.GetSelectedObjects<WindowlessComponents.Special.IMapScaleObject>();
			// Only a single selection is excluded; with several selected objects, all of them stay
			// available as sources.
			if (selobjs.Count == 1)
				relevantComponents.Remove(selobjs[0] as Common.ComponentModel.ILTComponent);
			// With no candidates the method returns without showing the dialog, which the using
			// block disposes.
			if (relevantComponents.Count == 0)
				return;

			var mpo = commandExecuteArgs.GetParentWindow();
			GeographicArea ga = null;
			var list = new System.Collections.Generic.List<WindowlessComponent>();
			foreach (WindowlessComponents.Special.IMapScaleObject o in relevantComponents)
			{
				var wc = o as WindowlessComponent;
				list.Add(wc);
				// ga is set from the first candidate under the root, in navigator order. If that
				// candidate is not a GeographicArea, ga stays null and later candidates are still
				// checked.
				if (ga == null)
					if (wc.IsChildOf(MapContainer.Root))
						ga = wc as GeographicArea;
			}
			form.GeographicAreas = list;
			if (ga != null)
				form.Selected = ga;
			if (form.ShowDialog(mpo) == DialogResult.OK)
			{
				// Begin and End bracket all scale changes as one undo step; End sits in finally so
				// it also runs on exceptions.
				if (UndoManager != null)
					UndoManager.BeginContainer(localizedTextMaszstabAngleichen);
				try
				{
					var sourceObject = (WindowlessComponents.Special.IMapScaleObject)form.Selected;
					// The source scale is read once and applied unchanged to every selected
					// object.
					var toScale = sourceObject.GetMapScale();
					foreach (WindowlessComponents.Special.IMapScaleObject o in selobjs)
					{
						o.SetMapScale(toScale, form.ScaleChangeMode);
						// PutOn runs only when the dialog asks to adapt the location, using the
						// same change mode as the scale.
						if (form.AdaptLocation)
							o.PutOn(sourceObject, form.ScaleChangeMode);
					}
				}
				finally
				{
					if (UndoManager != null)
						UndoManager.EndContainer();
				}
			}
			}
		}
	}
	#endregion
}
