/*
 * Lists the components in the document's running object table in a grid on a modeless close-only
 * wizard page, one _RunningObject row per component that passes ShowObject. Rows are numbered from
 * 1 in table order. Clicking a column header sorts the list by reflection through
 * _RunningObjectComparer. A context menu bound to the grid can report changes, after which the
 * list is rebuilt and rebound. Derived commands filter and extend the rows by overriding
 * ShowObject and CreateRunningObject; CommandShowUngueltigeBindungen uses this to list only
 * bindings whose source or target object is gone or deleted.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Drawing;
using BriveVik.Common.ComponentModel;
using BriveVik.WindowlessComponents;
using BriveVik.Common.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  class CommandShowRunningObjects : XamlCommand
  {
    public CommandShowRunningObjects()
      : base("Objektliste...")
    {
    }

    /// <summary>
    /// For derived commands: the default constructor runs first, then its name and caption are
    /// replaced.
    /// </summary>
    protected CommandShowRunningObjects(string name, string caption)
      : this()
    {
      this.Name = name;
      this.Text = caption;
    }

    protected override string GetXamlImageContent()
    {
      return BriveVik.Common.Resources.Info;
    }

    public EMDocument Document { get; set; }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
      base.OnUpdate(updateArgs);
      this.Enabled = this.Enabled && (this.Document != null);
    }

    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      WizardDialog wd = new WizardDialog();
      PageRunningObjects pp = new PageRunningObjects();

      // The grid is bound to a List<_RunningObject>, and the header click handler needs exactly
      // that type to sort in place.
      pp.DataGridView.DataSource = this.GetRunningObjects();
      pp.DataGridView.SortCompare += new DataGridViewSortCompareEventHandler(DataGridView_SortCompare);
      pp.DataGridView.Sorted += new EventHandler(DataGridView_Sorted);
      pp.DataGridView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(DataGridView_ColumnHeaderMouseClick);

      RunningObjectsContextMenuStrip cms = new RunningObjectsContextMenuStrip();
      cms.Document = this.Document;
      cms.Bind(pp.DataGridView);
      cms.RunningObjectsChanged += new EventHandler(cm_RunningObjectsChanged);

      // Read-only columns are greyed out and set to programmatic sorting, so the grid does not
      // sort them by itself; ordering comes from the header click handler.
      foreach (DataGridViewColumn c in pp.DataGridView.Columns)
      {
        if (c.ReadOnly)
        {
          c.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
          c.SortMode = DataGridViewColumnSortMode.Programmatic;
        }
      }

      wd.Pages.Add(pp);
      wd.WizardMode = WizardModes.Wizard97Contents;
      wd.SetShowCloseOnly();
      wd.ApplyPageImage = false;
      wd.UsePageCaptionAsTitle = true;
      wd.Show(executeArgs.GetParentWindow());
    }

    void cm_RunningObjectsChanged(object sender, EventArgs e)
    {
      var cm = sender as RunningObjectsContextMenuStrip;
      if (cm == null)
        return;

      // Setting the source to null first makes the grid drop the old binding before the fresh list
      // is attached.
      cm.DataGridView.DataSource = null;
      cm.DataGridView.DataSource = this.GetRunningObjects();

      // The rebind regenerates the columns, so read-only columns get their background and sort mode again.
      foreach (DataGridViewColumn c in cm.DataGridView.Columns)
      {
        if (c.ReadOnly)
        {
          c.DefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
          c.SortMode = DataGridViewColumnSortMode.Programmatic;
        }
      }
    }

    void DataGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
    {
      var dgv = sender as DataGridView;
      // Clicks on the first column (index 0) and on a negative index are ignored.
      if (dgv == null || e.ColumnIndex <= 0)
        return;

      string col = dgv.Columns[e.ColumnIndex].Name;
      // The column name is looked up as a public property of _RunningObject; a column without a
      // matching property cannot be sorted.
      var prop = typeof(_RunningObject).GetProperty(col);
      if (prop == null)
        return;

      var list = dgv.DataSource as List<_RunningObject>;
      if (list == null)
        return;

      var comparer = new _RunningObjectComparer(prop);
      // Sorting is always ascending, so clicking the same header again gives the same order; for
      // Index values 3, 1, 2 the list becomes 1, 2, 3.
      list.Sort(comparer);
      
      // The same list instance is assigned again and the grid is refreshed, so it redraws the rows
      // in their new order.
      dgv.DataSource = list;
      dgv.Refresh();
    }

    void DataGridView_Sorted(object sender, EventArgs e)
    {
    }

    void DataGridView_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
    {
      var obj1 = e.CellValue1 as _RunningObject;
      var obj2 = e.CellValue2 as _RunningObject;
      e.SortResult = obj1.Name.CompareTo(obj2.Name);
    }

    class _RunningObjectComparer : IComparer<_RunningObject>
    {
      PropertyInfo m_pi;

      public _RunningObjectComparer(PropertyInfo pi)
      {
        m_pi = pi;
      }

      /// <summary>
      /// Both values are read by reflection and compared as IComparable. Null or non-comparable
      /// values sort before all others, and two such values count as equal. For example, Caption
      /// values null, "B", "A" sort to null, "A", "B".
      /// </summary>
      public int Compare(_RunningObject x, _RunningObject y)
      {
        var vx = m_pi.GetValue(x, null) as IComparable;
        var vy = m_pi.GetValue(y, null) as IComparable;

        if (vx == null && vy == null)
          return 0;
        else if (vx == null)
          return -1;
        else if (vy == null)
          return 1;

        return vx.CompareTo(vy);
      }
    }

    /// <summary>
    /// Filter hook: in the base class, every component is shown.
    /// </summary>
    protected virtual bool ShowObject(ILTComponent c)
    {
      return true;
    }

    protected virtual _RunningObject CreateRunningObject(ILTComponent c, int nCount)
    {
      return new _RunningObject(c, nCount);
    }

    /// <summary>
    /// nCount only grows for shown components, so the Index column has no gaps; if the second of
    /// three components is filtered out, the rows get 1 and 2.
    /// </summary>
    protected virtual Object GetRunningObjects()
    {
      List<_RunningObject> list = new List<_RunningObject>();

      int nCount = 0;
      foreach (ILTComponent c in this.Document.RunningObjectTable)
      {
        if (this.ShowObject(c) == false)
          continue;

        list.Add(this.CreateRunningObject(c, ++nCount));
      }


      return list;
    }

    public class _RunningObject
    {
      /// <summary>
      /// Registers the type with LtPropertySpecTypeDescriptionProvider once, before first use, so
      /// its LTProperty attributes take part in the type's description.
      /// </summary>
      static _RunningObject()
      {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(_RunningObject));
      }

      protected ILTComponent m_object;
      int m_nIndex;

      public _RunningObject(ILTComponent obj, int nIndex)
      {
        // A null component is rejected here, so every property getter can use m_object without a
        // check.
        if (obj == null)
          throw new ArgumentNullException();

        m_object = obj;
        m_nIndex = nIndex;
      }

      public ILTComponent Component
      {
        get
        {
          return m_object;
        }
      }

      [LTProperty("Index", Order = 1)]
      public int Index
      {
        get
        {
          return m_nIndex;
        }
      }

      [LTProperty("Gelöscht", Order = 2)]
      public bool Deleted
      {
        get
        {
          return m_object.Deleted;
        }
      }

      [LTProperty("ID", Order = 3)]
      public string Name
      {
        get
        {
          return m_object.Name;
        }
      }

      [LTProperty("Art", Order = 4)]
      public string Kind
      {
        get
        {
          // The checks run in this order and the first match wins; an object that fits none of
          // them gets a null kind.
          if (m_object is WindowlessComponent)
            return "Blattobjekt";

          if (m_object is App.DataBinding.IDataBinding)
            return "Bindung";

          if (m_object is BriveVik.Data.Common.IDataSource)
            return "Datenquelle";

          if (m_object is BriveVik.Data.Common.Views.IView)
            return "Abfrage";

          if (m_object is Maps.Aggregation.Physical.AggregationStructure)
            return "Aggregatebene";

          if (m_object is Easymap.App.ControlUI.IControlUI)
            return "UI Verwaltung";

          return null;
        }
      }

      [LTProperty("Typ", Order = 5)]
      public string Type
      {
        get
        {
          return m_object.GetType().Name;
        }
      }

      [LTProperty("Bezeichnung", Order = 6)]
      public string Caption
      {
        get
        {
          return m_object.Caption;
        }
        // The setter writes through to the component, so editing this cell changes the caption of
        // the live object.
        set
        {
          m_object.Caption = value;
        }
      }

      /// <summary>
      /// Gives "Caption (Name=...)" for a named object, or "[null]" when the document finds no
      /// object of that name.
      /// </summary>
      static string _SafeGetObjCaption(EMDocument doc, string name)
      {
        var namedObject = doc.FindNamedObject(name);
        if (namedObject == null)
          return "[null]";
        else
          return string.Format("{0} (Name={1})", namedObject.Caption, namedObject.Name);
      }

      [LTProperty("Anmerkungen", Order = 7)]
      public string Comments
      {
        get
        {
          WindowlessComponent wc = m_object as WindowlessComponent;
          if (wc != null)
            return string.Format("Pfad:{0}", wc.Path);


          // NodeGenericBinding is tested before BaseDataBinder; the first matching branch returns,
          // so the order decides which text a binding gets.
          var gb = m_object as DataBinding.GenericBinding.NodeGenericBinding;
          if (gb != null)
            return string.Format("Bindung: Von={0} (Eigenschaft {2}), Nach={1} (Eigenschaft {3})", _SafeGetObjCaption(gb.Document, gb.BindFrom),
              _SafeGetObjCaption(gb.Document, gb.BindTo), gb.BindFromPropertyName, gb.BindToPropertyName);            

          var db = m_object as DataBinding.BaseDataBinder;
          if (db != null)
            return string.Format("Bindung: Von={0}, Nach={1}", _SafeGetObjCaption(db.Document, db.BindFrom), _SafeGetObjCaption(db.Document, db.BindTo));

          var cui = m_object as Easymap.App.ControlUI.IControlUI;
          if (cui != null)
            return string.Format("UI Verwaltungsobjekt für: {0}", _SafeGetObjCaption(cui.Document, cui.ControlName));


          return string.Empty;
        }
      }
    }
  }

  /// <summary>
  /// Reuses the running-object list but keeps only data bindings judged invalid, and adds a Problem
  /// column to each row.
  /// </summary>
  class CommandShowUngueltigeBindungen : CommandShowRunningObjects
  {
    public CommandShowUngueltigeBindungen()
      : base("CommandShowUngueltigeBindungen", "Ungültige Bindungen anzeigen")
    {
      this.IconProvider = new StaticImageIconProvider(SystemIcons.Warning.ToBitmap());
    }


    /// <summary>
    /// Deleted bindings count as valid, so they are never listed. Otherwise each end is valid if it
    /// names an existing, non-deleted object or is null. Example: BindFrom names an object that
    /// FindNamedObject cannot find and BindTo is null, so b1 is false, b2 is true and the result is
    /// false, which lists the binding.
    /// </summary>
    bool IsBindingValid(DataBinding.IDataBinding db)
    {
      if (db.Deleted)
        return true;

      var from = this.Document.FindNamedObject(db.BindFrom);
      var to = this.Document.FindNamedObject(db.BindTo);

      var b1 = (from != null && from.Deleted == false) || (db.BindFrom == null);
      var b2 = (to != null && to.Deleted == false) || (db.BindTo == null);
      return b1 && b2;
    }


    protected override bool ShowObject(ILTComponent c)
    {
      var db = c as DataBinding.IDataBinding;
      if (db == null)
        return false;

      // Components that are not bindings are dropped before validity is checked.
      return !IsBindingValid(db);
    }


    protected override _RunningObject CreateRunningObject(ILTComponent c, int nCount)
    {
      // The document is passed along so the Problem column can resolve the bound names.
      return new KaputteBindung(c, nCount, this.Document);
    }

    class KaputteBindung : _RunningObject
    {
      static KaputteBindung()
      {
        LtPropertySpecTypeDescriptionProvider.Register(typeof(KaputteBindung));
      }
      EMDocument m_doc;

      public KaputteBindung(ILTComponent obj, int nIndex, EMDocument doc)
        : base(obj, nIndex)
      {
        m_doc = doc;
      }

      /// <summary>
      /// Reports only the first failing end, BindFrom before BindTo. A binding that is not a
      /// BaseDataBinder, or whose ends both resolve, gives an empty text.
      /// </summary>
      [LTProperty("Problem", Order = 6)]
      public string Problem
      {
        get
        {
          var binding = m_object as DataBinding.BaseDataBinder;
          if (binding != null)
          {
            var bindFromObject = m_doc.FindNamedObject(binding.BindFrom);
            var bindToObject = m_doc.FindNamedObject(binding.BindTo);

            // IsNullOrDeleted covers both a missing and a deleted object; a null BindFrom name is
            // not reported, matching IsBindingValid.
            if (binding.BindFrom != null && bindFromObject.IsNullOrDeleted())
              return "Objekt im BindFrom existiert nicht mehr";

            if (binding.BindTo != null && bindToObject.IsNullOrDeleted())
              return "Objekt im BindTo existiert nicht mehr";
          }

          return string.Empty;
        }
      }
    }
  }
}
