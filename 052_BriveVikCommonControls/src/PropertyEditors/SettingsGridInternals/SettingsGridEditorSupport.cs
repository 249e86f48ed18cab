using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using BriveVik.Common.Controls.TypeEditors.Services;
using BriveVik.Common.Graphics.TypeEditors.Attributes;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.PropertyEditors.SettingsGridInternals
{
	/// <summary>
	/// Klasse zur Unterstützung der Grid-Editoren: Stellt die Beziehung zum Grid sicher
	/// </summary>
	class SettingsGridEditorSupport : IServiceProvider, ITypeDescriptorContextDisplayStyle
	{
		/// <summary>
		/// Zwischengespeicherter Editor-Service
		/// </summary>
		private ControlBasedWindowsFormsEditorService _EditService;

		/// <summary>
		/// Ausrichtung des Dropdown im Bezug auf das DLD
		/// </summary>
		private Rectangle _DropDownAlign = Rectangle.Empty;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="settingsGrid">SettingsGrid, auf dem der Editor läuft</param>
		/// <param name="dropDownAlign">Ausrichtung des Dropdown im Bezug auf das SettingsGrid</param>
		public SettingsGridEditorSupport(SettingsGrid settingsGrid, Rectangle dropDownAlign)
		{
			SettingsGrid = settingsGrid;
			DropDownAlign = dropDownAlign;
		}

		/// <summary>
		/// Gibt das SettingsGrid zurück
		/// </summary>
		public SettingsGrid SettingsGrid
		{
			get;
			private set;
		}

		/// <summary>
		/// Ausrichtung
		/// </summary>
		public Rectangle DropDownAlign
		{
			get
			{
				return _DropDownAlign;
			}
			set
			{
				_DropDownAlign = value;
				// A changed alignment drops the cached service so the next request builds one with
				// the new alignment.
				_EditService = null;
			}
		}

		/// <summary>
		/// Gets the service object of the specified type.
		/// </summary>
		/// <param name="serviceType">An object that specifies the type of service object to get.</param>
		/// <returns>
		/// A service object of type serviceType.
		/// -or-
		/// null if there is no service object of type serviceType.
		/// </returns>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IWindowsFormsEditorService))
			{
				return GetEditService();
			}
			else if (serviceType == typeof(ITypeDescriptorContextDisplayStyle))
			{
				return this;
			}
			else if (serviceType == typeof(Control))
			{
				// The assertion always fails and traces a hint; the grid is still returned.
				TraceHelper.Assert("Bitte prüfen: Wenn tatsächlich ein Control als Parent benötigt wird: Ok. Für Farben usw. eher nach ITypeDescriptorContextDisplayStyle fragen!", false);
				return SettingsGrid;
			}
			else if (serviceType == typeof(IWin32Window))
			{
				return this.SettingsGrid;
			}
			else if (serviceType == typeof(IWindow))
			{
				return this.SettingsGrid.ToIWindow();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the edit service.
		/// </summary>
		/// <returns>Editor-Service</returns>
		private ControlBasedWindowsFormsEditorService GetEditService()
		{
			if (_EditService != null)
			{
				return _EditService;
			}
			// An empty alignment selects the constructor without alignment.
			if (DropDownAlign.IsEmpty)
			{
				_EditService = new SettingsGridBasedWindowsFormsEditorService(this.SettingsGrid);
			}
			else
			{
				_EditService = new SettingsGridBasedWindowsFormsEditorService(this.SettingsGrid, DropDownAlign);
			}
			// DropDownWidth is copied once when the service is built; later grid changes need a
			// new service.
			_EditService.DropDownWidth = this.SettingsGrid.DropDownWidth;
			return _EditService;
		}

		#region ITypeDescriptorContextDisplayStyle Member

		/// <summary>
		/// Schriftart
		/// </summary>
		public Drawing.Font Font
		{
			get
			{
				// Font and colors are read from the grid on every call, so they follow its current
				// settings.
				return this.SettingsGrid.Font.FromGDI();
			}
		}

		/// <summary>
		/// Vordergrundfarbe zurückgeben
		/// </summary>
		public Drawing.Color ForeColor
		{
			get
			{
				return this.SettingsGrid.ForeColor.FromGDI();
			}
		}

		/// <summary>
		/// Hintergrundfarbe zurückgeben
		/// </summary>
		public Drawing.Color BackColor
		{
			get
			{
				return this.SettingsGrid.BackColor.FromGDI();
			}
		}

		/// <summary>
		/// Ausrichtung zurückgeben
		/// </summary>
		public Drawing.StringAlignment Alignment
		{
			get
			{
				return BriveVik.Drawing.StringAlignment.Near;
			}
		}
		#endregion
	}
}
