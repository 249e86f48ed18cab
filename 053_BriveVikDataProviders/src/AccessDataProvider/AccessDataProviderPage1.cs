/*
 * Wizard page where the user picks the Access database file, with the Access filter, extension,
 * icon and a recent-files list keyed to that extension. The provider's Filename is copied into the
 * page on initialisation and on each activation, and every change on the page is written back to
 * it, which through the Filename setter raises settings-changed.
 */
using Extensions = BriveVik.Drawing.Winforms.Extensions;
using System;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Data.Providers.AccessDataProvider
{
    public class AccessDataProviderPage1 : PageChooseFilename
    {
        public AccessDataProviderPage1()
        {
            InitializeComponent();

            FileFilter = Resources.AccessDataProviderFileDialogFilter;
            DefaultExtension = Resources.AccessDataProviderDefaultExtension;
            MruSubKey = MRUList.GetMRUSubkeyForExtension(DefaultExtension);
            CaptionImageIconProvider = new IconSupport(Extensions.FromGDI(Resources.MSACCESS));
        }

        private void AccessDataProviderPage1_PageActivating(object? sender, EventArgs e)
        {
            AccessDataProvider c = (AccessDataProvider)this.Provider;
            // An empty Filename on the provider leaves whatever the page already shows.
            if (!string.IsNullOrEmpty(c.Filename))
                FileName = c.Filename;
        }

        private void AccessDataProviderPage1_Changed(object? sender, EventArgs e)
        {
            AccessDataProvider c = (AccessDataProvider)this.Provider;
            // Writes on every change, so an edited name reaches the provider before the page is
            // left.
            c.Filename = FileName;
        }

        protected override void InitProvider()
        {
            AccessDataProvider c = (AccessDataProvider)Provider;
            if (!string.IsNullOrEmpty(c.Filename))
                FileName = c.Filename;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(AccessDataProviderPage1));
            SuspendLayout();
            // 
            // AccessDataProviderPage1
            // 
            componentResourceManager.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "AccessDataProviderPage1";
            PageActivating += new EventHandler(AccessDataProviderPage1_PageActivating);
            Changed += new EventHandler(AccessDataProviderPage1_Changed);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
