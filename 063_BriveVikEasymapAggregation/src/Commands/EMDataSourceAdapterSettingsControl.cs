/*
 * Lets the user pick a table, its key binding to a geographic structure, a value column and an
 * aggregation mode, and turns these into an EMDataSourceAdapterFactory. Setting Document builds a
 * filtered edit controller for the embedded table selector and preselects the best-scoring table.
 * The DataSourceChanged handler then fills the value column box, and the column handler refills
 * the mode box. Reading Adapter writes the chosen value column and mode per table name into the
 * document's property bag, and later column and mode choices read those entries back first.
 * Adapter can only be assigned once Document is set.
 */
using BriveVik.Common;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Data.Aggregation.UIDescriptor;
using BriveVik.Data.List;
using BriveVik.Easymap.Aggregation.Bindings;
using BriveVik.Easymap.Aggregation.UI;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data;
using BriveVik.Services;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.Aggregation.Commands.Internal;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Easymap.App.Kopplung.EditController;
using BriveVik.Easymap.Controls.Kopplung.EditController;

namespace BriveVik.Easymap.Aggregation.Commands.Internal
{
   [ToolboxItem(false)]
   public partial class EMDataSourceAdapterSettingsControl : AutoScaleUserControl
   {
      /// <summary>
      /// Stays null until a document is assigned; the Adapter getter returns null and the Adapter
      /// setter throws while it is null.
      /// </summary>
      EMDocument m_document;
      /// <summary>
      /// One definition shared by the Adapter setter, which fills DataSource and BoundColumn, and
      /// the StructureForKeyMatch setter, which fills SampleStructure. SetKopplungDefinition passes
      /// it on only once all three are present, so the two setters can run in either order.
      /// </summary>
      StructuralKopplungDefinition StructuralKopplungDefinition = new StructuralKopplungDefinition();
      IEnumerable<IGeographicStructure> m_possibleStructuresForKeyMatch;

      public EMDataSourceAdapterSettingsControl()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Some control got focus (to be used by command assembler)
      /// </summary>
      public event EventHandler SomeControlGotFocus;

      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
       System.ComponentModel.DefaultValue(null)]
      public EMDocument Document
      {
         get
         {
            return m_document;
         }
         // A non-null document gets a key-match edit controller limited by StructureFilter and
         // IsSinvolleDatenquelle. Assigning null only stores it and leaves any earlier controller
         // on the selector.
         set
         {
            m_document = value;
            if (m_document == null)
               return;

            DefaultEditDataLayerController edc = new DefaultEditDataLayerController(Document, AnalyseGeocoderDefinitionRanges.Disallow, KopplungTypes.StructureKeyMatch);
            FilteredEditingController fec = new FilteredEditingController(edc)
            {
               StructuresFilter = StructureFilter,
               TableFilter = IsSinvolleDatenquelle,
               AllowKopplungFilter = false,
            };
            tableKopplungSelector1.EditController = fec;

            // Must follow the controller assignment, since PreselectTable returns at once when the
            // selector has no EditController.
            PreselectTable();
            tableKopplungSelector1.SelectKopplung(false, null);
         }
      }

      /// <summary>
      /// True only when a controller exists and it offers at least one table.
      /// </summary>
      public bool GetTablesAvaialble()
      {
         return tableKopplungSelector1.EditController != null &&
            !tableKopplungSelector1.EditController.GetTables().IsEmpty();
      }

      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
       System.ComponentModel.DefaultValue(null)]
      public EMDataSourceAdapterFactory Adapter
      {
         // Builds a new factory on every read. Key, value column and mode are filled only when the
         // selector yields a typed list and holds a structural definition; otherwise only
         // DataSource is set. Reading also has the side effect of writing to the property bag.
         get
         {
            if (Document == null)
               return null;

            StructuralKopplungDefinition skd = tableKopplungSelector1.KopplungDefinition as StructuralKopplungDefinition;
            EMDataSourceAdapterFactory daf = new EMDataSourceAdapterFactory();
            daf.DataSource = tableKopplungSelector1.DataSource.GetTypedList();
            if (daf.DataSource != null &&
              skd != null)
            {
               daf.ValueColumnName = UIHelper.GetSelectedColumnName(cbSpalte);
               daf.KeyColumnName = skd.BoundColumn?.Name;
               // Falls back to None when nothing is selected in the mode box.
               daf.AggregationMode = cbAggregation.SelectedItem != null ? (AggregationMode)cbAggregation.SelectedItem : AggregationMode.None;

               var dsAbs = daf.DataSource as ILTComponent;
               if (dsAbs != null)
               {
                  // The table name is part of the keys, so each table remembers its own value
                  // column and mode. GetBestValueToColumn and GetBestAggregationMode look these
                  // keys up.
                  Document.DocumentProperties.PropertyBag["EMDataSourceAdapterSettingsControl_LastTable"] = dsAbs.Name;
                  Document.DocumentProperties.PropertyBag["EMDataSourceAdapterSettingsControl_LastValueColumn_" + dsAbs.Name] = daf.ValueColumnName;
                  Document.DocumentProperties.PropertyBag["EMDataSourceAdapterSettingsControl_LastAggMode_" + dsAbs.Name] = daf.AggregationMode.ToString();
               }
            }
            return daf;
         }
         // A null value is ignored. A value whose DataSource is not a DataSource clears the
         // selector's source and leaves both combo boxes as they were.
         set
         {
            if (value == null)
               return;
            if (Document == null)
               throw new InvalidOperationException("Es ist noch kein Document gesetzt.");

            DataSource ds = value.DataSource as DataSource;
            tableKopplungSelector1.DataSource = ds;
            if (ds != null)
            {
               StructuralKopplungDefinition.DataSource = ds;
               // The key column is looked up by name in the source's own columns.
               StructuralKopplungDefinition.BoundColumn = ds.Columns[value.KeyColumnName];

               // Takes effect only if StructureForKeyMatch has already supplied a sample
               // structure.
               SetKopplungDefinition();

               // Assigning the column can run cbSpalte_SelectedIndexChanged through
               // SelectedItemChanged, and that handler picks Sum or Count. The stored mode is
               // therefore assigned afterwards so it wins.
               cbSpalte.SelectedItem = ds.Columns[value.ValueColumnName];
               cbAggregation.SelectedItem = value.AggregationMode;
            }
         }
      }

      /// <summary>
      /// If any part is missing, the selector keeps whatever definition it had before.
      /// </summary>
      private void SetKopplungDefinition()
      {
         if (StructuralKopplungDefinition.BoundColumn != null &&
            StructuralKopplungDefinition.DataSource != null &&
            StructuralKopplungDefinition.SampleStructure != null)
         {
            tableKopplungSelector1.KopplungDefinition = StructuralKopplungDefinition;
         }
      }

      /// <summary>
      /// Ungünstige Übereinstimmung angezeigt?
      /// </summary>
      public bool WarnMatch
      {
         // Also true when there is no definition at all, so an unmatched table counts as a
         // warning.
         get
         {
            return tableKopplungSelector1.KopplungDefinition == null ||
               tableKopplungSelector1.KopplungDefinition.GetMatchQuality() !=
               RowValuesMatchQualities.Ok;
         }
      }

      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
       System.ComponentModel.DefaultValue(null)]
      public IEnumerable<IGeographicStructure> PossibleStructuresForKeyMatch
      {
         get
         {
            return m_possibleStructuresForKeyMatch;
         }
         set
         {
            m_possibleStructuresForKeyMatch = value;
         }
      }


      /// <summary>
      /// With no list set, every structure is rejected. Membership is tested with BaseLayerComparer
      /// rather than by reference.
      /// </summary>
      private bool StructureFilter(IGeographicStructure gs)
      {
         var pss = PossibleStructuresForKeyMatch;
         if (pss == null)
            return false;

         return pss.Contains(gs, BaseLayerComparer.Instance);
      }

      [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
       System.ComponentModel.DefaultValue(null)]
      public IGeographicStructure StructureForKeyMatch
      {
         // Without a structural definition, this returns the first structure the controller
         // offers. Otherwise it returns the offered structure whose Key equals the definition's
         // GeoKey, or null if none matches.
         get
         {
            if (tableKopplungSelector1.EditController == null)
               return null;

            var kd = tableKopplungSelector1.KopplungDefinition as StructuralKopplungDefinition;
            if (kd == null)
               return tableKopplungSelector1.EditController.GetStructures().FirstOrDefault();

            var s = tableKopplungSelector1.EditController.GetStructures().Where(_s => _s.Key() == kd.GeoKey()).FirstOrDefault();
            return s;
         }
         // Null is ignored, so a set structure cannot be cleared this way.
         set
         {
            if (value == null)
               return;

            StructuralKopplungDefinition.SampleStructure = value;
            SetKopplungDefinition();
         }
      }

      private void TableKopplungSelector1_GeocoderChanged(object sender, EventArgs e)
      {

      }

      /// <summary>
      /// Table filter for the selector. Geographic layers and aggregation structures are rejected.
      /// Aggregation structural sources pass only if they match a possible structure. Views bound
      /// to a structure other than StructureForKeyMatch pass only if that structure is among the
      /// possible ones. Anything else passes.
      /// </summary>
      private bool IsSinvolleDatenquelle(object obj)
      {
         ILTComponent dsAbs = obj as ILTComponent;
         if (dsAbs == null)
            return false;

         if (dsAbs is GeographicLayer)
            return false;

         if (dsAbs is AggregationStructure)
            return false;


         if (dsAbs is IAggregationStructuralDataSource)
         {
            IGeographicStructure geoDs = dsAbs as IGeographicStructure;
            foreach (var gs in PossibleStructuresForKeyMatch)
            {
               if (BaseLayerComparer.Instance.Equals(gs, geoDs))
                  return true;
            }
            return false;
         }

         // A view with no structure, or one equal to StructureForKeyMatch, falls through to
         // acceptance.
         IGeographicStructure geoStrForView = BasisdatenViewBinding.GetGeographicStructureForView(Document, dsAbs);
         if (geoStrForView != null &&
            !BaseLayerComparer.Instance.Equals(geoStrForView, StructureForKeyMatch))
         {
            foreach (var gs in PossibleStructuresForKeyMatch)
            {
               if (BaseLayerComparer.Instance.Equals(gs, geoStrForView))
                  return true;
            }

            return false;
         }

         return true;
      }

      /// <summary>
      /// Hidden columns are rejected; only double and float count, so int or decimal columns do
      /// not.
      /// </summary>
      private static bool IsGoodOptColumn(PropertyDescriptor pd)
      {
         var cpd = pd as ColumnPropertyDescriptor;
         if (cpd != null &&
            cpd.Hidden)
         {
            return false;
         }
         return pd.PropertyType == typeof(double) ||
            pd.PropertyType == typeof(float);
      }

      /// <summary>
      /// A source without a typed list counts as having no such column.
      /// </summary>
      private static bool HasSomeDoubleTypeColumn(object ds)
      {
         var tl = ds.GetTypedList();
         if (tl == null)
            return false;

         return (from PropertyDescriptor pd in tl.GetItemProperties(null) where IsGoodOptColumn(pd) select pd).Count() > 0;
      }

      /// <summary>
      /// The numeric-column bonus outweighs the type bonus. An EMDataSource with a double column
      /// scores 1100, an EMView with one scores 1050, and an EMDataSource without one scores 100.
      /// </summary>
      int GetTableScore(object ds)
      {
         int score = 0;
         if (ds is EMDataSource)
         {
            score = 100;
         }
         else if (ds is EMView)
         {
            score = 50; //Don't prefer views!
         }
         else
         {
            score = 0;
         }

         if (HasSomeDoubleTypeColumn(ds))
            score += 1000;

         return score;
      }

      /// <summary>
      /// The strict comparison keeps the first table when scores tie. Because the start value is
      /// int.MinValue, the first table is always taken when any exist.
      /// </summary>
      private void PreselectTable()
      {
         int maxScore = int.MinValue;
         ILTComponent tableWithMaxScore = null;

         var ec = tableKopplungSelector1.EditController;
         if (ec == null)
            return;



         foreach (var obj in ec.GetTables())
         {
            int currentScore = GetTableScore(obj);
            if (currentScore > maxScore)
            {
               tableWithMaxScore = (ILTComponent)obj;
               maxScore = currentScore;
            }
         }
         if (tableWithMaxScore != null)
         {
            tableKopplungSelector1.DataSource = tableWithMaxScore;
            // The handler is called directly so the column and mode boxes are filled for the
            // preselected table.
            TableKopplungSelector1_DataSourceChanged(tableKopplungSelector1, EventArgs.Empty);
         }
      }

      /// <summary>
      /// Null when the selector has no data source.
      /// </summary>
      private IDataSource SelectedDataSource
      {
         get
         {
            return tableKopplungSelector1.DataSource?.ToDataSource();
         }
      }

      /// <summary>
      /// The mode is chosen after the column is assigned, so it starts from whatever the column
      /// handler selected. If nothing was selected, Sum is passed as the current mode.
      /// </summary>
      private void TableKopplungSelector1_DataSourceChanged(object sender, EventArgs e)
      {
         if (SelectedDataSource == null)
            return;

         cbSpalte.Descriptor = TableUIDescriptor.Default;
         cbSpalte.DataSource = SelectedDataSource.VisibleConvertibleOrObjectColumns();
         cbSpalte.SelectedItem = GetBestValueToColumn();
         cbAggregation.SelectedItem = GetBestAggregationMode((Column)cbSpalte.SelectedItem, (cbAggregation.SelectedItem as AggregationMode?) ?? AggregationMode.Sum);
      }

      /// <summary>
      /// Any text that parses as a long counts, so values beyond the long range do not.
      /// </summary>
      private static bool IsGanzzahl(string s)
      {
         long x;
         return long.TryParse(s, out x);
      }

      /// <summary>
      /// Heuristic rank of a column as a value column, where higher is better. It samples rows at a
      /// step of max(count/100, 1): 250 rows give a step of 2 and 125 samples. An empty table
      /// returns -500. A non-geo double column with fractional, distinct values scores 2000.
      /// </summary>
      internal static int GetBestValueColumnScore(Column c)
      {
         int score = 0;
         var pd = c.PropertyDescriptor;
         int totalRowCount = c.DataSource.Rows.Count;
         int samplingStep = Math.Max(totalRowCount / 100, 1);

         int i = 0;
         if (totalRowCount <= 0)
            return -500;

         var valuesToTest = new List<string>();
         while (i < totalRowCount)
         {
            var value = pd.GetValue(c.DataSource.Rows[i]).ToString();
            valuesToTest.Add(value);
            i += samplingStep;
         }

         // Empty strings count as integers, so a column of only empty values is treated as
         // all-integer.
         bool everyValueImportableAsInt = valuesToTest.TrueForAll(s => s.Length == 0 || IsGanzzahl(s));
         if (everyValueImportableAsInt)
            score -= 100;
         if (pd.PropertyType == typeof(string) ||
            !pd.PropertyType.IsArithmeticalType(pd.Converter))
         {
            score -= 500;
         }

         bool isNonGeoColumn = c.GetGeoColumnRoles() == GeoColumnRoles.None;
         if (isNonGeoColumn)
         {
            score += 2000;
         }

         if (String.Equals(c.Caption, "Lat", StringComparison.OrdinalIgnoreCase) ||
             String.Equals(c.Caption, "Lon", StringComparison.OrdinalIgnoreCase))
         {
            score -= 500;
         }


         //Check for single items
         int minvalue;
         int maxvalue;
         // Empty values map to long.MaxValue for Min and long.MinValue for Max. If every value is
         // empty, Min yields long.MaxValue, int.TryParse fails and the range check is skipped.
         if (everyValueImportableAsInt &&
            int.TryParse(valuesToTest.Min(s => s.Length == 0 ? long.MaxValue : long.Parse(s)).ToString(), out minvalue) &&
            int.TryParse(valuesToTest.Max(s => s.Length == 0 ? long.MinValue : long.Parse(s)).ToString(), out maxvalue))
         {
            // For values 1 to 150 in 100 rows, (150 - 1) / 100 = 1.49, which lies inside the range
            // and costs 50 points.
            var fOp = ((float)(maxvalue - minvalue)) / totalRowCount;
            if (fOp > 0.5 && fOp < 2)
            {
               //we've got an ending index with big gaps!
               score -= 50;
            }

         }

         //Check for unique codes
         int consecutiveValues = 0;
         int equalValues = 0;
         if (everyValueImportableAsInt)
         {
            // This is a string sort, so neighbours are compared as text. A pair counts as
            // consecutive when both have the same length above 1 and differ only in the last
            // character, such as 1230 and 1231.
            valuesToTest.Sort();
            for (int stc = 1; stc < valuesToTest.Count; stc++)
            {
               if (valuesToTest[stc].Length == valuesToTest[stc - 1].Length &&
                  valuesToTest[stc].Length > 1 &&
                  valuesToTest[stc].Substring(0, valuesToTest[stc].Length - 1).
                  Equals(valuesToTest[stc - 1].Substring(0, valuesToTest[stc - 1].Length - 1)))
               {
                  consecutiveValues++;
               }
               if (valuesToTest[stc].Equals(valuesToTest[stc - 1]))
               {
                  equalValues++;
               }
            }
         }
         // Both penalties use integer division over the sample count, which is at least 1 here.
         // For example, 99 consecutive pairs among 100 samples cost 99 points. Non-integer columns
         // leave both counts at zero.
         score -= consecutiveValues * 100 / valuesToTest.Count;
         score -= equalValues * 500 / valuesToTest.Count;


         // Caption is compared ignoring case and Name after upper-casing. A column both named and
         // captioned Lat therefore loses 700.
         var colName = c.Name.ToUpper();
         const int ExtremePenalty = 200;
         if (colName == "ID" || colName == "LAT" || colName == "LON")
            score -= ExtremePenalty;

         return score;
      }

      /// <summary>
      /// A remembered column wins if it is still among the visible convertible-or-object columns.
      /// Otherwise the highest score among VisibleConvertibleColumns wins, with ties going to the
      /// first. The result is null if there is no such column.
      /// </summary>
      private Column GetBestValueToColumn()
      {
         int maxScore = Int32.MinValue;
         Column bestColumn = null;

         var lastValCol = SelectedDataSource != null ? Document.DocumentProperties.PropertyBag["EMDataSourceAdapterSettingsControl_LastValueColumn_" + SelectedDataSource.Name] : null;
         if (lastValCol != null && SelectedDataSource.VisibleConvertibleOrObjectColumns().Where(c => c.Name == lastValCol).Count() > 0)
            return SelectedDataSource.Columns[lastValCol];

         foreach (Column c in SelectedDataSource.VisibleConvertibleColumns())
         {
            int currentScore = GetBestValueColumnScore(c);
            if (currentScore > maxScore)
            {
               maxScore = currentScore;
               bestColumn = c;
            }
         }

         return bestColumn;
      }

      /// <summary>
      /// Order of preference: Count when there is no column, then a parsable remembered mode usable
      /// for the column type, then the current mode, then Sum, then Count. An unparsable stored
      /// entry is swallowed and skipped.
      /// </summary>
      private AggregationMode GetBestAggregationMode(Column colValue, AggregationMode amCurrent)
      {
         if (colValue == null)
            return AggregationMode.Count;

         var dsAbs = SelectedDataSource;
         if (dsAbs != null)
         {
            var lastAggMode = Document.DocumentProperties.PropertyBag["EMDataSourceAdapterSettingsControl_LastAggMode_" + dsAbs.Name];
            if (!string.IsNullOrEmpty(lastAggMode))
            {
               try
               {
                  var aggMode = (AggregationMode)Enum.Parse(typeof(AggregationMode), lastAggMode);
                  if (aggMode.CanUseFor(colValue.DataType))
                     return aggMode;
               }
               catch
               {
               }
            }
         }

         if (amCurrent.CanUseFor(colValue.DataType))
            return amCurrent;

         if (AggregationMode.Sum.CanUseFor(colValue.DataType))
            return AggregationMode.Sum;

         return AggregationMode.Count;
      }

      private Column ValueColumn
      {
         get
         {
            return cbSpalte.SelectedItem as Column;
         }
      }
      /// <summary>
      /// Null unless the selector holds a structural definition.
      /// </summary>
      private Column KeyColumn
      {
         get
         {
            StructuralKopplungDefinition skd = tableKopplungSelector1.KopplungDefinition as
               StructuralKopplungDefinition;

            return skd == null ? null : skd.BoundColumn;
         }
      }


      /// <summary>
      /// A mode passes only if it can be used for the type and its result type is numeric.
      /// </summary>
      private static bool FilterAggMode(IAggregationMode am, Type t)
      {
         if (!am.CanUseFor(t))
            return false;

         Type x = am.ResultType(t);
         return LTComponentHelper.IsNumericType(x);
      }

      /// <summary>
      /// Only double and int pass through unchanged. Float, long, decimal or DateTime map to
      /// string.
      /// </summary>
      public static Type TreatNonDoubleOrIntAsString(Type tInput)
      {
         if (tInput != typeof(double) &&
            tInput != typeof(int))
         {
            return typeof(string);
         }
         return tInput;
      }

      /// <summary>
      /// Refills the mode list for the new column, preferring Sum, then Count, then the first
      /// entry. The selection is null when the list is empty.
      /// </summary>
      private void cbSpalte_SelectedIndexChanged(object sender, EventArgs e)
      {
         if (ValueColumn == null)
            return;

         //Komplexe Fälle (Text etc.) werden als string behandelt
         cbAggregation.DataSource = AggregationModesExtensions.WhereNumericResult(
            AggregationModeProvider.
            GetAggregationModes(), TreatNonDoubleOrIntAsString(ValueColumn.DataType)
         );

         cbAggregation.Descriptor = AggregationModeUIDescriptor.Default;

         if (cbAggregation.DataSource.Cast<object>().Contains(AggregationMode.Sum))
         {
            cbAggregation.SelectedItem = AggregationMode.Sum;
         }
         else if (cbAggregation.DataSource.Cast<object>().Contains(AggregationMode.Count))
         {
            cbAggregation.SelectedItem = AggregationMode.Count;
         }
         else
         {
            cbAggregation.SelectedItem = cbAggregation.DataSource.Cast<object>().FirstOrDefault();
         }
      }

      private void linkLabelZuordnungsdetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
      {
      }

      private void EMDataSourceAdapterSettingsControl_Resize(object sender, EventArgs e)
      {
      }

      private void miniMatchStatistikDropDown1_MatchLayerRequested(object sender, MiniMatchStatistikDropDown.MatchLayerRequestedEventArgs e)
      {
         e.Struktur = StructureForKeyMatch;
      }


      #region WM_

      private const int WM_MOUSEACTIVATE = 0x21;

      /// <summary>
      /// The event is raised later through the Deferrer rather than inside the message.
      /// RaiseSomeControlGotFocus then checks ContainsFocus, so an activation that leaves focus
      /// outside the control raises nothing.
      /// </summary>
      protected override void WndProc(ref Message m)
      {
         base.WndProc(ref m);
         if (m.Msg == WM_MOUSEACTIVATE)
         {
            BriveVik.Common.Deferrer.EnqueueDeferredAction(RaiseSomeControlGotFocus, Common.Deferrer.Priority.Lowest);
         }
      }

      private void RaiseSomeControlGotFocus()
      {
         if (ContainsFocus && SomeControlGotFocus != null)
         {
            SomeControlGotFocus(this, EventArgs.Empty);
         }
      }
      #endregion
   }

}
