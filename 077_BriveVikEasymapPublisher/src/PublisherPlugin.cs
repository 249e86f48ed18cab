using System;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Publisher.Menu;

namespace BriveVik.Easymap.Publisher
{
    /// <summary>
    /// The publisher add-in (easymap explorer): puts the explorer menu into every open and later
    /// opened document, adds the explorer group to the welcome screen and opens the publish wizard.
    /// </summary>
    public sealed class PublisherPlugin : IEMPlugin, IDisposable
    {
        EMPluginManager _Manager;

        public void Initialize(EMPluginManager manager)
        {
            _Manager = manager;

            // The welcome screen events are static, so they are attached once here.
            XplorerMenu.AttachWelcomeScreen();

            manager.Application.Documents.Added += Documents_Added;
            foreach (EMDocument doc in manager.Application.Documents)
            {
                XplorerMenu.OnDocumentAdded(doc);
            }
        }

        public void UnInitialize(EMPluginManager manager)
        {
            manager.Application.Documents.Added -= Documents_Added;
            _Manager = null;
        }

        void Documents_Added(object sender, EventArgs e)
        {
            XplorerMenu.OnDocumentAdded((EMDocument)sender);
        }

        /// <summary>
        /// Opens the publish wizard for the document. With showCreateTestzugang the login page
        /// opens the registration of a trial account right away.
        /// </summary>
        public static void ShowDialog(EMDocument doc, bool showCreateTestzugang)
        {
            if (doc == null)
            {
                throw new ArgumentNullException(nameof(doc));
            }

            using (var management = new Management(doc))
            {
                try
                {
                    // A document with parts the web portal can't show is refused before the wizard opens.
                    management.VerifySupported();
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(doc.Form.ToIWindow(), ex);
                    return;
                }

                using (var wizard = new frmWizard())
                {
                    wizard.CurrentEVAccess = management;
                    wizard.ShowCreateTestzugang = showCreateTestzugang;
                    wizard.ShowDialog(doc.Form);
                }
            }
        }

        public void Dispose()
        {
            _Manager = null;
        }
    }
}
