/*
 * A grid command that zooms to the marked rows. It converts the grid's data source and passes it
 * to the document's RowStateManager. It is enabled only when the base conditions hold and a
 * document has been set.
 */
using System;
using BriveVik.Common;
using BriveVik.Data.Common;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Easymap.Controls.GridControl.Commands;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GridControlCommands
{
    public class CommandZoomToMark : GridControlCommand, IEMDocumentProperty
    {

        public CommandZoomToMark(IContainer? c) : base(c, ControlUI_GridControlUI_Resources.ZoomToMark)
        {
        }

        public EMDocument Document { get; set; }

        protected override string GetXamlImageContent()
        {
            return global::BriveVik.Common.Resources.ZoomSelection;
        }

        protected override bool CalcEnabled()
        {
            return base.CalcEnabled() && Document != null!;
        }

        protected override void OnExecute(GridControl gridControl)
        {
            if (Document == null || gridControl == null!) return;
            // A grid without a data source, or one whose source does not convert, makes the
            // command do nothing.
            var ds = gridControl.DataSource?.ToDataSource();
            if (ds == null!) return;
            Document.RowStateManager.ZoomToMark(ds);
        }

    }

}
