using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.AccessDataProvider
{
	/// <summary>
	/// Summary description for AccessDataProviderPage3.
	/// </summary>
	public class AccessDataProviderPage3 : PageChooseOrder
	{
		/// <summary>
		/// Filename the order list was last built for; a change means the saved sort entries no
		/// longer apply.
		/// </summary>
		private String oldFilename;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AccessDataProviderPage3()
		{
			// This call is required by the Windows Form Designer.
			this.InitializeComponent();

		}
		public override void Activate()
		{
			// The cast assumes this page is only hosted for an AccessDataProvider; any other
			// provider throws InvalidCastException here.
			AccessDataProvider provider = (AccessDataProvider) this.Provider;
			// On a new file the old sort entries may name columns that no longer exist, so the
			// list is reset instead of revalidated.
			if (provider.Filename != oldFilename) { // new Filename
				lstItems.Items.Clear();
				cmbColumns.SelectedIndex = -1;
				cmbDirection.SelectedIndex = 0;
				oldFilename = provider.Filename;
			} else {
				// Same file as before, so the kept entries still apply and only the page's valid
				// state is refreshed.
				ValidatePage(false);
			}

			// Runs after the reset so the base page activates with the current list contents.
			base.Activate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( AccessDataProviderPage3 ) );
			this.SuspendLayout();
			// 
			// AccessDataProviderPage3
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "AccessDataProviderPage3";
			this.ResumeLayout( false );

		}
		#endregion
	}
}
