/*
 * Provides a calculated column that takes a substring from a base column. It re-declares the base
 * properties with new so that each can carry localized grid categories, order and conditions,
 * while the values stay in SubstringColumnBase. The column counts as valid once a base column is
 * named, borrows its icon from the substring expression factory, and edits itself in a property
 * dialog wrapped in an undo container.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using System.Resources;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.Editor;
using BriveVik.Data.Common.Columns.Substring;
using BriveVik.Data.Common.Converter;
using BriveVik.Data.FormatSettings;
using BriveVik.Easymap.App.CalculatedData.Factories;
using BriveVik.Drawing;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.CalculatedData {
  [DefaultResourceClass(typeof(CalculatedData_Resources))]
  [LTHelp("Teilstringspalte")]
  public class SubstringColumn : SubstringColumnBase,  ICalculatedColumnEditor, IIconProvider, IPropertyPageValidator {
    static SubstringColumn() {
      LtPropertySpecTypeDescriptionProvider.Register(typeof (SubstringColumn));
    }
    /// <summary>
    /// The column starts with a localized caption and a text format setting.
    /// </summary>
    public SubstringColumn()
      : base(CalculatedData_Resources.Teilstring1) {
      this.TypeConverter = new TextFormatSetting();
    }

    [
    CategoryRes("Allgemein"), LTPropertyRes("Bezeichnung"),
    ]
    public new string Caption {
      get { 
        return base.Caption; 
      }
      set {
        base.Caption = value;
      }
    }

    [
    CategoryRes("Teilstring"), LTPropertyRes("Art", Order=10), TypeConverter(typeof(SubstringTypeTypeConverter)),
    RefreshProperties(RefreshProperties.All)
    ]
    public new SubstringType SubstringType { get { return base.SubstringType; } set { base.SubstringType = value; } }

    [
    CategoryRes("Teilstring"), LTPropertyRes("StartBei", Order = 12, Condition="ShowStart")
    ]
    public new int Start { get { return base.Start; } set { base.Start = value; } }

    [
    CategoryRes("Teilstring"), LTPropertyRes("Length", Order = 11)
    ]
    public new int Length { get { return base.Length; } set { base.Length = value; } }


    /// <summary>
    /// This hook is empty. It runs after every assignment to BaseColumn so that derived classes can
    /// react.
    /// </summary>
    protected virtual void OnBaseColumnChanged() {
    }

    private void BaseColumnChanged(object sender, ListChangedEventArgs e) {
    }

    [
    CategoryRes("Datenbezug"), LTPropertyRes("Spalte", Order=10), TypeConverter(typeof(ColumnTypeConverter))
    ]
    public new string BaseColumn { get { return base.BaseColumn; } set { base.BaseColumn = value; OnBaseColumnChanged();} }

    #region implementation with WizardPage

    public bool Validate() {
      // Only a non-empty name is required. Whether the column exists is not checked.
      return !string.IsNullOrEmpty(BaseColumn);
    }

    #endregion

    #region IIconProvider Members

    public IImage GetIcon(IconProviderArgs args) {
      // A new factory is created on every call, only to supply the same icon that the expression
      // factory uses.
      SubstringExpressionColumnFactory fac = new SubstringExpressionColumnFactory();
      return fac.GetIcon(args);
    }

    #endregion


    #region ICalculatedColumnEditor Members

    public bool CanGetCalculatedColumnEditor()
    {
      return true;
    }

    public object GetCalculatedColumnEditor()
    {
      return new SubstringColumnEditor(this);
    }

    private class SubstringColumnEditor : EMCalculatedColumnEditor
    {
      public SubstringColumnEditor(SubstringColumnBase column)
        : base(column) { }

      public override bool Edit(IWin32Window wnd)
      {
        // The same flow as the projection editor but for one column: one undo record, cancel on
        // any result other than OK, and Invalidate only after the user confirms.
        SubstringColumnBase column = (SubstringColumnBase)this.Column;
        EMDocument doc = ((IDataManagerProperty) column.DataSource).DataManager.Document;
        PropertyDialog dlg = new PropertyDialog();
        dlg.SelectedObject = column;
        dlg.ConstantHeader = true;
        dlg.Title = CalculatedData_Resources.EigenschaftenDerTeilstringspalte;
        dlg.Caption = CalculatedData_Resources.EigenschaftenDerTeilstringspalte;
        dlg.Description = CalculatedData_Resources.TeilstringspalteDescription;
        dlg.ConnectHelp(Column);
        doc.UndoManager.BeginContainer(
            string.Format(CalculatedData_Resources.Bearbeiten, Column.Caption), null);
        try
        {
          doc.UndoManager.AddUndo("", new UndoCalculatedColumnEdit(this.Column));
          if (dlg.ShowDialog(wnd) != DialogResult.OK)
          {
            doc.UndoManager.CancelCurrentContainer();
            return false;
          }
        }
        finally
        {
          doc.UndoManager.EndContainer();
        }
        Invalidate();
        return true;
      }
    }
    #endregion
  }
}
