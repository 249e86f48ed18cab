using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Lt;

namespace BriveVik.Data.Matching
{
    using BriveVik.Common.Controls.DataGridView;
    using System.Collections.Generic;

    /// <summary>
    /// Eigene Datenraster-Klasse, deren Charakteristika für (nahezu) alle Anwendungsfälle passen.
    /// Ersetzt <see cref="System.Windows.Forms.DataGridView"/> durch <see cref="System.Windows.Forms.Lt.AutoScaleDataGridView"/>
    /// enthält darüber hinaus Erweiterungen, welche die Eigenschaften von Kopfzeilen verändern...
    /// </summary>
    [ToolboxItem(false)]
    public class DataGridViewEx : System.Windows.Forms.Lt.AutoScaleDataGridView
    {
        private bool _showActiveRowHdrPtr = true;

        /// <summary>
        /// Standardkonstruktor für eine <see cref="DataGridViewEx"/>-Instanz.
        /// </summary>
        public DataGridViewEx()
        {
            // Every row made from the template gets the adapted header cell, which moves the error
            // icon.
            this.RowTemplate.HeaderCell = new AdaptedRowHeaderCell();
        }

        /// <summary>
        /// Starts a batch of changes (ISupportInitialize.BeginInit).
        /// </summary>
        public void BeginInit()
        {
            ((ISupportInitialize)this).BeginInit();
        }

        /// <summary>
        /// Ends the batch started by BeginInit (ISupportInitialize.EndInit).
        /// </summary>
        public void EndInit()
        {
            ((ISupportInitialize)this).EndInit();
        }

        /// <summary>
        /// Reagiert bei Änderung einer Datenquelle.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataSourceChanged(System.EventArgs e)
        {
            // The base is called first, then the automatically generated columns are replaced by a
            // list of our own.
            base.OnDataSourceChanged(e);

            List<DataGridViewColumn> cs = new List<DataGridViewColumn>();
            var tl = this.DataSource as ITypedList;
            // Automatic column generation is left on only for sources without ITypedList. For
            // those, the method stops here.
            this.AutoGenerateColumns = tl == null;
            if (tl == null)
                return;

            foreach (PropertyDescriptor pd in tl.GetItemProperties(null))
            {
                if (pd != null)
                {
                    // The "Hidden" property is looked up by reflection on the descriptor's runtime
                    // type. If it is missing or not a bool, the column is shown.
                    PropertyInfo pp = pd.GetType().GetProperty("Hidden");

                    if (pp == null || pp.PropertyType != typeof(bool) || !((bool)pp.GetValue(pd, null)))
                    {
                        DataGridViewColumn c = null;
                        if (pd.PropertyType == typeof(bool))
                        {
                            // Booleans get a check box only when they have no converter or the
                            // standard one. A custom converter keeps text display.
                            if (pd.Converter == null || pd.Converter is BooleanConverter)
                            {
                                c = new DataGridViewCheckBoxColumn();
                            }
                        }

                        if(c == null) c = new PropertyDescriptorColumn() { Descriptor = pd };
                        c.DataPropertyName = pd.Name;
                        c.HeaderText = pd.DisplayName;
                        c.Name = pd.Name;
                        cs.Add(c);
                    }
                }
            }
            // The old columns are removed and all new ones are added in one step, in the order of
            // the descriptors.
            this.Columns.Clear();
            this.Columns.AddRange(cs.ToArray());
        }

        /// <summary>
        /// Baut die Spaltenformatierung entsprechend des aktuellen <see cref="System.Windows.Forms.DataGridView.DataSource"/>
        /// neu auf
        /// </summary>
        public void UpdateColumns()
        {
            // Calls the handler directly, so the columns are rebuilt without changing the data
            // source.
            OnDataSourceChanged(System.EventArgs.Empty);
        }

        /// <summary>
        /// Liefert bzw. setzt einen Wert, der angibt, ob der aktive Zeiger in der Zeilenkopfzelle
        /// angezeigt werden soll.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowActiveRowHeaderPointer
        {
            get
            {
                return _showActiveRowHdrPtr;
            }
            set
            {
                if (_showActiveRowHdrPtr != value)
                {
                    _showActiveRowHdrPtr = value;
                    // The header cells ask for this flag while painting, so a repaint is needed
                    // after it changes.
                    this.Invalidate();
                }
            }
        }
    }
}
