/*
 * Connects a georeferenced image component to the application UI. Bind marks the image with a demo
 * text under a demo license and attaches layer and map command managers that show as submenus.
 * Dispose releases those managers again.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager;

using BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace BriveVik.WindowlessComponents.Special.GeoTiff
{
	[BoundProperty("ControlName", BindingType.Shadow)]
	public class GeoTiffControlUI : WindowlessComponentControlUI
	{
		static GeoTiffControlUI()
		{
			Initializer.Initialize();
		}

		InseldarstellungLayerCommandManager m_layerCmdMgr;
		InseldarstellungMapCommandManager m_mapCmdMgr;
		GeoreferencedImage m_georefImg;

		#region LTControlUI Members

		public override void Bind(ILTComponent o)
		{
			base.Bind(o);
			// Bound as GeoreferencedImage rather than GeoTiff, so the base image type receives the
			// demo text.
			m_georefImg = o as GeoreferencedImage;
			var licenseInfo = EMApplication.Current.GetLicenseInfo(Document);
			if (licenseInfo.IsDemoVersion)
				m_georefImg.DemoString = GeoTiff_Resources.DEMO;
			if (WindowlessComponent != null)
			{
				m_layerCmdMgr = new InseldarstellungLayerCommandManager(WindowlessComponent, Document);
				m_layerCmdMgr.UseSubMenu = true;
				m_layerCmdMgr.Attach();
				m_mapCmdMgr = new InseldarstellungMapCommandManager(WindowlessComponent, Document);
				// The map command manager is always created and attached, but is enabled only when
				// its static setting shows map commands among the layer commands.
				m_mapCmdMgr.Enabled = InseldarstellungMapCommandManager.ShowInseldarstellungMapCommandsAsLayerCommands;
				m_mapCmdMgr.UseSubMenu = true;
				m_mapCmdMgr.Attach();
				WindowlessComponent.Commands.UpdateCommands += Commands_UpdateCommands;
			}

		}

		private void Commands_UpdateCommands(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// The managers are released only on explicit disposal, not on the finalizer path.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DisposeInseldarstellungManagers();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Nulls each manager after disposing it, so a repeated call finds nothing left to dispose.
		/// </summary>
		protected void DisposeInseldarstellungManagers()
		{
			if (m_layerCmdMgr != null) m_layerCmdMgr.Dispose();
			m_layerCmdMgr = null;
			if (m_mapCmdMgr != null) m_mapCmdMgr.Dispose();
			m_mapCmdMgr = null;
		}

		#endregion
	}
}
