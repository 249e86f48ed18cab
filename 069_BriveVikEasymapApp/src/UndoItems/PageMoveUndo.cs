/*
 * Undo item that restores the order of the main form's tab pages and the active map view.
 * FetchOldState records page titles in tab order and the active page's name; DoUndo first records
 * the current order and then reorders the tabs to the previous record, so each call swaps the two
 * states and DoRedo simply calls DoUndo again.
 */
using System;
using System.Collections.Generic;
using BriveVik.Easymap.App.Doc;
using BriveVik.Undo;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Easymap.Controls;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.UndoItems {
    class PageMoveUndo : IUndo, IDisposable {
        EMDocument _document;
        List<string> _OldTabPages = new List<string>();
        string _ActivePage = null;

        public PageMoveUndo(EMDocument document) {
            this.Document = document;
        }

        public EMDocument Document {
            get { return _document; }
            set { _document = value; }
        }

        public void FetchOldState() {
            if (this.Document == null) return;
            ITabControl tc = this.Document.MainForm.TabControl;

            _OldTabPages.Clear();
            foreach (ITabPage page in tc.TabPages) {
                _OldTabPages.Add(page.Title);
            }

            // With no active page the name from an earlier call is kept.
            if (this.Document.ActivePage != null) {
                _ActivePage = this.Document.ActivePage.Name;
            }
        }

        private void SetActivePage() {
            if (_ActivePage == null || this.Document == null) return;
            ITabControl tc = this.Document.MainForm.TabControl;
            foreach (ITabPage page in tc.TabPages) {
                // Only map views are matched against the stored name; if several match, the last
                // one in tab order becomes active.
                if (page.Control is MapView mapview && mapview.Name == this._ActivePage) {
                    Document.ActivePage = mapview;
                }
            }
        }

        public void DoUndo() {
            // Copied before FetchOldState overwrites _OldTabPages with the current order, which
            // the next call then restores.
            List<string> pagenames = new List<string>();
            pagenames.AddRange(_OldTabPages);
            this.FetchOldState();
            // i counts only pages that were found, so missing titles leave no gap: with recorded
            // titles A, X, B where X is gone, A goes to index 0 and B to 1.
            int i = 0;
            foreach (string page in pagenames) {
                ITabPage tp = (ITabPage)this.Document.MainForm.TabControl.TabPages[page];
                if (tp == null)
                    TraceHelper.Assert();
                else {
                    this.Document.MainForm.TabControl.TabPages.Remove(tp);
                    this.Document.MainForm.TabControl.TabPages.Insert(i, tp);
                    i++;
                }
            }
            DocumentHelper.SortMapviewLikeTabControls(Document, Document.MainForm.TabControl);
            SetActivePage();
        }

        public void DoRedo() {
            this.DoUndo();
        }

        public void Dispose() {
            this._OldTabPages.Clear();
        }
    }
}
