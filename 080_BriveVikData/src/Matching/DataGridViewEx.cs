/*
 * Builds the grid's own columns whenever its data source is an ITypedList. Descriptors with a true
 * public bool Hidden property are skipped, plain bool properties become check-box columns and all
 * others become PropertyDescriptorColumn columns bound to their descriptor. Other data sources
 * fall back to the grid's automatic column generation.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.Common.Controls.DataGridView;

namespace BriveVik.Data.Matching
{
    public class DataGridViewEx : System.Windows.Forms.DataGridView
    {
        public DataGridViewEx()
        { }

        protected override void OnDataSourceChanged(System.EventArgs e)
        {
            base.OnDataSourceChanged(e);

            var newColumns = new List<DataGridViewColumn>();

            var typedList = this.DataSource as ITypedList;
            // A DataTable is not an ITypedList itself, so binding one directly keeps automatic
            // columns; its DataView, which is one, gets the custom columns.
            this.AutoGenerateColumns = typedList == null;

            if (typedList == null) return;

            var l_List = typedList.GetItemProperties(null);
            foreach (PropertyDescriptor pd in l_List)
            {
                if (pd == null) continue;

                // Found by reflection, so any descriptor type with a public bool Hidden counts,
                // not only IHidable ones.
                PropertyInfo pi = pd.GetType().GetProperty("Hidden");
                if (pi != null && pi.PropertyType == typeof (bool) && (bool) pi.GetValue(pd, null))
                {
                    continue;
                }

                DataGridViewColumn c = null;
                if (pd.PropertyType == typeof (bool) && (pd.Converter == null || pd.Converter is BooleanConverter))
                {
                    c = new DataGridViewCheckBoxColumn();
                }
                else
                {
                    var colPC = new PropertyDescriptorColumn();
                    colPC.Descriptor = pd;
                    c = colPC;
                }

                c.DataPropertyName = pd.Name;
                c.HeaderText = pd.DisplayName;
                c.Name = pd.Name;
                newColumns.Add(c);
            }

            // Existing columns, including ones added by hand, are replaced.
            this.Columns.Clear();
            this.Columns.AddRange(newColumns.ToArray());
        }

        /// <summary>
        /// Rebuilds the columns without changing DataSource, for example after hidden flags change.
        /// </summary>
        public void UpdateColumns()
        {
            this.OnDataSourceChanged(System.EventArgs.Empty);
        }
    }
}
