/*
 * Runs a document's pending geocoding through a modal progress dialog, handing the dialog the
 * document, a title and a callback with its context, and disposes the dialog once it closes.
 */
using System;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Geocoder
{
    public class ForcedGeocoding
    {
        public ForcedGeocoding(EMDocument document)
        {
            Document = document;
        }

        public EMDocument Document { get; private set; }

        public string ProgressDialogTitle { get; set; }
        
        public void CompleteGeocodingTasks(Action<Object> continueWith, object context)
        {
            var f = new ForcedGeocodingProgressDialog();
            f.ContinueWith = continueWith;
            f.Context = context;
            f.Document = Document;
            f.ProgressDialogTitle = ProgressDialogTitle;
            // Blocks until the dialog closes; the document's form is the owner window.
            f.ShowDialog(Document.Form);
            f.Dispose();
        }
    }
}
