/*
 * Grid column whose template makes each new cell a DeleteBtnDataGridViewButtonCell.
 */
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Kopplung
{
    class DeleteBtnDataGridViewButtonColumn : DataGridViewColumn
    {
        public DeleteBtnDataGridViewButtonColumn() : base(new DeleteBtnDataGridViewButtonCell()) { }
    }
}
