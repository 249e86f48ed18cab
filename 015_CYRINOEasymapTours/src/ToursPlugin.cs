/*
 * Registers the tours feature with the host application, but only when the product license check
 * passes; otherwise Initialize returns before subscribing or attaching anything. Once licensed, it
 * gives every open document a per-document state and subscribes to the document collection's Added
 * event so later documents get one too. For each document, any state already held by the plugin
 * manager is reused, a new one is created and stored only when none exists, and the state is then
 * attached to the document.
 */
using System;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document.Licenses;

namespace CYRINO.Easymap.Tours {
    internal class ToursPlugin : IEMPlugin {
        private EMPluginManager _pluginManager;
        private const string ProductId = "EasyMap Tourenplanung";
        public const string Audience = @"https://xserver.example";

        /// <summary>
        /// Prüft ob die Schnittstelle lizenziert wurde
        /// </summary>
        internal static bool IsLicensed() {
            return FeatureLicenses.IsProductLicensed(ProductId);
        }

        public void Initialize(EMPluginManager manager) {
            // Without a license _pluginManager stays null, so AddDocument, which dereferences it,
            // is never reached.
            if (!IsLicensed()) {
                return;
            }
            _pluginManager = manager;
            _pluginManager.Application.Documents.Added += Documents_Added;
            foreach (EMDocument doc in _pluginManager.Application.Documents) {
                AddDocument(doc);
            }
        }

        public void UnInitialize(EMPluginManager manager) {
            // Unsubscribes through the manager passed in rather than the stored field, which is
            // null when the license check failed.
            manager.Application.Documents.Added -= Documents_Added;
        }

        private void Documents_Added(object sender, EventArgs e) {
            EMDocument newDoc = (EMDocument) sender;
            AddDocument(newDoc);
        }

        private void AddDocument(EMDocument doc) {
            ToursDocumentState state = (ToursDocumentState) _pluginManager.GetDocumentState(this, doc);
            if (state == null) {
                state = new ToursDocumentState();
                _pluginManager.SetDocumentState(this, doc, state);
            }
            // Attach runs for reused states too, so each call builds and inserts a fresh menu
            // item.
            state.Attach(doc);
        }

        /// <inheritdoc />
        public void Dispose() {
            _pluginManager = null;
        }
    }
}
