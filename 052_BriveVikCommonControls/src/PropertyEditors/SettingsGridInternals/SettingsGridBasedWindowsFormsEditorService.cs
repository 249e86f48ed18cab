using System.Drawing;
using System.Windows.Forms;
using BriveVik.Theming.Winforms;
using BriveVik.Common.Controls.TypeEditors.Services;

using BriveVik.Common.Graphics.TypeEditors;
using BriveVik.Common.Graphics.TypeEditors.Attributes;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Klasse zum darstellen von Designern
	/// </summary>
	class SettingsGridBasedWindowsFormsEditorService : ControlBasedWindowsFormsEditorService
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="settingsGrid">Das SettingsGrid</param>
		public SettingsGridBasedWindowsFormsEditorService(SettingsGrid settingsGrid) : base(settingsGrid)
		{
		}
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="settingsGrid">SettingsGrid auf dem der Editor läuft</param>
		/// <param name="dropDownAlign">Ausrichtung des Dropdown im Bezug auf das DLD</param>
		public SettingsGridBasedWindowsFormsEditorService(SettingsGrid settingsGrid, Rectangle dropDownAlign) : base(settingsGrid, dropDownAlign)
		{
		}

		/// <summary>
		/// Erstellt das Formular, das das Control umschließt, und wendet das Thema des SettingsGrid an.
		/// </summary>
		/// <returns>Formular</returns>
		protected override Form CreateControlWrappingForm(Control control)
		{
			Form dropContainer = base.CreateControlWrappingForm(control);

			// Theme and flat toolstrip renderer are applied only when the host is a SettingsGrid;
			// otherwise the base form is returned as is.
			var settingsGrid = HostingForm as SettingsGrid;
			if (dropContainer != null && settingsGrid != null)
			{
				settingsGrid.ApplyTheme(dropContainer);
				ToolstripHelper.ApplyRenderer(ThemedToolstripRenderer.Instance(ToolstripModes.Flat), dropContainer, true, true);
			}
			return dropContainer;
		}
	}
}
