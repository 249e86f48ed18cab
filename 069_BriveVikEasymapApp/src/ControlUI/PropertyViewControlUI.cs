using System;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.PropertyView;

namespace BriveVik.Easymap.App.ControlUI
{
	/// <summary>
	/// Control UI of the property panel (Eigenschaften): docks on the right together with the
	/// table windows and shows the properties of the selected objects.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class PropertyViewControlUI : DockingControlUI
	{
		private PropertyView m_View;

		public PropertyViewControlUI()
			: base()
		{
			TraceCreation("PropertyViewControlUI()");
		}

		#region Docking defaults

		public override Type[] DockingFindWindow
		{
			get
			{
				return new Type[] {
					typeof(PropertyView),
					typeof(GridControl)
				};
			}
		}

		public override Type[] DockingFindZone
		{
			get { return DockingFindWindow; }
		}

		public override Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates
		{
			get
			{
				return new Crownwood.DotNetMagic.Docking.State[] {
					Crownwood.DotNetMagic.Docking.State.AutoOver,
					Crownwood.DotNetMagic.Docking.State.FloatingOver
				};
			}
		}

		public override Crownwood.DotNetMagic.Docking.State DockingState
		{
			get { return Crownwood.DotNetMagic.Docking.State.DockRight; }
		}

		public override bool DockingAutoHiddenDefault
		{
			get { return false; }
		}

		#endregion

		public override void Bind(ILTComponent o)
		{
			base.Bind(o);
			m_View = o as PropertyView;
		}

		/// <summary>
		/// Shows the objects selected on the active page.
		/// </summary>
		public void Initialize()
		{
			if (m_View == null || Document == null)
				return;
			var host = Document.ActivePage?.MapContainer;
			if (host != null)
				m_View.SelectectedObjects = host.SelectedObjects.Cast<object>().ToArray();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				m_View = null;
			base.Dispose(disposing);
		}
	}
}
