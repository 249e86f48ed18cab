/*
 * Acts as the factory used when a data source is dropped onto the map or paper, choosing the
 * element type only at insert time. Each CreateAndInsert overload first runs AskType, which shows
 * a wizard page listing possible element types. The factory the user picks is kept in
 * InnerFactory, and creation then runs on it behind a wait indicator. Create and Insert forward to
 * InnerFactory and return null or false while no choice has been made. Document must be set first,
 * since the parent window and the page both come from it.
 */
using BriveVik.Easymap.App.Factories.Dialogs;
using BriveVik.WindowlessComponents.Special;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PageSelectDropTableModeInternals = BriveVik.Easymap.App.Factories.Dialogs.PageSelectDropTableModeInternals;

namespace BriveVik.Easymap.App.Factories.Extended
{
    internal class DragDropDataSourceFactory : BriveVik.WindowlessComponents.Special.Special.ElementFactory
                                            , WindowlessComponents.ILateDecisionLayerFactory, IPreferedContainer
    {
        public DragDropDataSourceFactory()
        {
            // GetInnerType reports this type even after another factory has been chosen.
            DefaultType = typeof(BriveVik.Easymap.Controls.WindowlessComponents.EMTableElement);
        }
        public BriveVik.Easymap.App.Doc.EMDocument Document { get; set; }
        public System.Windows.Forms.IWin32Window ParentWindow => Document?.Form;
        public BriveVik.Common.ComponentModel.ILTComponent DataSource { get; set; }
        public System.Collections.Generic.IEnumerable<BriveVik.Data.Common.Column> Columns { get; set; }
        public BriveVik.WindowlessComponents.Special.Predefined.GeographicArea Map { get; private set; }
        public System.Type DefaultType { get; set; }
        /// <summary>
        /// Static, so the setting applies to every instance.
        /// </summary>
        public static bool RestoreLastSelection { get; set; }
        private bool AskType(BriveVik.WindowlessComponents.WindowlessContainer ce)
        {
            // Without a document form no dialog is shown, and the insertion is refused.
            if (ParentWindow == null) return false;
            PageSelectDropTableModeInternals.FactoryAndAnalyseDerivatUITypeDescriptor.InitFactoryList(Document);
            var dlg = new BriveVik.Common.Controls.Wizard.WizardDialog();
            dlg.WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.AppFinishCancel;
            dlg.ShowCaptionBar = false;
            dlg.UsePageCaptionAsTitle = true;
            dlg.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            var page = new PageSelectDropTableMode();
            // The wait indicator stays up while the page receives the data source, columns and
            // target, which may take time to analyse.
            using (new System.Windows.Forms.PleaseWait(ParentWindow))
            {
                page.SourceDataSource = DataSource;
                page.SourceColumns = Columns;
                page.InsertInto = ce;
                page.Document = this.Document;
            }
            // When no element type fits, a warning is shown and nothing is inserted.
            if (!page.ItemsAvailable)
            {
                System.Windows.Forms.MessageBox.Show(this.Document.MainForm, page.Caption, Factories_Resources.ErrInsertDataSource, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (RestoreLastSelection)
                page.RestoreLastSelection();
            dlg.Pages.Add(page);
            var dlgResult = dlg.ShowDialog(ParentWindow);
            // Only Cancel aborts, so any other dialog result goes on to read the chosen factory.
            if (dlgResult == System.Windows.Forms.DialogResult.Cancel) return false;
            this.InnerFactory = page.GetElementFactory();
            // The selection is saved after the factory is read, even when that factory is null.
            page.SaveSelection();
            return InnerFactory != null;
        }
        public BriveVik.WindowlessComponents.Special.Special.ElementFactory InnerFactory { get; private set; }
        public BriveVik.Drawing.Drawing2D.ParallelogramF Rect { get; set; }
        public System.Nullable<BriveVik.Drawing.PointF> Origin { get; set; }
        public override bool CanInsertInto(BriveVik.WindowlessComponents.WindowlessContainer ce)
        {
            // Only geographic areas and paper accept a dropped data source.
            return (ce is BriveVik.Easymap.Controls.WindowlessComponents.EMGeographicArea) || (ce is BriveVik.Easymap.Controls.WindowlessComponents.EMPaper);
        }
        /// <summary>
        /// Runs a with a wait indicator when a parent window exists. The indicator is disposed even
        /// if a throws, and a null a yields false.
        /// </summary>
        private static bool CallShowWaitNotification(IWin32Window parent, Func<bool> a)
        {
            PleaseWait pw = null;
            if (parent != null)
                pw = new System.Windows.Forms.PleaseWait(parent);
            bool result = false;
            try
            {
                if (a != null)
                    result = a();
            }
            finally
            {
                pw?.Dispose();
            }
            return result;
        }
        public override bool CreateAndInsert(BriveVik.WindowlessComponents.WindowlessContainer ce)
        {
            if (!AskType(ce)) return false;
            if (InnerFactory == null) return false;
            // The lambda captures ce, so the inner factory inserts into the same container that
            // was passed to AskType.
            return CallShowWaitNotification(ParentWindow, () => InnerFactory.CreateAndInsert(ce));
        }

        public override bool CreateAndInsert(BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.PointF origin)
        {
            if (!AskType(ce)) return false;
            if (InnerFactory == null) return false;
            return CallShowWaitNotification(ParentWindow, () => InnerFactory.CreateAndInsert(ce, origin));
        }

        public override bool CreateAndInsert(BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF par)
        {
            if (!AskType(ce)) return false;
            if (InnerFactory == null) return false;
            return CallShowWaitNotification(ParentWindow, () => InnerFactory.CreateAndInsert(ce, par));
        }
        public override System.Type GetInnerType()
        {
            return DefaultType;
        }

        public override object InnerObject { get; set; }

        /// <summary>
        /// Creating and inserting on their own hand on to the factory chosen in the dialog (nothing
        /// before the choice was made).
        /// </summary>
        public override object Create(BriveVik.WindowlessComponents.WindowlessComponentFactory factory)
        {
            return InnerFactory?.Create(factory);
        }

        public override bool Insert(BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce)
        {
            return InnerFactory != null && InnerFactory.Insert(wc, ce);
        }

        public override bool Insert(BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.PointF origin)
        {
            return InnerFactory != null && InnerFactory.Insert(wc, ce, origin);
        }

        public override bool Insert(BriveVik.WindowlessComponents.WindowlessComponent wc, BriveVik.WindowlessComponents.WindowlessContainer ce, BriveVik.Drawing.Drawing2D.ParallelogramF rect)
        {
            return InnerFactory != null && InnerFactory.Insert(wc, ce, rect);
        }

        /// <summary>
        /// Geographic areas are preferred as drop targets over other containers.
        /// </summary>
        public bool IsPreferedContainer(BriveVik.WindowlessComponents.WindowlessContainer wc)
        {
            return wc is BriveVik.WindowlessComponents.Special.Predefined.GeographicArea;
        }
    }
}
