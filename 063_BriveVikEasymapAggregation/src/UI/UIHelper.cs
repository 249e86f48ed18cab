/*
 * Extension methods that link WinForms combo boxes and list views to an EMDocument's data sources,
 * columns and geographic areas. Filling the data-source and column lists is passed on to the
 * shared helper in BriveVik.Data.Common.Helper.UI. The selection helpers read or set the selected
 * Column by its Name or Caption. GetBestMatchingColumn asks MatchCalculatorHelper for the best key
 * column for a geographic structure, limited to the passed columns. SelectBestMatchingColumn then
 * applies that column to a TypeDescriptionComboBoxFlat. IsOriginalTable tells provider-based
 * sources apart from aggregation-structural ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Helper.UI;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Providers;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;

namespace BriveVik.Easymap.Aggregation.UI
{
    public static class UIHelper
    {
        /// <summary>
        /// Shortcut with no preselection and no filter.
        /// </summary>
        public static void FillDataSources(this ComboBox cb, EMDocument doc)
        {
            FillDataSources(cb, doc, null, null);
        }

        /// <summary>
        /// The document's DataManager is the source of the data sources; selectItemIfTextLike and
        /// filter are passed through unchanged.
        /// </summary>
        public static void FillDataSources(this ComboBox cb, EMDocument doc, IEnumerable<string> selectItemIfTextLike, BriveVik.Data.Common.Helper.UI.UIHelper.FilterDataSourceDelegate filter)
        {
            BriveVik.Data.Common.Helper.UI.UIHelper.FillDataSources(cb, doc.DataManager, selectItemIfTextLike, filter);
        }

        public static void FillColumns(this ComboBox cb, DataSource ds)
        {
            FillColumns(cb, ds, null);
        }
        /// <summary>
        /// The shared helper fills the box from ds; selectItemIfTextLike is passed through as is.
        /// </summary>
        public static void FillColumns(this ComboBox cb, DataSource ds, IEnumerable<string> selectItemIfTextLike)
        {
            BriveVik.Data.Common.Helper.UI.UIHelper.FillColumns(cb, ds, selectItemIfTextLike);
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected item is not a Column, so callers
        /// must handle null rather than an empty string.
        /// </summary>
        public static string GetSelectedColumnName(this ComboBox cb)
        {
            Column column = cb.SelectedItem as Column;
            if (column != null)
                return column.Name;
            return null;
        }

        /// <summary>
        /// Same lookup as the ComboBox overload, applied to the flat type-description box.
        /// </summary>
        public static string GetSelectedColumnName(this TypeDescriptionComboBoxFlat cb)
        {
            Column column = cb.SelectedItem as Column;
            if (column != null)
                return column.Name;
            return null;
        }

        /// <summary>
        /// Scans Items in order and selects the first Column whose Name equals colName exactly and
        /// case-sensitively; through object.Equals a null colName matches a column with a null
        /// Name. When none matches it returns false and leaves the selection unchanged.
        /// </summary>
        public static bool SetSelectedColumnName(this ComboBox cb, string colName)
        {
            foreach (object item in cb.Items)
            {
                Column column = item as Column;
                if (column != null && object.Equals(column.Name, colName))
                {
                    cb.SelectedItem = column;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same search as the ComboBox overload, but it walks cb.DataSource rather than Items.
        /// </summary>
        public static bool SetSelectedColumnName(this TypeDescriptionComboBoxFlat cb, string colName)
        {
            foreach (object item in cb.DataSource)
            {
                Column column = item as Column;
                if (column != null && object.Equals(column.Name, colName))
                {
                    cb.SelectedItem = column;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wählt die erste Spalte aus, deren Anzeigenamen (LTComponent.Caption) mit preferredNames übereinstimmt
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="preferredNames"></param>
        /// <returns></returns>
        public static bool SelectColumnWithName(this TypeDescriptionComboBoxFlat cb, params string[] preferredNames)
        {
            List<string> lstPreferredNames = preferredNames.ToList();
            // Columns form the outer loop, so the first visible column in DataSource order that
            // matches any preferred name wins, not the column matching the earliest name; with
            // columns [Ort, PLZ] and names ("PLZ", "Ort"), Ort is selected. Hidden columns are
            // skipped.
            foreach (object obj in cb.DataSource)
            {
                Column col = obj as Column;
                if (col != null && !col.Hidden)
                {
                    foreach (string name in preferredNames)
                    {
                        // Caption is compared ignoring case under the current culture.
                        if (string.Equals(col.Caption, name, System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            cb.SelectedItem = col;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the items and the image list, so each call rebuilds the icons in
        /// SmallImageList and ImageIndex points at the newly added entry.
        /// </summary>
        public static void FillMaps(this ListView lc, EMDocument doc)
        {
            List<GeographicArea> lstAreas = doc.NodeManager.FindByType<GeographicArea>(false);
            lc.Items.Clear();
            lc.SmallImageList.Images.Clear();
            // One IconProviderArgs, built from the image list's size and the list view's back
            // colour, serves every area icon.
            IconProviderArgs ipa = new IconProviderArgs(lc.SmallImageList.ImageSize.FromGDI(), lc.BackColor.FromGDI(), WinformsFactory.Default);
            foreach (GeographicArea ga in lstAreas)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Text = ga.Caption;
                // Tag keeps the GeographicArea object itself, while Text shows only its caption.
                lvi.Tag = ga;
                if (lc.SmallImageList != null)
                {
                    lc.SmallImageList.Images.Add(ga.GetIcon(ipa).ToGDI());
                    lvi.ImageIndex = lc.SmallImageList.Images.Count - 1;
                }
                lc.Items.Add(lvi);
            }
        }

        public static Column GetBestMatchingColumn(this IEnumerable<Column> cols, IGeographicStructure gs)
        {
            // The data source is taken from the first column; an empty sequence gives null, and
            // the method then returns null.
            DataSourceBase ds = cols.Select(_col => _col.DataSource).FirstOrDefault();
            if (ds == null)
                return null;
            // All columns must come from that one data source; this is checked with
            // TraceHelper.Assert.
            TraceHelper.Assert(cols.All(_c => ReferenceEquals(_c.DataSource, ds)), "Spalten kommen aus unterschiedlichen DataSources !", false);
            // The lookup by Name lets the predicate below limit the key-column search to the given
            // columns.
            var colNames = cols.ToLookup(_c => _c.Name);
            // MatchCalculatorHelper picks the key column of ds that best matches gs, considering
            // only the names the predicate accepts, and returns a column name or null.
            string bestCol = MatchCalculatorHelper.CalcBestKeyColumn(ds, gs, null, _cn => colNames.Contains(_cn), null);
            if (bestCol != null)
                return cols.Where(_c => _c.Name == bestCol).FirstOrDefault();
            return null;
        }

        /// <summary>
        /// Does nothing when gs, cb or its DataSource is null, or when no column matches; the
        /// current selection then stays.
        /// </summary>
        public static void SelectBestMatchingColumn(this TypeDescriptionComboBoxFlat cb, IGeographicStructure gs)
        {
            if (gs == null)
                return;
            if (cb == null || cb.DataSource == null)
                return;
            // Cast<Column> requires every DataSource item to be a Column, otherwise the
            // enumeration throws InvalidCastException.
            Column bestCol = GetBestMatchingColumn(cb.DataSource.Cast<Column>(), gs);
            if (bestCol != null)
                cb.SelectedItem = bestCol;
        }

        /// <summary>
        /// True only for a ProviderBasedDataSource that is not also an
        /// IAggregationStructuralDataSource; any other data source, and null, gives false.
        /// </summary>
        public static bool IsOriginalTable(DataSource ds)
        {
            if (!(ds is ProviderBasedDataSource))
                return false;
            if (ds is IAggregationStructuralDataSource)
                return false;
            return true;
        }
    }
}
