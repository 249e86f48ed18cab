/*
 * Adapts the column choices and classification pages of the aggregation editors to the aggregation
 * calculation held by the edited analysis. The choices depend on the calculation's type: one
 * implementing IDataBoundsBaseLayerCalculation filters the offered columns by data type, and one
 * implementing IAcceptsPseudoDataColumnNames adds pseudo columns. Without a data-bounds
 * calculation, a synthetic distance column is offered and preselected instead. Page setup keeps
 * style pages tied to the calculation's data column, empties the other pages, and inserts the
 * calculation's editable settings into each page's settings grid. AnalyseEditor must be set before
 * use, since most members read it without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Analysis.Mapbased.Editors;
using BriveVik.Common.Collections;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Data.Common;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Maps.Aggregation.Calculations;
using BriveVik.Classify;


namespace BriveVik.Easymap.Aggregation.AggregationAnalysis.Editors
{
	public class BausteinAggregatAnalyseEditorImplantat : IDisposable
	{
		private MapBasedAnalysisEditor m_analyseEditor;

		public BausteinAggregatAnalyseEditorImplantat()
		{
		}

		public BausteinAggregatAnalyseEditorImplantat(MapBasedAnalysisEditor analyseEditor)
		{
			this.AnalyseEditor = analyseEditor;
		}


		public void Dispose()
		{
		}



		public MapBasedAnalysisEditor AnalyseEditor
		{
			get
			{
				return m_analyseEditor;
			}

			set
			{
				m_analyseEditor = value;
			}
		}

		/// <summary>
		/// Null when the analysis does not implement IBausteinAggregatAnalyse; CanUseColumn,
		/// GetAvailableColumns, GetSpecialColumnType and AddPropertyPages dereference it directly.
		/// </summary>
		IBausteinAggregatAnalyse BausteinAggregatAnalyse
		{
			get
			{
				return AnalyseEditor.Analyse as IBausteinAggregatAnalyse;
			}
		}

		/// <summary>
		/// GetAvailableColumns offers a column under this name and GetPreselectedColumnName returns
		/// the same name, so that offer and preselection match when there is no data-bounds
		/// calculation.
		/// </summary>
		static string EnfernungZumStandortColumnName = "_EnfernungZumStandortColumn";

		/// <summary>
		/// With no data-bounds calculation every column passes, even null; otherwise the column
		/// must be non-null and its DataType accepted by the calculation.
		/// </summary>
		bool CanUseColumn(Column dc)
		{
			var xyc = BausteinAggregatAnalyse.Berechnung as IDataBoundsBaseLayerCalculation;
			bool rr = xyc == null || (dc != null && xyc.CanUseAsDataColumn(dc.DataType));
			return rr;
		}

		/// <summary>
		/// i is the column slot index; slot 1 is always offered an empty list.
		/// </summary>
		public IEnumerable<Column> GetAvailableColumns(IEnumerable<Column> baseColumns, int i)
		{
			if (i == 1)
			{
				return new Column[0];
			}
			var xyc = BausteinAggregatAnalyse.Berechnung as IDataBoundsBaseLayerCalculation;
			if (xyc == null)
			{
				// Only column offered when the calculation has no data bounds: a double-typed
				// distance column whose caption is put in parentheses.
				Column ec = new Column();
				ec.HasIdentity = true;
				ec.HasSettings = true;
				ec.Name = EnfernungZumStandortColumnName;
				ec.Caption = string.Format("({0})", AggregationAnalysis_Resources.EntfernungZumStandort);
				ec.DataType = typeof(double);
				return new[] { ec };
			}
			// Where is lazy, so CanUseColumn runs only when the caller enumerates the result.
			var r1 = baseColumns.Where(CanUseColumn);

			if (BausteinAggregatAnalyse.Berechnung is IAcceptsPseudoDataColumnNames pd)
			{
				foreach (var pc in pd.GetPseudoDataColumnNames())
				{
					var pcol = pc.ToColumn();
					pcol.Caption = string.Format("({0})", pcol.Caption);
					// Each pseudo column is placed in front of what was collected so far, so for
					// pseudo names A then B the order is B, A, base columns; Union also drops
					// duplicates.
					r1 = new[] { pcol }.Union(r1);
				}
			}
			return r1;
		}

		public string GetPreselectedColumnName(int i)
		{
			// Index 1 offers no columns, and indices above 1 get no preselection either.
			if (i >= 1)
			{
				return null;
			}
			// Only slot 0 reaches this point.
			IDataBoundsBaseLayerCalculation xyc = BausteinAggregatAnalyse?.Berechnung as IDataBoundsBaseLayerCalculation;
			if (xyc == null)
			{
				return EnfernungZumStandortColumnName;
			}
			// The analysis's stored data column name for slot 0; a null name is returned as null.
			string r = AnalyseEditor.Analyse.DataColumnNames[i];
			if (r != null)
			{
				return r;
			}
			return null;
		}

		/// <summary>
		/// Resolves the type of a pseudo column by name; null when the calculation takes no pseudo
		/// columns or when no name matches.
		/// </summary>
		public Type GetSpecialColumnType(string colName)
		{
			IAcceptsPseudoDataColumnNames pd = BausteinAggregatAnalyse.Berechnung as IAcceptsPseudoDataColumnNames;
			if (pd == null)
			{
				return null;
			}
			var r = pd.GetPseudoDataColumnNames().Where(_pc => _pc.ColumnName == colName).Select(_pc => _pc.ColumnType).FirstOrDefault();
			return r;
		}

		/// <summary>
		/// The first pass configures classification pages by edited feature; the second turns off
		/// the sum display on every page that has an edit control.
		/// </summary>
		public void AddPropertyPages(IAnalysisEditingController oNav, List<System.Windows.Forms.UserControl> basePropertyPages)
		{
			var ir = BausteinAggregatAnalyse.Berechnung as IDataBoundsBaseLayerCalculation;
			foreach (var xx in basePropertyPages)
			{
				if (xx is PageKlassifizierung pkl)
				{
					if (pkl.EditCtrl.EditedFeature == EditedFeature.Style)
					{
						if (ir != null)
						{
							pkl.DataColumnName = ir.DataColumnName;
						}

						pkl.AllowChooseNoData = false; // das kann sonst dazu führen, dass die Spalte nicht verwendet werden kann.
					}
					else
					{
						// Non-style pages are expected to have no data column bound at this point.
						TraceHelper.Assert(pkl.DataColumnName == null);

						pkl.AllowChooseNoData = true;

						// An empty column list together with AllowChooseNoData leaves "no data" as
						// the only choice on these pages.
						pkl.AvailableColumns = new Column[0];

						pkl.Text = AggregationAnalysis_Editors_Resources.SchraffurbreiteFuerMehrfachzuordnungen;
						if (AnalysisEditor.UseNamePropertyForPropertyPageCaption)
						{
							pkl.Name = pkl.Text;
						}
					}
				}
			}
			foreach (var xx in basePropertyPages)
			{
				if (xx is PageKlassifizierung pkl)
				{
					if (pkl.EditCtrl != null)
					{
						pkl.EditCtrl.ShowSum = false;
					}
				}
			}
		}

		int GetSettingsInsertPos(Common.Controls.PropertyEditors.SettingsGrid sg)
		{
			// The loop stops above index 0, so a category at position 0 is never found. For a
			// category at index 5, the insert position is 5; with none found, 0.
			for (int i = sg.GridItems.Count - 1; i > 0; i--)
			{
				if (sg.GridItems[i] is Common.Controls.PropertyEditors.SettingsGridCategoryItem)
				{
					return i;
				}
			}
			return 0;
		}

		internal void InitPageKlassifizierung(PageKlassifizierung pkl)
		{
			if (pkl == null)
			{
				throw new ArgumentNullException();
			}
			// Marks the distribution for persistence on the page's first initialisation.
			pkl.PersistVerteilungAtFirstInit = true;

			if (pkl.EditCtrl != null)
			{
				// Asserts that no distribution filter was set before this one.
				TraceHelper.Assert(pkl.EditCtrl.FilterVerteilungen == null);
				pkl.EditCtrl.FilterVerteilungen = AllowVerteilung;
			}
			var apro = BausteinAggregatAnalyse?.Berechnung as IBaseLayerCalculationProperties;
			if (apro == null)
			{
				return;
			}

			var sg = pkl.GetSettingsGrid();
			int pos = GetSettingsInsertPos(sg);

			// The category header goes at the found position, and each editable setting is
			// inserted after it in turn, so the settings keep the order returned by
			// GetEditableSettings.
			var scl = new Common.Controls.PropertyEditors.SettingsGridCategoryItem(AggregationAnalysis_Editors_Resources.Berechnung);
			sg.GridItems.Insert(pos++, scl);
			foreach (System.ComponentModel.PropertyDescriptor v in apro.GetEditableSettings())
			{
				// Each grid item binds a property descriptor to the calculation object itself, so
				// edits in the grid change the calculation.
				var sgi = new Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem(BausteinAggregatAnalyse.Berechnung, v);
				sg.GridItems.Insert(pos++, sgi);
			}
		}

		/// <summary>
		/// Hierarchie is the only generation mode hidden from the page's distribution choices.
		/// </summary>
		static bool AllowVerteilung(GenModes gm)
		{
			if (gm == GenModes.Hierarchie)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Copies the page's chosen column into a data-bounds calculation, then raises the table
		/// change if a callback was given.
		/// </summary>
		public void OnDataColumnChanged(PageKlassifizierung pkl, Action raiseFinalTableChanged)
		{
			var xyc = BausteinAggregatAnalyse?.Berechnung as IDataBoundsBaseLayerCalculation;
			if (xyc != null)
			{
				xyc.DataColumnName = pkl.DataColumnName;
			}
			raiseFinalTableChanged?.Invoke();
		}

	}
}
