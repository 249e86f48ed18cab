/*
 * A windowless element that wraps a data source in its own root copy, filters that copy by the
 * value of one column and paints itself as a closed drop-down list showing its caption and the
 * chosen value. Assigning DataSource rebuilds the copy, picks the first column when none is set,
 * applies the filter and repaints whenever the list changes. Changing the column clears the value,
 * and changing the value rebuilds the filter expression. Consumers bind to the filtered copy
 * through IListSource. Column and value are saved as XML attributes.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Editor;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;

namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Element, das eine Datenquelle nach dem Wert einer Spalte filtert und als Auswahlliste dargestellt wird
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(LayerAuswahl), "Resources.Filter2HS.png")]
    [WindowlessComponentEditor(typeof(EMDataSourceFilterElementEditorControl))]
    public class EMDataSourceFilterElement : WindowlessComponent, IListSource, IWindowlessComponentQueryEditorActivation, IIconProvider
    {
      /// <summary>
      /// The object exactly as assigned; the filtered view of it lives in Filter.
      /// </summary>
      private object m_DataSource;
      private string m_FilterColumnName;
      private DisplayValuePair m_FilterValue;

      public EMDataSourceFilterElement()
      {
         Caption = "Filter";
      }

      [LTProperty("Datenquelle", "")]
      [System.ComponentModel.TypeConverter(typeof(LTComponentConverter))]
      [System.ComponentModel.Editor(typeof(LTComponentTypeEditor), typeof(LTTypeEditor))]
      [System.ComponentModel.ReadOnly(true)]
      public object DataSource
      {
         get { return m_DataSource; }
         set
         {
            // Before fires ahead of any change, and After sits in the finally block, so listeners
            // get both events even if building the new wrapper throws.
            BeforeDataSourceChanged?.Invoke(this, EventArgs.Empty);

            try
            {
               m_DataSource = value;
               Invalidate();

               if (Filter != null)
               {
                  ((IDisposable)Filter).Dispose();
                  Filter = null;
               }

               if (value != null)
               {
                  // Each assignment builds a new root wrapper around the object, with its columns
                  // generated.
                  Filter = new RootDataSource(value, true);
                  Filter.Name = Name;
                  Filter.Caption = Caption;

                  // A column is picked only when none is set yet; assigning it clears FilterValue,
                  // which in turn clears the expression. A column and value restored from XML are
                  // kept, and ApplyFilter below applies them.
                  if (string.IsNullOrEmpty(FilterColumnName) && Filter.Columns.Count > 0)
                     FilterColumnName = Filter.Columns[0].Name;

                  ApplyFilter();
                  Filter.ListChanged += Filter_ListChanged;
               }
            }
            finally
            {
               AfterDataSourceChanged?.Invoke(this, EventArgs.Empty);
            }
         }
      }

      public event EventHandler BeforeDataSourceChanged;
      public event EventHandler AfterDataSourceChanged;

      public string FilterColumnName
      {
         get { return m_FilterColumnName; }
         set
         {
            // Setting the same name keeps the current value; any other name drops it, since the
            // old value belongs to another column.
            if (m_FilterColumnName == value)
               return;

            m_FilterColumnName = value;
            // The FilterValue setter calls ApplyFilter, so this also removes the filter
            // expression.
            FilterValue = null;
         }
      }

      [LTProperty("Spalte", "")]
      [System.ComponentModel.TypeConverter(typeof(LTComponentConverter))]
      [LTComponentEnumerator("ColumnEnumerator")]
      [System.ComponentModel.Editor(typeof(LTComponentTypeEditor), typeof(LTTypeEditor))]
      public ILTComponent FilterColumn
      {
         get
         {
            // The column is looked up in the source derived from DataSource, not in the Filter
            // wrapper; null without a name or source.
            if (!string.IsNullOrEmpty(m_FilterColumnName) && DataSource != null)
            {
               IDataSource dataSource = DataSourceBase.GetDataSourceFromObject(DataSource);
               return dataSource.Columns[m_FilterColumnName];
            }
            return null;
         }
         set
         {
            // Null is ignored, so the column cannot be cleared through this property.
            if (value != null)
               FilterColumnName = value.Name;
         }
      }

      /// <summary>
      /// Lists the choices for FilterColumn: only visible columns, and nothing when no source is
      /// set.
      /// </summary>
      public IEnumerable ColumnEnumerator
      {
         get
         {
            if (DataSource == null)
               yield break;

            IDataSource dataSource = DataSourceBase.GetDataSourceFromObject(DataSource);
            foreach (Column column in dataSource.Columns.VisibleColumns)
               yield return column;
         }
      }

      public DisplayValuePair FilterValue
      {
         get { return m_FilterValue; }
         set
         {
            // There is no equality check, so every assignment rebuilds the expression.
            m_FilterValue = value;
            ApplyFilter();
         }
      }

      protected void ApplyFilter()
      {
         if (Filter == null)
            return;

         // No column, no value, or the "all" entry that the editor adds with value __all__: each
         // of these clears the filter entirely.
         if (string.IsNullOrEmpty(FilterColumnName) || FilterValue == null || FilterValue.Value == "__all__")
         {
            Filter.FilterExpression = null;
            return;
         }

         // For example, column Ort with value A gives In([Ort],"A").
         Filter.FilterExpression = string.Format("In([{0}],\"{1}\")", FilterColumnName, FilterValue.Value);
      }

      private void Filter_ListChanged(object sender, ListChangedEventArgs e)
      {
         Invalidate();
      }

      /// <summary>
      /// The filtered wrapper, null until a data source is assigned.
      /// </summary>
      protected IDataSource Filter { get; set; }

      protected override void internalDrawContent(PaintArgs e)
      {
         base.internalDrawContent(e);

         // Only real drawing paints the combo box; other draw actions stop after the base call.
         if (e.DrawAction != DrawAction.Draw)
            return;

         GraphicsState state = e.Graphics.Save();
         try
         {
            int comboBoxHeight = UIElementsExtensionMethods.DefaultComboBoxHeight;
            ParallelogramF location = RootLocation;
            // The height is snapped to the standard combo box height. Change events are suspended
            // so that this correction, made during painting, is not reported as an edit.
            if (Math.Round((double)location.Height) != comboBoxHeight)
            {
               location.Height = comboBoxHeight;
               SuspendChangedEvent();
               try
               {
                  RootLocation = location;
               }
               finally
               {
                  ResumeChangedEvent();
               }
            }

            // The transform is reset and then moved to the box's top-left corner, so drawing
            // happens at the origin; the saved state is restored in finally.
            Matrix transform = e.Graphics.Transform;
            transform.Reset();
            transform.Translate(RootLocation.Bounds.X, RootLocation.Bounds.Y, MatrixOrder.Append);
            e.Graphics.Transform = transform;

            Rectangle bounds = new Rectangle(0, 0, (int)RootLocation.Width, (int)RootLocation.Height);
            string displayValue = FilterValue != null ? FilterValue.DisplayValue : null;

            // Shows "caption: value", for example "Filter: " when no value is chosen.
            TypeDescription description = new TypeDescription(string.Format("{0}: {1}", Caption, displayValue), (IImage)null);
            // The 16-pixel icon is scaled by DPI over 96, so 144 DPI gives 24 by 24.
            description.SetIconProvider(new StaticImageIconProvider(args => GetStaticIcon(args)), new Size(16, 16).Scale(e.Graphics.DpiX / 96f));
            description.DrawCombobox(e.Graphics, bounds, ComboBoxStyle.DropDownList);
         }
         finally
         {
            e.Graphics.Restore(state);
         }
      }

      #region IListSource Members

      public bool ContainsListCollection
      {
         get { return false; }
      }

      public IList GetList()
      {
         // Binding consumers get the filtered wrapper, or null when there is no data source.
         return Filter;
      }

      #endregion

      public override void Dispose()
      {
         if (Filter != null)
         {
            // The handler is detached before disposal, and both events are cleared afterwards so
            // that subscribers are no longer referenced.
            Filter.ListChanged -= Filter_ListChanged;
            ((IDisposable)Filter).Dispose();
            Filter = null;
         }
         base.Dispose();
         m_DataSource = null;
         BeforeDataSourceChanged = null;
         AfterDataSourceChanged = null;
      }

      bool IWindowlessComponentQueryEditorActivation.ShouldStartEditingMode(PointF activationPoint)
      {
         ParallelogramF location = RootLocation;
         // True only strictly inside the rightmost 20 units of the box. For left 100 and width
         // 200, X must lie between 280 and 300.
         return activationPoint.X > location.Bounds.Left + location.Bounds.Width - 20f
            && activationPoint.X < location.Bounds.Left + location.Bounds.Width
            && activationPoint.Y > location.Bounds.Top
            && activationPoint.Y < location.Bounds.Top + location.Bounds.Height;
      }

      #region IXmlSerializable Members

      public override void ReadXml(XmlReader reader)
      {
         LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
         // A missing attribute keeps the current column. The fields are set directly, so no filter
         // is applied and the value is not reset; the filter takes effect when DataSource is next
         // assigned.
         m_FilterColumnName = rh.GetAttribute("Column", m_FilterColumnName);
         string filterValue = rh.GetAttribute("FilterValue", (string)null);
         string filterDisplayValue = rh.GetAttribute("FilterDisplayValue", (string)null);
         // A value is restored only when both parts are non-empty, so the editor's empty entry,
         // whose value is "", is not restored.
         if (!string.IsNullOrEmpty(filterValue) && !string.IsNullOrEmpty(filterDisplayValue))
            m_FilterValue = new DisplayValuePair(filterDisplayValue, filterValue);

         rh.ReadElements(base.ReadXml);
      }

      public override void WriteXml(XmlWriter writer)
      {
         LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
         // The column is always written; the value pair only when one is set.
         wh.WriteAttributeString("Column", m_FilterColumnName);
         if (m_FilterValue != null)
         {
            wh.WriteAttributeString("FilterDisplayValue", m_FilterValue.DisplayValue);
            wh.WriteAttributeString("FilterValue", m_FilterValue.Value);
         }

         wh.WriteBaseClass(base.WriteXml);
      }

      #endregion

      IImage IIconProvider.GetIcon(IconProviderArgs args)
      {
         return GetStaticIcon(args);
      }

      public static IImage GetStaticIcon(IconProviderArgs args)
      {
         // Builds the icon from a vector definition keyed by this type's full name, at the
         // requested size and background color.
         return IconHelper.GeticonFromXamlDef(typeof(EMDataSourceFilterElement).FullName, BriveVik.Common.Resources.Filter, args.Size, args.BackColor);
      }

      /// <summary>
      /// The wrapper used for Filter; it differs from its base only by reporting itself as a root
      /// identity.
      /// </summary>
      private class RootDataSource : BriveVik.Data.Common.DataSource
      {
         public RootDataSource(object ds, bool generateColumns)
            : base(ds, generateColumns)
         {
         }

         public override bool IsRootIdentity
         {
            get { return true; }
         }
      }

      private class ColumnTypeConverter : BriveVik.Data.Common.Converter.ColumnTypeConverter
      {
         /// <summary>
         /// Resolves the data source from the element being edited; without a context or instance
         /// there is none.
         /// </summary>
         protected override DataSourceBase GetDataSourceFromContext(ITypeDescriptorContext context)
         {
            if (context == null || context.Instance == null)
               return null;

            EMDataSourceFilterElement element = (EMDataSourceFilterElement)context.Instance;
            return (DataSourceBase)DataSourceBase.GetDataSourceFromObject(element.DataSource);
         }
      }

      /// <summary>
      /// Pairs the text shown in the list with the raw value used in the filter expression.
      /// </summary>
      public class DisplayValuePair
      {
         public string DisplayValue;
         public string Value;

         public DisplayValuePair(string displayValue, string value)
         {
            DisplayValue = displayValue;
            Value = value;
         }

         public override string ToString()
         {
            return DisplayValue;
         }

         public override int GetHashCode()
         {
            // Hash and equality both use only the display text. Two pairs with the same text but
            // different values count as equal, which the editor's Distinct and its closing check
            // rely on.
            return DisplayValue.GetHashCode();
         }

         public override bool Equals(object obj)
         {
            if (obj is DisplayValuePair)
               return ((DisplayValuePair)obj).DisplayValue == DisplayValue;

            return base.Equals(obj);
         }
      }
    }
}
