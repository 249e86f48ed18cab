using System.Windows.Forms;

namespace BriveVik.Easymap.App.Kopplung
{
    class NotifyingComboboxColumn : DataGridViewColumn
    {
        /// <summary>
        /// Erstellt eine neue Instanz.
        /// </summary>
        public NotifyingComboboxColumn() : base(new NotifyingComboboxCell()) { }
    }
}
