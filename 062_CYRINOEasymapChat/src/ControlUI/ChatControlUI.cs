/*
 * Docking wrapper that hosts a ChatWindow in the application's docking layout. Its overrides place
 * the window next to a PropertyView, prefer zones holding a PropertyView or GridControl, exclude
 * the top and bottom docks, and start docked right. Bind takes the bound control as the ChatWindow
 * and makes this object its service provider, so the window's service lookups reach this UI first.
 * Deletion, undeletion and disposal detach and reattach that link and the visual-style
 * subscription.
 */
using System;
using System.Xml;
using CYRINO.Easymap.Chat.Controls;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Easymap;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.PropertyView;

namespace CYRINO.Easymap.Chat.ControlUI
{
	[BoundProperty("ControlName", BindingType.AtRunTime)]
	public class ChatControlUI
		:
		DockingControlUI
	{
		/// <summary>
		/// Read from the saved layout in ReadXml and reset to false by AttachEvents.
		/// </summary>
		private bool _ContentWasAutoHidden;

		protected ChatWindow? m_ChatWindow;
		public ChatControlUI()
		{
		}

		public override Type[] DockingFindWindow
		{
			get
			{
				return new Type[]
				{
					typeof(PropertyView)
				};
			}
		}

		public override Type[] DockingFindZone
		{
			get
			{
				return new Type[]
				{
					typeof(PropertyView),
					typeof(GridControl)
				};
			}
		}

		public override Crownwood.DotNetMagic.Docking.State DockingState
		{
			get
			{
				return Crownwood.DotNetMagic.Docking.State.DockRight;
			}
		}
        
		public override Crownwood.DotNetMagic.Docking.State[] DockingFindZoneExcludeStates
		{
			get
			{
				return new Crownwood.DotNetMagic.Docking.State[]
				{
					Crownwood.DotNetMagic.Docking.State.DockBottom,
					Crownwood.DotNetMagic.Docking.State.DockTop
				};
			}
		}

		protected override bool InsertTabImages()
		{
			return false;
		}

		public override bool DockingAutoHiddenDefault
		{
			get
			{
				// Auto-hidden by default only when the global properties window mode is Autohide.
				return GlobalSettings.Current.PropertiesWindow == GlobalSettings.PropertiesWindowMode.Autohide;
			}
		}

		public override bool DockingUseTabs
		{
			get
			{
				return false;
			}
		}

		protected override bool ActivateControlForceAutoMaximize
		{
			get
			{
				return false;
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper galtatix = new LTXmlReaderHelper(reader);

			// galtatix falls back to the current field value when the attribute is absent.
			_ContentWasAutoHidden = galtatix.GetAttribute("ContentIsAutoHidden", _ContentWasAutoHidden);

			galtatix.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}


		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper galtatix = new LTXmlWriterHelper(writer);

			// The attribute is written only once docking content exists; without it ReadXml keeps
			// the field's current value.
			if (dockingContent != null)
				galtatix.WriteAttributeString("ContentIsAutoHidden", dockingContent.IsAutoHidden);

			galtatix.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		#region ILTBindableComponent


		public override void Bind(ILTComponent? o)
		{
			base.Bind(o);

			// The cast throws if the bound control is not a ChatWindow; AttachEvents then
			// dereferences m_ChatWindow without a null check.
			m_ChatWindow = (ChatWindow?)Control;

			AttachEvents();
		}


		protected override void Dispose(bool disposing)
		{
			// Cleared before base disposal so the window no longer hands service requests to this
			// UI.
			if (m_ChatWindow != null)
				m_ChatWindow.ServiceProvider = null;

			DetachEvents();

			base.Dispose(disposing);

			m_ChatWindow = null;
		}
		#endregion ILTBindableComponent

		protected override void DeleteControl()
		{
			DetachEvents();
			base.DeleteControl();
		}



		protected override void UndeleteControl()
		{
			base.UndeleteControl();
			AttachEvents();
		}



		void AttachEvents()
		{
			_ContentWasAutoHidden = false;

			m_ChatWindow!.ServiceProvider = this;
			GlobalSettings.VisualStyleChanged += GlobalSettings_VisualStyleChanged;
		}


		void DetachEvents()
		{
			GlobalSettings.VisualStyleChanged -= GlobalSettings_VisualStyleChanged;
		}

		private void GlobalSettings_VisualStyleChanged(object? sender, EventArgs e)
		{
			// Reloads the page after a visual-style change; ScriptObject.GetInfo builds its colors
			// and theme name from the current settings on each call.
			m_ChatWindow?.ReloadPage();
		}
	}
}
