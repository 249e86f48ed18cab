/*
 * Defines a calculated column that supplies either the latitude or the longitude of a
 * representative point for each record's key; its LatLonMode selects which. Candidate sources are
 * filtered by IsValidSource and collected by InitAvailableSources into _SourcePropWraps, which the
 * property grid offers for _SourcePropWrap. StartEdit and EndEdit bracket an editing session.
 * During that session a helper picks a key column once at start and again after every property
 * change, until it is disposed. The key column is taken first from the source's own key
 * definition, and otherwise from the best content match against the data source's columns.
 */
using System;
using System.Design;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Help;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.DataManager;
using Microsoft.Win32;
using System.Windows.Forms;
using BriveVik.Data.Common.Columns.Editor;

namespace BriveVik.Easymap.App.CalculatedData.Geographic
{
	[DefaultResourceClass (typeof (CalculatedData_Geographic_Resources))]
	public class EMRepresentativePointColumn : RepresentativePointColumn, ICalculatedColumnEditor
	{
		public EMRepresentativePointColumn ()
			: base()
		{
		}
		public EMRepresentativePointColumn (IDataSource ds)
			: base()
		{
			DataSource = (DataSourceBase)ds;
		}

		/// <summary>
		/// The checks run in this order. Grid aggregation structures pass even if the base check
		/// would reject them. Everything else must pass the base check, must not be a hidden node,
		/// and must not be a logical area text layer. A record-based analysis qualifies only when
		/// it is built on this column's own data source.
		/// </summary>
		public override bool IsValidSource (object source)
		{
			
			if ((source is AggregationStructure) && ((AggregationStructure)source).StructureType == AggregationStructure.AggregationStructureTypes.Grid)
				return true;

			if (!base.IsValidSource (source))
				return false;

			if (Common.Hierarchy.HideNode.IsDefined (source))
				return false;

			if (source is ILogicalAreatextLayer)
				return false;
		
			return !(source is RecordbasedAnalysis) || DataSource == ((RecordbasedAnalysis)source).DataSource;
		}

		/// <summary>
		/// Wraps Source so the grid uses the converter and component enumerator named here.
		/// RefreshProperties.All makes the grid reread every property after a change, so values set
		/// in reaction, such as the key column, appear.
		/// </summary>
		[TypeConverter (typeof (_SourcePropWrapConverter))]
		[CategoryRes ("Bezug")]
		[LTPropertyRes ("Symbole", Order = 5)]
		[Common.TypeConverter.LTComponentEnumerator ("_SourcePropWrapEnumerator")]
		[RefreshProperties(RefreshProperties.All)]
		public object _SourcePropWrap {
			get { return base.Source; }
			set {
				base.Source = value;
			}
		}

		/// <summary>
		/// Stays null until InitAvailableSources runs, which is why the factory's InitDefaults
		/// calls it before reading the list.
		/// </summary>
		internal IEnumerable<ILTComponent> _SourcePropWraps { get; set; }

		/// <summary>
		/// Adds only the objects of type t that pass IsValidSource; each one added must also be an
		/// ILTComponent for the cast to succeed.
		/// </summary>
		void InitSourcesOfType (Common.Hierarchy.IObjectNavigator nav, Type t, List<ILTComponent> list)
		{
			foreach (var c in nav.FindTypedObject (t, false)) {
				if (IsValidSource (c))
					list.Add ((ILTComponent)c);
			}

		}

		/// <summary>
		/// Collects analyses first, then geographic layers, then geographic structures, so
		/// FirstOrDefault picks a valid analysis when one exists. An object found under more than
		/// one type is listed more than once.
		/// </summary>
		public void InitAvailableSources (Common.Hierarchy.IObjectNavigator nav)
		{
			var li = new List<ILTComponent> ();
			InitSourcesOfType (nav, typeof (Analysis), li);
			InitSourcesOfType (nav, typeof (GeographicLayer), li);
			InitSourcesOfType (nav, typeof (IGeographicStructure), li);
			_SourcePropWraps = li;
		}

		public class _SourcePropWrapConverter : Common.TypeConverter.LTComponentConverter 
		{
			/// <summary>
			/// Windowless components are displayed by their Path; all other components use the base
			/// converter's text.
			/// </summary>
			protected override string GetDisplayableString (ILTComponent c)
			{
				if (c is WindowlessComponent)
					return ((WindowlessComponent)c).Path;

				return base.GetDisplayableString (c);
			}
		}

		public bool CanGetCalculatedColumnEditor()
		{
			return true;
		}
		/// <summary>
		/// This is an explicit implementation, reachable only through the ICalculatedColumnEditor
		/// interface, as the factories use it.
		/// </summary>
		object ICalculatedColumnEditor.GetCalculatedColumnEditor()
		{
			return new EMRepresentativePointColumnEditor (this);
		}

		/// <summary>
		/// A Source that is a component contributes its Caption; any other Source contributes
		/// ToString. For example, Lat mode with a source captioned "Kreise" gives "&lt;Breitengrad
		/// resource&gt; (Kreise)".
		/// </summary>
		internal void SetAutoCaption()
		{
			string s0;
			if (Source is ILTComponent)
				s0 = ((ILTComponent)Source).Caption;
			else
				s0 = Source.ToString ();
			string s1 = LatLonMode == LatLonModes.Lat ? CalculatedData_Resources.Breitengrad : CalculatedData_Resources.Längengrad;

			Caption = String.Format ("{0} ({1})",s1,s0);
		}

		/// <summary>
		/// Non-null only between StartEdit and EndEdit.
		/// </summary>
		EMRepresentativePointColumnEditHelper m_liceh;
		internal void StartEdit ()
		{
			m_liceh = new EMRepresentativePointColumnEditHelper (this);
		}
		/// <summary>
		/// Must follow StartEdit, because m_liceh is otherwise null.
		/// </summary>
		internal void EndEdit ()
		{
			m_liceh.Dispose ();
			m_liceh = null;
		}
		class EMRepresentativePointColumnEditHelper : IDisposable
		{
			EMRepresentativePointColumn m_col;
			public EMRepresentativePointColumnEditHelper(EMRepresentativePointColumn col)
			{
				m_col = col;
				// Picks a key column immediately, before subscribing, so the column starts the
				// session with a key already chosen.
				AutoSelectKeyColumn ();
				m_col.PropertyChanged += col_PropertyChanged;
			}
			public void Dispose()
			{
				// Unsubscribing ends automatic key selection for this column.
				m_col.PropertyChanged -= col_PropertyChanged;
				m_col = null;
			}
			void AutoSelectKeyColumn()
			{
				// Setting properties inside this method raises PropertyChanged again; the
				// handler ignores changes made while it runs.
				if (m_col.DataSource == null || m_col.Source == null)
					return;
				
				// Starts from No, so the key column stays hidden unless one of the source-specific
				// rules below succeeds.
				m_col.ShowKeyColumnName = RepresentativePointColumn.ShowKeyColumnNameModes.No;

				if (m_col.Source is RecordbasedAnalysis) {
					string s = (string)((RecordbasedAnalysis)m_col.Source).IDColumn;
					// The ID column is used only if this data source has a column with that name;
					// otherwise the later rules apply.
					if (m_col.DataSource.Columns.Contains (s)) {
						m_col.KeyColumnName = s;
						m_col.ShowKeyColumnName = RepresentativePointColumn.ShowKeyColumnNameModes.Yes;
						return;
					}
				} else if (m_col.Source is MapBasedAnalysis) {
					string s = (string)((MapBasedAnalysis)m_col.Source).GroupByColumnName;
					if (m_col.DataSource.Columns.Contains (s)) {
						m_col.KeyColumnName = s;
						m_col.ShowKeyColumnName = RepresentativePointColumn.ShowKeyColumnNameModes.Yes;
						return;
					}
				} 

				// Uses the aggregation's key column only when its district store is data-source
				// based and reads from this column's own data source.
				if (m_col.Source is AggregationStructure) {
					AggregationStructure ag = m_col.Source as AggregationStructure;
					Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider prop=ag.DistrictPropertyStore as Maps.Aggregation.AggregateData.DataSourceBasedDistrictDataProvider;
					if (prop != null && prop.DataSource == m_col.DataSource) {
						m_col.KeyColumnName = prop.KeyColumnName;
						m_col.ShowKeyColumnName = RepresentativePointColumn.ShowKeyColumnNameModes.Yes;
						return;
					}
				}

				// Last resort: a content match. A null result leaves KeyColumnName unchanged and
				// ShowKeyColumnName at No.
				string s1 = GetBestKeyColumn (m_col.Source);
				if (s1 != null)
					m_col.KeyColumnName = m_col.DataSource.Columns [s1].Name;
			}

			/// <summary>
			/// Lazily yields the value of the result table's first column for each row, in row
			/// order.
			/// </summary>
			IEnumerable<object> GetResultKeys (Analysis a)
			{
				var rt = a.GetResultTable ();
				var pd0 = rt.Columns[0].PropertyDescriptor;
				for (int i=0;i<rt.Count;i++) {
					yield return pd0.GetValue (rt [i]);
				}
			}
			/// <summary>
			/// Each column is passed to the matcher as a sequence of its values.
			/// </summary>
			IEnumerable<IEnumerable<object>> GetCols ()
			{
				foreach (Column c in m_col.DataSource.Columns)
					yield return c;
			}

			/// <summary>
			/// Matches the master keys against every column of this data source using the general
			/// key comparer. The master keys are an analysis's result keys, or the source's primary
			/// key column. Returns null for sources that are neither, or when no column matches.
			/// </summary>
			string GetBestKeyColumn(object source)
			{
				BriveVik.Data.Matching.Lite.MatchCalculator mc = new BriveVik.Data.Matching.Lite.MatchCalculator ();
				mc.Comparer = Common.Comparison.LTGeneralKeyComparer.Instance;
				var ds = source.ToDataSource ();

				if (source is Analysis) {
					mc.MasterRecords = GetResultKeys ((Analysis)source);
				} else if (ds != null && ds.HasPrimaryKey ()) {
					mc.MasterRecords = ds.GetKeyColumn ();
				} else {
					return null;
				}
				var col = mc.GetBestMatching (GetCols (), BriveVik.Data.Matching.Lite.MatchCalculator.BestMatchingModes.FullTest) as Column;
				if (col != null)
					return col.Name;
				return null;
			}

			/// <summary>
			/// True while the handler runs. The finally block clears it even if auto-selection
			/// throws, so later changes are still handled.
			/// </summary>
			bool m_inAutoSelect;
			void col_PropertyChanged (object sender, PropertyChangedEventArgs e)
			{
				if (m_inAutoSelect)
					return;
				m_inAutoSelect = true;
				try {
					AutoSelectKeyColumn ();
				} finally {
					m_inAutoSelect = false;
				}
			}
		}

	}
}
