/*
 * Offers the columns of a DataTable in a drop-down list, leaves out columns marked as hidden, and
 * reads the chosen column back. Setting DataTable rebuilds the list, and DataColumn returns the
 * selection.
 */
using System.Data;
using BriveVik.Common.Controls.Boxes;

namespace BriveVik.Easymap.Controls.Controls
{
    public class ChooseColumnComboBox : ComboBoxPlus
    {
        private DataTable tbl;

        public ChooseColumnComboBox()
        {
            this.InitializeComponent();
        }


        public DataTable DataTable
        {
            get { return this.tbl; }
            set
            {
                this.tbl = value;
                // The items are the DataColumn objects themselves, and each column's Caption is
                // the text shown.
                this.DisplayMember = "Caption";

                this.Items.Clear();

                if (this.tbl == null)
                    return;

                foreach (DataColumn dc in this.tbl.Columns)
                {
                    // Only the presence of the "Hidden" key counts; its value is not read, so a
                    // column whose entry is false is hidden too.
                    if (dc.ExtendedProperties.Contains("Hidden"))
                        continue;

                    this.Items.Add(dc);
                }
            }
        }



        public DataColumn DataColumn
        {
            get
            {
                object o = this.SelectedItem;

                // Gives null when nothing is selected.
                if (o is DataColumn)
                    return (DataColumn)o;

                return null;
            }
        }


        #region Vom Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ChooseColumnComboBox
            // 
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
