/*
 * A drop-down list placed over an EMDataSourceFilterElement while it is edited.
 * InitializeEditingControl adds it to the element's host control, positions it over the element,
 * seeds it with the current value and opens the list. Opening the list refills it from the values
 * of the filter column. A committed choice is written to FilterValue, bracketed by a host
 * component action. DetachEditingControl removes it from the host and drops the element, so later
 * list events do nothing.
 */
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Services;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Editor;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Bearbeitungssteuerelement für das Filterelement einer Datenquelle
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public partial class EMDataSourceFilterElementEditorControl : BaseWindowlessComponentEditorControl, IWindowlessComponentEditingControl
    {
      private EMDataSourceFilterElement m_Wc;
      private Rectangle m_EditingControlRectangle;
      private bool m_EditingControlValueChanged;

      public EMDataSourceFilterElementEditorControl()
      {
         InitializeComponent();
      }

      public bool InitializeEditingControl(WindowlessComponent wc, Point activationPoint)
      {
         // Both checks throw before any state is changed.
         if (!(wc is EMDataSourceFilterElement))
            throw new InvalidOperationException("Element ist kein EMDataSourceFilterElement");
         if (!(wc.Control is Control))
            throw new InvalidOperationException("Host ist kein Control");

         Telemetry.LogAction("InitializeEditingControl", new Dictionary<string, string> { { "Type", GetType().FullName } }, null);

         m_Wc = (EMDataSourceFilterElement)wc;
         Control host = (Control)m_Wc.Control;
         host.Controls.Add(this);
         Cursor = EditingControlCursor;
         UpdateControlPosition();
         Focus();
         comboBox1.Focus();

         // A single item lets the closed box show the current value; an empty pair stands in when
         // no value is set. The real list is built when the list opens.
         comboBox1.Items.Add(m_Wc.FilterValue == null ? new EMDataSourceFilterElement.DisplayValuePair("", "") : m_Wc.FilterValue);
         comboBox1.SelectedItem = m_Wc.FilterValue;
         // Seeding the list is not counted as a user change.
         m_EditingControlValueChanged = false;
         // Opening the list raises DropDown, which refills the items from the column.
         comboBox1.DroppedDown = true;
         return true;
      }

      public void DetachEditingControl()
      {
         if (m_Wc != null)
         {
            Control host = (Control)m_Wc.Control;
            host.Controls.Remove(this);
         }
         // With the element gone, the DropDown and DropDownClosed handlers return without doing
         // anything.
         m_Wc = null;
      }

      public bool EditingControlWantsInputKey(Keys keyData, bool hostWantsInputKey)
      {
         // Every key goes to the combo box, whatever the host wants.
         return true;
      }

      private void UpdateControlPosition()
      {
         // For bounds (10,20,100,21), the editing rectangle becomes (7,17,104,25): it is inflated
         // by 2 on each side, then shifted 1 up and 1 left.
         Rectangle bounds = m_Wc.RootLocation.Bounds.Ceiling();
         Location = bounds.Location.ToGDI();
         Size = bounds.Size.ToGDI();

         Rectangle editingRectangle = bounds;
         editingRectangle.Inflate(2, 2);
         editingRectangle.Offset(-1, -1);
         m_EditingControlRectangle = editingRectangle;

         EditingControlRectangleChanged?.Invoke(this, EventArgs.Empty);
      }

      public Rectangle EditingControlRectangle
      {
         get { return m_EditingControlRectangle; }
      }

      public bool EditingControlValueChanged
      {
         get { return m_EditingControlValueChanged; }
         set { m_EditingControlValueChanged = value; }
      }

      public void ApplyEditingControlValue()
      {
         IInteractiveWindowlessHost host = m_Wc.Control as IInteractiveWindowlessHost;
         // Without an interactive host, the choice is not applied.
         if (host == null)
            return;

         // The assignment is wrapped in a named component action, and EndComponentAction runs even
         // if the assignment throws.
         host.BeginComponentAction(string.Format("Filter '{0}'", m_Wc.Caption));
         try
         {
            m_Wc.FilterValue = (EMDataSourceFilterElement.DisplayValuePair)comboBox1.SelectedItem;
         }
         finally
         {
            host.EndComponentAction();
         }
      }

      public Cursor EditingControlCursor
      {
         get { return Cursors.Default; }
      }

      public WindowlessComponent WindowlessComponent
      {
         get { return m_Wc; }
      }

      public event EventHandler EditingControlRectangleChanged;
      public event EventHandler EditingCanceled;

      private void comboBox1_DropDown(object sender, EventArgs e)
      {
         if (m_Wc == null)
            return;

         // The list is cleared first, so any of the early returns below leaves it empty.
         comboBox1.Items.Clear();

         if (m_Wc.DataSource == null || string.IsNullOrEmpty(m_Wc.FilterColumnName))
            return;

         IDataSource dataSource = DataSourceBase.GetDataSourceFromObject(m_Wc.DataSource);
         if (dataSource == null)
            return;

         Column column = dataSource.Columns[m_Wc.FilterColumnName];
         if (column == null)
            return;

         // One pair per row. The display text comes from the column's converter, and the value
         // uses the invariant culture, so 1.5 becomes "1.5" whatever the locale.
         List<EMDataSourceFilterElement.DisplayValuePair> values = new List<EMDataSourceFilterElement.DisplayValuePair>(dataSource.Count);
         for (int i = 0; i < dataSource.Count; i++)
         {
            object value = column.PropertyDescriptor.GetValue(dataSource[i]);
            values.Add(new EMDataSourceFilterElement.DisplayValuePair(column.PropertyDescriptor.Converter.ConvertToString(value), Convert.ToString(value, CultureInfo.InvariantCulture)));
         }

         // Two fixed entries come first: "all", whose value __all__ clears the filter, and
         // "empty", whose value is "".
         comboBox1.Items.Add(new EMDataSourceFilterElement.DisplayValuePair(WindowlessComponents_Resources.EMDataSource_Alle, "__all__"));
         comboBox1.Items.Add(new EMDataSourceFilterElement.DisplayValuePair(WindowlessComponents_Resources.EMDataSource_Leer, ""));

         // Sorting by display text before Distinct keeps the first pair of each text, since pairs
         // are equal by display text. Rows with an empty value are skipped, because the fixed
         // empty entry already covers them.
         values.Sort((a, b) => a.DisplayValue.CompareTo(b.DisplayValue));
         foreach (EMDataSourceFilterElement.DisplayValuePair pair in values.Distinct())
         {
            if (!string.IsNullOrEmpty(pair.Value))
               comboBox1.Items.Add(pair);
         }

         // The current value is reselected, matched by display text through Equals.
         comboBox1.SelectedItem = m_Wc.FilterValue;
      }

      private void comboBox1_SelectionChangeCommitted(object sender, EventArgs e)
      {
         ApplyEditingControlValue();
      }

      private void comboBox1_DropDownClosed(object sender, EventArgs e)
      {
         // Mono's ComboBox raises SelectionChangeCommitted only for a click in the list, not for a
         // value chosen with the keys and Return; such a value is applied when the list closes.
         if (m_Wc != null && comboBox1.SelectedItem != null && !comboBox1.SelectedItem.Equals(m_Wc.FilterValue))
            ApplyEditingControlValue();
      }
    }
}
