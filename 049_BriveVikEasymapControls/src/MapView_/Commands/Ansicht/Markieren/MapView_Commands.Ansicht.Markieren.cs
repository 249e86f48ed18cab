/*
 * Selection commands for the map view: one selects every child of the container's current
 * selection target, and the other clears the marking by wrapping a command built for MapContainer.
 * CommandMarkAll does nothing when the view is not selectable. CommandMVMarkierungAufheben
 * supplies both a template instance and its construction arguments to MapViewWrappedCommand, and
 * both receive the same MapContainer.
 */
using System.ComponentModel;
namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
	using WindowlessComponents = global::BriveVik.WindowlessComponents;
	[Category(@"Edit\Mark")]
	[Common.CommandSupport.CommandOrdinal(158)]
	public class CommandMarkAll : MapViewCommand
	{
		#region Template
		public CommandMarkAll(IContainer c)  : base(c, MapView_Command_Resources.CommandMarkAll_Text)
		{}
		protected override Common.UIElements.Keys DefaultShortcutKeys { get => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.A); }
		#endregion Template

		#region Execute/Check/Available

		protected override bool CalcVisible()
		{
			return base.CalcVisible();
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		protected override void OnExecute(Common.CommandSupport.CommandExecuteArgs commandExecuteArgs)
		{
			if (CancelExecution(commandExecuteArgs)) {
				return;
			}

			// With selection turned off, Ctrl+A leaves the selection untouched.
			if (!MapView.Selectable) {
				return;
			}

			MapContainer.SelectionTarget.SelectAllChilds();
		}
		#endregion Execute/Check/Available
	}



	[Category(@"Edit\Mark")]
	[Common.CommandSupport.CommandOrdinal(160)]
	public class CommandMVMarkierungAufheben : MapViewWrappedCommand
	{
		#region Template
		public CommandMVMarkierungAufheben(IContainer c)  : base(c, MapView_Command_Resources.CommandMVMarkierungAufheben_Text)
		{ }

		protected override Common.UIElements.Keys DefaultShortcutKeys { get => (Common.UIElements.Keys)(Common.UIElements.Keys.Control | Common.UIElements.Keys.D); }

		/// <summary>
		/// The template and GetConstructionArgs must stay consistent: both pass only MapContainer
		/// to the wrapped command's constructor.
		/// </summary>
		protected override Common.CommandSupport.Command CreateTemplate()
		{
			return new WindowlessComponents.Special.Predefined.Markierung.Commands.CommandMarkierungAufheben(MapContainer);
		}
		protected override object[] GetConstructionArgs()
		{
			return new object[] { MapContainer };
		}
		#endregion Template
	}
}
