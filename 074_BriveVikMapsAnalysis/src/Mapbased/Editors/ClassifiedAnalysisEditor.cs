/*
 * Builds the property pages for editing a classified map analysis and keeps them in step with it.
 * The pages for each classification come from the implementation's own editor and are tied to the
 * analysis' data column names, aggregation modes and type converters; details, optional labelling
 * and tooltip pages follow them. InitializeAnalysisWithDefaults fills missing column names and
 * aggregation modes for each classification index, and GetPropertyPages then builds m_ppsKlass,
 * whose positions are those indices. Page events flow back into the analysis through
 * OnDataColumnChanged and pkl_FormatChanged, while base and final table changes flow forward into
 * the pages. Two subclasses add an equidistant default classification and a details object bound
 * to the layer.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using BriveVik.Common.Logging;

using BriveVik.Data.Common;
using BriveVik.Data.Aggregation;

using BriveVik.Classify;

using BriveVik.Maps.Analysis.PropertyPages;
using BriveVik.Maps.Analysis.Common.LogicalLayerModel;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Services;

namespace BriveVik.Maps.Analysis.Mapbased.Editors
{
	/// <summary>
	/// Editor for analyses that hold one classification per data column; aggregation modes are
	/// addressed at the classification index plus FirstDataColumnIndex, so with an offset of 1
	/// classification 0 uses AgrregationModes[1].
	/// </summary>
	public class ClassifiedAnalysisEditor : MapBasedAnalysisEditor
	{
		/// <summary>
		/// Same object as the base analysis, seen through its classification-implementation
		/// interface; cleared on Dispose, which is why several accessors use null-conditional
		/// access.
		/// </summary>
		protected IKlassifizierteAnalyseImplementationProvider m_sa;

		/// <summary>
		/// The provider must also be a MapBasedAnalysis, otherwise the cast in the base call throws
		/// InvalidCastException.
		/// </summary>
		public ClassifiedAnalysisEditor(IKlassifizierteAnalyseImplementationProvider sa)
			: base((MapBasedAnalysis)sa)
		{
			m_sa = sa;
		}

		public override void Dispose()
		{
			// Handlers are detached only from pages not yet disposed; the list is then dropped, so
			// the page controls themselves are not disposed here.
			if (m_ppsKlass != null)
			{
				foreach (PageKlassifizierung pkl in m_ppsKlass)
				{
					if ((pkl != null) && (!pkl.IsDisposed))
					{
						pkl.DataColumnChanged -= new EventHandler(pkl_DataColumnChanged);
						pkl.FormatChanged -= new EventHandler(pkl_FormatChanged);
					}
				}
				m_ppsKlass = null;
			}
			if (m_implEditor != null)
			{
				m_implEditor.Dispose();
			}
			m_implEditor = null;
			m_sa = null;

			base.Dispose();
		}

		#region implementiert PropertyPages 
		/// <summary>
		/// Returns false and leaves the page alone when it is not in m_ppsKlass; otherwise the page
		/// is removed and disposed, which shifts the classification index of every later page down
		/// by one.
		/// </summary>
		protected bool RemovePage(PageKlassifizierung pkl)
		{
			int idx = m_ppsKlass.IndexOf(pkl);
			if (idx < 0)
				return false;
			m_ppsKlass.RemoveAt(idx);
			pkl.Dispose();
			return true;
		}

		protected virtual IDataSource TableForInitialization
		{
			get
			{
				return m_analysis.BaseTable;
			}
		}

		/// <summary>
		/// The default ignores the classification index and decides by data type alone; a null type
		/// reaches here when no matching column was found.
		/// </summary>
		protected virtual AggregationMode GetInitialAggregationMode(int i, Type dataType)
		{
			AggregationMode result = EditorPreselectionHelper.GetInitialAggregationMode(dataType);
			return result;
		}



		/// <summary>
		/// Editor of the analysis implementation; its pages are merged into this editor's pages,
		/// and it is recreated on every GetPropertyPages call and disposed with this editor.
		/// </summary>
		private AnalysisEditor m_implEditor;
		/// <summary>
		/// Classification pages in implementation-page order; position i edits classification i,
		/// and every handler looks up that index by the page's reference.
		/// </summary>
		protected List<PageKlassifizierung> m_ppsKlass;

		protected override void InitializeAnalysisWithDefaults(IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
		{
			base.InitializeAnalysisWithDefaults(oNav, reason);

			// Sicherstellung der Gleichheit der Anzahlen (eigentlich sollte sie anderswo auch schon bestehen)
			if (m_analysis.DataColumnNames.Count != m_sa.AnalysisImplementation.Count)
				throw new Exception("#DataColumnNames ungleich #Klassifizierungen");

			#region initialisiert m_analysis.DataColumnNames auf Default falls nvtg.
			// For each classification index, a missing column name gets a default, or explicit
			// null where null is allowed, and the aggregation mode is chosen to match.
			for (int i = 0; i < m_sa.AnalysisImplementation.Count; i++)
			{
				// Materialised once, so the default choice and the type lookup below see the same
				// columns.
				Column[] cols = GetAvailableColumns(i).ToArray();

				bool e = (Analyse.AllowNullDataColumnNames(i) && (m_analysis.DataColumnNames.Count < i));
				e |= (!Analyse.AllowNullDataColumnNames(i) && (m_analysis.DataColumnNames[i] == null));
				if (e)
				{
					m_analysis.BeginSetDataSettings();
					try
					{
						Type t = Klassifizierung.DefaultDataType;
						if (!m_analysis.AllowNullDataColumnNames(i))
						{
							m_analysis.DataColumnNames[i] = EditorPreselectionHelper.GetInitialDataColumn(cols);
							// Type of the chosen default column, or null when the chosen name
							// matches no available column.
							t = cols
								.Where(_c => _c.Name == m_analysis.DataColumnNames[i])
								.Select(_c => _c.DataType).FirstOrDefault();
						}
						else
						{
							m_analysis.DataColumnNames[i] = null;
						}
						m_analysis.AgrregationModes[i + this.FirstDataColumnIndex] = GetInitialAggregationMode(i, t);
					}
					finally
					{
						// Closing the settings bracket and forcing the pending dynamic
						// classification update sit in finally, so both run even when choosing a
						// default throws.
						m_analysis.EndSetDataSettings();
						m_analysis.ForcePendingUpdateDynamicKlassifizierung();
					}
				}
				var klass = m_sa.AnalysisImplementation?.GetKlassifizierung(i);

				if (klass != null)
				{
					// Marks the classification as data-bound exactly when a column name is set, so
					// a null column name leaves it unbound.
					KlassifizierungHelper.SetDataBound(klass,
						m_analysis.DataColumnNames[i] != null,
						m_sa.AnalysisImplementation.TagType, (m_sa.AnalysisImplementation.GetEditedFeature(i)));
				}
			}
			#endregion
		}


		/// <summary>
		/// Only the classification page whose edited feature is the implementation's most important
		/// classification is reported as the start page; every other page, or a disposed editor
		/// without m_sa, yields false.
		/// </summary>
		public override bool IsStartPage(UserControl page)
		{
			bool result = false;

			if (page is PageKlassifizierung kprop)
			{
				if (kprop.EditCtrl != null)
				{
					if (m_sa?.AnalysisImplementation != null)
					{
						result = (kprop.EditCtrl.EditedFeature ==
							KlassifizierteAnalyseImplementationHelper.GetMostImportantKlassifizierung(m_sa.AnalysisImplementation));
					}
				}
			}
			return result;
		}

		protected virtual bool AllowEditLabels()
		{
			return false;
		}
		protected virtual string GetLabellingHeader()
		{
			// Shape-output analyses get the Text header; every other analysis gets Symboltext.
			if (m_analysis is IShapeOutputAnalysis)
				return MapbasedAnalysisEditors_Resources.Text;
			return MapbasedAnalysisEditors_Resources.Symboltext;
		}
		protected virtual string GetLabellingErlaeuterung()
		{
			return null;
		}

		/// <summary>
		/// By default every classification index sees the same list: the base table columns whose
		/// data type the classification supports.
		/// </summary>
		protected virtual IEnumerable<Column> GetAvailableColumns(int i)
		{
			return m_analysis.BaseTable.Columns
				 .Where(_c => BriveVik.Classify.KlassifizierungHelper.IsSupportedType(_c.DataType));
		}

		/// <summary>
		/// A stored name that is no longer among the available columns comes back as the
		/// placeholder error column name, so the page can show the error instead of silently
		/// choosing another column; a null name stays null.
		/// </summary>
		protected virtual string GetPreselectedColumnName(int i)
		{
			if (m_analysis.DataColumnNames[i] != null)
			{
				if (!GetAvailableColumns(i)
					.Select(_c => _c.Name)
					.Contains(m_analysis.DataColumnNames[i]))
				{
					return BriveVik.Maps.Analysis.Common.Editors.PlaceholderErrorColumn.ErrorColumnName;
				}
			}
			return m_analysis.DataColumnNames[i];
		}

		protected virtual AnalysisEditor GetImplementationEditor()
		{
			return m_sa?.AnalysisImplementation?.GetEditor();
		}

		protected virtual void OnAddCustomClassifyCommands(BriveVik.Classify.WinForms.UI.EditCtrlCommands.ISupportsExternalCommands suppExtCmds)
		{
		}

		/// <summary>
		/// Walks all pages, including the base pages, but only classification pages whose edit
		/// control accepts external commands are handed to the hook.
		/// </summary>
		private void InsertCustomClassifyCommands(List<UserControl> l)
		{
			foreach (UserControl uc in l)
			{
				if (uc is PageKlassifizierung pkl)
				{
					if (pkl.EditCtrl is BriveVik.Classify.WinForms.UI.EditCtrlCommands.ISupportsExternalCommands suppExtCmds)
					{
						OnAddCustomClassifyCommands(suppExtCmds);
					}
				}
			}
		}
		/// <summary>
		/// Returning null from an override suppresses the details page.
		/// </summary>
		protected virtual object GetDetailsObject()
		{
			return m_sa;
		}

		protected virtual void SpecialInitPageKlassifizierung(PageKlassifizierung pkl)
		{ }

		public override List<UserControl> GetPropertyPages(IAnalysisEditingController oNav)
		{
			// Basisklasse fügt PropertyPages für allgemeine Analysen hinzu
			var result = base.GetPropertyPages(oNav);

			BeginInit();

			#region liefert Props für den Implementierungs-Editor (m_provider.ImplEditor)

			// Any implementation editor from an earlier call is disposed before a new one is
			// fetched, so its pages are not kept alive twice.
			if (m_implEditor != null)
			{
				m_implEditor.Dispose();
				m_implEditor = null;
			}
			m_implEditor = GetImplementationEditor();
			m_implEditor.PerformanceMonitorSource = this.PerformanceMonitorSource;
			m_implEditor.PageFactory = this.PageFactory;

			var props = m_implEditor.GetPropertyPages(oNav);

			// With exactly three implementation pages, the third is shown first, then the first
			// and second; m_ppsKlass below is still built from props in its original order, so the
			// display order does not change classification indices.
			if (props.Count == 3) // das Implementierungsspezifische
			{
				result.Add(props[2]);
				result.Add(props[0]);
				result.Add(props[1]);
			}
			else
			{
				result.AddRange(props);
			}

			#endregion

			#region initialisiert m_ppsKlass 
			// Expects no page list from an earlier call; Dispose is what clears it.
			TraceHelper.Assert(m_ppsKlass == null, false);

			m_ppsKlass = new List<PageKlassifizierung>();
			object o;

			// Only implementation pages that are PageKlassifizierung are added. The page
			// index matches the classification index.
			for (int i = 0; i < props.Count; i++)
			{
				if (props[i] is PageKlassifizierung pageKlass)
					m_ppsKlass.Add(pageKlass);
			}

			// Each page is configured between BeginInit and EndInit; the subclass hook runs first,
			// so the values set afterwards take precedence over anything it sets.
			for (int i = 0; i < m_ppsKlass.Count; i++)
			{
				var pkl = m_ppsKlass[i];

				pkl.BeginInit();
				SpecialInitPageKlassifizierung(pkl);
				pkl.AllowChooseNoData = m_analysis.AllowNullDataColumnNames(i);
				pkl.DataColumnName = GetPreselectedColumnName(i);
				pkl.AggregationMode = m_analysis.AgrregationModes[i + this.FirstDataColumnIndex];
				pkl.DataColumnChanged += new EventHandler(pkl_DataColumnChanged);
				pkl.FormatChanged += new EventHandler(pkl_FormatChanged);
				pkl.AvailableColumns = GetAvailableColumns(i);
				pkl.TypeConverter = InternalGetConverterForKlassifizierung(i);
				this.SetEditCtrlDescription(pkl, (Analysis)m_analysis);

				// Distribution detection is requested only when the analysis does not classify
				// dynamically.
				pkl.TryDetectVerteilung = !m_analysis.EnableDynamicKlassifizierung;
				pkl.SetDaten(GetCurrentDataForKlassifizierung(i), PageKlassifizierung.DataChangeModes.Initialization);

				// Runs after the aggregation mode, columns and data are set, because validity of
				// the aggregation depends on them.
				pkl.ChangeInvalidAggregationMode();

				pkl.EndInit();
			}

			#endregion

			o = GetDetailsObject();
			if (o != null)
				InsertGenericPropertyPage(result, o, MapbasedAnalysisEditors_Resources.Details);

			// Labelling is off unless a subclass enables it, while the tooltip page is always
			// added.
			if (AllowEditLabels())
			{
				InsertLabellingPage(result, GetLabellingHeader(), GetLabellingErlaeuterung());
			}
			InsertTooltipPage(result, MapbasedAnalysisEditors_Resources.Tooltipps, null);
			InsertCustomClassifyCommands(result);

			// Validity is checked only after initialisation ends, so an invalid page setup throws
			// from here rather than halfway through.
			EndInit();
			ThrowIfInvalid();

			return result;
		}

		protected override void OnBaseTableChanged()
		{
			base.OnBaseTableChanged();

			// Available columns are refreshed only once the pages are set up and valid; the index
			// comes from the page's position in m_ppsKlass.
			if (Initializing || !Valid)
				return;
			if (m_ppsKlass != null)
			{
				foreach (PageKlassifizierung pkl in m_ppsKlass)
				{
					if (pkl != null)
						pkl.AvailableColumns = GetAvailableColumns(m_ppsKlass.IndexOf(pkl));
				}
			}
		}

		/// <summary>
		/// One page per data column name is required; for example, two column names with only one
		/// classification page makes the editor invalid.
		/// </summary>
		protected virtual bool IsAnzahlKlassifizierungPagesValid()
		{
			return (m_ppsKlass.Count == m_analysis.DataColumnNames.Count);
		}
		protected override bool IsValid()
		{
			if (!base.IsValid())
				return false;
			if (m_ppsKlass == null)
				return false;
			if (!IsAnzahlKlassifizierungPagesValid())
				return false;
			// The number of classification pages may be at most one less than the column count of
			// GeoSelectedTable; with 4 columns, up to 3 pages pass.
			if (m_ppsKlass.Count > m_analysis.GeoSelectedTable.Columns.Count - 1)
				return false;
			return true;
		}

		protected override void OnFinalTableChanged()
		{
			base.OnFinalTableChanged();

			if (Initializing)
				return;
			if (!Valid)
				return;

			BeginInit();
			try
			{
				for (int i = 0; i < m_ppsKlass.Count; i++)
				{
					if (m_ppsKlass[i] != null)
					{
						var pkl = m_ppsKlass[i];
						if (pkl != null)
						{
							// Klassifizierung kann sich geändert haben. Beispiel Karte > Kundenklassen.xml
							pkl.SetDaten(GetCurrentDataForKlassifizierung(i),
								PageKlassifizierung.DataChangeModes.Change);
							// The converter is reassigned only when it differs by Object.Equals,
							// so an unchanged converter is not pushed into the page again.
							var newConverter = InternalGetConverterForKlassifizierung(i);
							if (!Object.Equals(newConverter, pkl.TypeConverter))
								pkl.TypeConverter = newConverter;
						}
					}
				}
			}
			finally
			{
				EndInit();
			}
		}


		/// <summary>
		/// Page-side format edits are written back to the analysis converter of that page's index;
		/// events during initialisation or while invalid are ignored.
		/// </summary>
		void pkl_FormatChanged(Object sender, System.EventArgs e)
		{
			if (this.IsDisposed)
			{
				TraceDisposedMsg("pkl_FormatChanged");
				return;
			}
			if (Initializing || !Valid)
				return;

			PageKlassifizierung pkl = sender as PageKlassifizierung;
			int j = m_ppsKlass.IndexOf(pkl);
			TraceHelper.Assert(j >= 0, false);

			InternalApplyConverterFromKlassifizierungConverter(j, pkl.TypeConverter);
		}

		private void pkl_DataColumnChanged(Object sender, System.EventArgs e)
		{
			if (IsDisposed)
			{
				TraceDisposedMsg("pkl_DataColumnChanged");
				return;
			}
			if (Initializing || !Valid)
				return;
			OnDataColumnChanged((PageKlassifizierung)sender);
		}

		/// <summary>
		/// Returns null as soon as the analysis, its base table or the named column is missing.
		/// </summary>
		private TypeConverter GetBaseTypeConverter(string colName)
		{
			var mb = m_analysis;
			if (mb == null)
				return null;
			var mbt = mb.BaseTable;
			if (mbt == null)
				return null;
			var c = mbt.Columns[colName];
			if (c == null)
				return null;
			return c.TypeConverter;
		}

		/// <summary>
		/// Liefert den Datentyp des Basistabellen-Datenquellefeldes mit dem Datennamen <paramref name="colName"/>.
		/// Die Methode arbeitet mit den Werten, die im Analyse-Objekt gespeichert sind.
		/// </summary>
		protected virtual Type GetBaseType(string colName)
		{
			return m_analysis?.BaseTable?.Columns[colName]?.DataType;
		}

		/// <summary>
		/// Result type of a column after aggregation; a missing column or any exception gives null,
		/// and exceptions are traced and reported instead of being thrown.
		/// </summary>
		private Type GetResultType(string colName, AggregationMode am)
		{
			try
			{
				Type t = GetBaseType(colName);
				if (t == null)
					return null;

				Type t2 = AggregationModeProvider.GetAggregationModeObject(am).ResultType(t);
				return t2;
			}
			catch (Exception ex)
			{
				TraceHelper.TraceAndReportError(ex, true, true);
				return null;
			}
		}

		/// <summary>
		/// Copies the page's column and, if shown, its aggregation into the analysis, then decides
		/// whether the converter must be rebuilt; a page flagged with an erroneous column name
		/// changes nothing.
		/// </summary>
		protected virtual void OnDataColumnChanged(PageKlassifizierung pkl)
		{
			if (pkl.DataColumnNameInError)
				return;

			int k = 0;
			// schauen von welcher Page wir etwas bekommen haben
			for (k = 0; k < m_ppsKlass.Count; k++)
			{
				if (m_ppsKlass[k] == pkl)
				{
					break;
				}
			}
			// The loop leaves k equal to the page count only when the sender is not in m_ppsKlass.
			if (k == m_ppsKlass.Count)
				throw new Exception("Unknown Sender");

			bool convertRequestedAndPossible = false;

			m_analysis.BeginSetDataSettings();
			try
			{
				// Typ aus alter Datenquellenspalte mit alter Aggregation ermitteln.
				Type oldType = GetResultType(m_analysis.DataColumnNames[k],
					m_analysis.AgrregationModes[k + this.FirstDataColumnIndex]);

				if (pkl.ShowAggregationMode)
				{
					// Neue Aggregation setzen
					m_analysis.AgrregationModes[k + this.FirstDataColumnIndex] = pkl.AggregationMode;
				}

				string oldDataColumnName = m_analysis.DataColumnNames[k];
				// Neue Datenquellenspalte setzen
				m_analysis.DataColumnNames[k] = pkl.DataColumnName;

				// Typ aus der neuen Datenquellenspalte mit der neuen Aggregation ermitteln.
				Type newT = GetResultType(m_analysis.DataColumnNames[k],
					m_analysis.AgrregationModes[k + this.FirstDataColumnIndex]);
				// When the new column yields no type, the old type is used, so no type change is
				// assumed.
				if (newT == null)
				{
					TraceHelper.Assert(false, false);
					newT = oldType;
				}

				TypeConverter tc = MapBasedAnalysis.GetDefaultTypeConverter(newT, 
					GetBaseTypeConverter(m_analysis.DataColumnNames[k]));

				// Conversion is needed when the result type changes, for example a change from int
				// to string, or when the default converter is an ObjectListTypeConverter; the
				// check below also adds any case where the default converter's class differs from
				// the current one.
				convertRequestedAndPossible = ((oldType != newT) || (tc is BriveVik.Maps.Analysis.Data.ResultTables.TypeConverters.ObjectListTypeConverter));

				TraceHelper.Assert(convertRequestedAndPossible
					|| ((tc?.GetType() == m_analysis.GetTypeConverter(k)?.GetType())),
					"Wie kann das passieren, dann war vorher schon ein ungültiger Typeconverter gesetzt.",
					false);
				convertRequestedAndPossible |= ((tc?.GetType() !=
					m_analysis.GetTypeConverter(k)?.GetType()));

				// "gereinigter Converter" ist nicht der alte Converter oder kein Converter
				// falls der alte null war (so kommt es aus dem Analysis Editor) wollen wir auch konvertieren
			}
			finally
			{
				m_analysis.EndSetDataSettings();
			}

			if (convertRequestedAndPossible)
			{
				// Analysis setzen lassen.
				// Was mit dem folgenden Aufruf nur durch ein Artefakt passiert ist:
				// Wegen #761 wird der TypeConverter des alten Analyseergebnisfeldes am Ende eines
				// Assignments an das neue Analyseergebnisfeld weitergereicht und nicht am Anfang gelöscht.
				// Vor dem Aufruf von AnalyisDataNamesChanged() wurde deshalb noch der Typconverter des
				// ursprünglichen Analyseergebnisfeldes verwendet (hat ja bei der Automatik Sinn)
				// obwohl zu diesem Datensatznamen einfach ein ungeigneter TypConverter gehört.
				// Dieser wurde dann an das Page-Objekt gegeben, dass allgemein das genutzte
				// TypeConverter-Objekt unterstützen muss. Nun passiert keine Zuweisung von
				// einem ungültigen Objekt mehr, weil für den neuen Datensatznamen ein geeigneter
				// TypeConverter gefunden wird und die obige Zuweisung dementsprechende Spuren
				// hinterlassen kann oder auch nicht (jedenfalls gibt es nach der Zuweisung
				// auch nicht mehr den eine geeigneten TypeConverter, den man ins Page zuweisen kann)
				m_analysis.SetTypeConverter(k, null);

				// Clearing first drops the old field's converter, so the inner converter is
				// derived for the new column alone.
				m_analysis.SetTypeConverterToInnerConverterIfPossible(k);
			}

			// jetzt dem Typ-Converter-Objekt des Analyseergebnis den passenden TypeConverter geben
			pkl.TypeConverter = m_analysis.GetTypeConverter(k);
		}




		/// <summary>
		/// Default mapping is one-to-one: classification i uses the analysis converter at index i.
		/// </summary>
		protected virtual TypeConverter InternalGetConverterForKlassifizierung(int i)
		{
			return m_analysis.GetTypeConverter(i);
		}


		protected virtual void InternalApplyConverterFromKlassifizierungConverter(int i, TypeConverter tc)
		{
			m_analysis.SetTypeConverter(i, tc);
		}
		#endregion
	}

	/// <summary>
	/// Adds, on fresh initialisation, a ten-class equidistant classification built from the current
	/// data.
	/// </summary>
	public class DatengebirgeEditor : EinfacheFlaechenfarbungEditor
	{
		public DatengebirgeEditor(Datengebirge analyse)
			: base(analyse)
		{
		}

		protected override void InitializeAnalysisWithDefaults(IAnalysisEditingController oNav, InitializeAnalysisWithDefaultsReasons reason)
		{
			base.InitializeAnalysisWithDefaults(oNav, reason);

			Datengebirge dat = Analyse as Datengebirge;
			// Only a fresh initialization with exactly one classification gets 10 equidistant
			// classes, of the values' type (a new classification is of text, where "9" lies above
			// "55"). The colors are saved and restored around that step so the user's colors
			// survive.
			if ((reason == InitializeAnalysisWithDefaultsReasons.InitializeNew) && (dat.Klassifizierung.Count == 1))
			{
				try
				{
					var data = GetCurrentDataForKlassifizierung(0);
					System.Collections.IEnumerable vals = data?.Data;
					if (data?.Type != null)
						dat.Klassifizierung.DataType = data.Type;
					dat.Klassifizierung.SaveColors();
					dat.Klassifizierung.GenAequidistant(10, vals);
					dat.Klassifizierung.RestoreColors();
				}
				catch (Exception ex)
				{
					// Errors here are traced but not rethrown, so initialisation still completes
					// with the base defaults.
					TraceHelper.TraceError(ex, true);
				}
			}
		}
	}

	/// <summary>
	/// Supplies the analysis itself as the details object after pointing its properties at the
	/// analysis layer.
	/// </summary>
	public class EinfacheFlaechenfarbungEditor : ClassifiedAnalysisEditor
	{
		public EinfacheFlaechenfarbungEditor(EinfacheFlaechenfarbung eff)
			: base(eff)
		{
		}

		protected override object GetDetailsObject()
		{
			var eff = Analyse as EinfacheFlaechenfarbung;
			// Any other analysis type yields null, which suppresses the details page.
			if (eff == null)
				return null;

			eff.Properties.ReferenceComponent = eff.Layer;

			return eff;
		}
	}
}
