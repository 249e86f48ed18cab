/*
 * Extension methods that fill Windows Forms combo boxes with data sources, their columns and
 * aggregation modes, and read or set the selected aggregation mode. The fill methods clear the box
 * and add the domain objects themselves as items. DisplayMember names the property whose text is
 * shown, so SelectedItem hands back the object. Data sources and columns can be preselected by
 * name match and fall back to the first entry; aggregation modes are preselected by value.
 */
namespace BriveVik.Data.Common.Helper.UI {
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using BriveVik.Common.ComponentModel;
  using Common = BriveVik.Common;
  using Data.Aggregation;
  using Data.Interfaces;

  public static class UIHelper {
      public delegate bool FilterDataSourceDelegate(DataSource ds);

      public static void FillDataSources(this System.Windows.Forms.ComboBox cb, Common.ComponentModel.ILTContainer searchRoot) {
        UIHelper.FillDataSources(cb, searchRoot, null, null);
        }
      /// <summary>
      /// A null filter accepts every data source, while hidden (through IHidable) and deleted ones
      /// are always skipped. A null searchRoot leaves the box empty with nothing selected.
      /// </summary>
      public static void FillDataSources(this System.Windows.Forms.ComboBox cb, Common.ComponentModel.ILTContainer searchRoot, IEnumerable<string> selectItemIfTextLike, FilterDataSourceDelegate filter) {
        cb.Items.Clear();
        if(searchRoot == null)
          return;
        cb.DisplayMember = "Caption";
        cb.BeginUpdate();

        foreach(var ds in searchRoot.FindByType<DataSource>(false)) {
          if(ds is IHidable ids && ids.Hidden)
            continue;
          if(ds.Deleted)
            continue;

          if(filter == null || filter.Invoke(ds) == true) {
            cb.Items.Add(ds);
            if(selectItemIfTextLike != null) {
              foreach(var name in selectItemIfTextLike) {
                // Case-insensitive substring match; later matches overwrite earlier ones, so the
                // last match wins. For example, names {"sales"} select a source captioned "Monthly
                // Sales".
                if(ds.Caption.ToLower().IndexOf(name.ToLower()) >= 0) {
                  cb.SelectedIndex = cb.Items.Count - 1;
                  }
                }
              }
            }
          }

        cb.EndUpdate();
        // When nothing matched, fall back to the first entry, if there is one.
        if(cb.SelectedIndex < 0 && cb.Items.Count > 0)
          cb.SelectedIndex = 0;
        }

      public static void FillColumns(this System.Windows.Forms.ComboBox cb, DataSource ds) {
        UIHelper.FillColumns(cb, ds, null);
        }
      /// <summary>
      /// Works like FillDataSources over the non-hidden columns of ds; a null ds leaves the box
      /// empty.
      /// </summary>
      public static void FillColumns(this System.Windows.Forms.ComboBox cb, DataSource ds, IEnumerable<string> selectItemIfTextLike) {
        cb.Items.Clear();
        if(ds == null)
          return;
        cb.DisplayMember = "Caption";
        foreach(Column c in ds.Columns) {
          if(c.Hidden)
            continue;
          cb.Items.Add(c);
          if(selectItemIfTextLike != null) {
            foreach(var caption in selectItemIfTextLike) {
              if(c.Caption.ToLower().IndexOf(caption.ToLower()) >= 0) {
                cb.SelectedIndex = cb.Items.Count - 1;
                }
              }
            }
          }
        if(cb.SelectedIndex < 0 && cb.Items.Count > 0)
          cb.SelectedIndex = 0;
        }

      public static void FillAggregationModes(this System.Windows.Forms.ComboBox cb, Type t, AggregationMode preselect) {
        FillAggregationModesFlt(cb, am => am.CanUseFor(t), preselect);
        }
      public static void FillAggregationModesFlt(this System.Windows.Forms.ComboBox cb, Predicate<IAggregationMode> filter, AggregationMode preselect) {
        cb.DisplayMember = "Description";
        cb.Items.Clear();
        foreach(var am in AggregationModeProvider.GetAggregationModes()) {
          var am2 = AggregationModeProvider.GetAggregationModeObject(am);
          if(filter == null || filter(am2)) {
            var i = cb.Items.Add(am2);
            // There is no fallback here: if preselect is filtered out, nothing is selected.
            if(am == preselect)
              cb.SelectedIndex = i;
            }
          }
        }

      public static void SetAggregationModes(this System.Windows.Forms.ComboBox cb, AggregationMode am) {
        var gam = AggregationModeProvider.GetAggregationModeObject(am);
        // Selection succeeds only if the provider returns an object equal to the one
        // FillAggregationModesFlt added to the list.
        cb.SelectedItem = gam;
        }
      public static AggregationMode GetAggregationModes(this System.Windows.Forms.ComboBox cb) {
        var gam = cb.SelectedItem as IAggregationMode;
        // Returns None when nothing is selected or the item is not an IAggregationMode.
        if(gam != null)
          return gam.AggregationMode;
        return AggregationMode.None;
        }
    }
  }
