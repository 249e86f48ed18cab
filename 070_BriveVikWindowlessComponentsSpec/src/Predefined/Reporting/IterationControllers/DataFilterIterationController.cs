/*
 * Turns one data source into a sequence of report pages, one per filter value of the filter value
 * collection, with an optional unfiltered page in front. Page indices map to filter indices by
 * subtracting the number of unfiltered pages. PreparePage applies a page's filter expression
 * through a table filter, which records its changes in a change object that is returned as the
 * output state. RestorePage runs those recorded actions backwards to undo them. Only one page may
 * be prepared at a time, so each PreparePage needs a matching RestorePage before the next call.
 * XML stores only IncludeWholeMap and the collection, not DataSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	/// <summary>
	/// One page per filter value: for page n the data source is filtered with the n-th filter
	/// expression of <see cref="FilterValueCollection"/>, everything bound to the data source
	/// shows only the matching rows. With <see cref="IncludeWholeMapModes.Prepend"/> an
	/// unfiltered page comes first.
	/// </summary>
	public class DataFilterIterationController : IIterationController, IExportsTables, IXmlSerializable, INotifyPropertyChanging,
		INotifyPropertyChanged, IIconProvider
	{
		/// <summary>
		/// The filter values a data filter report iterates over (a list of expressions, the
		/// values of a column, classes of a classification ...).
		/// </summary>
		public interface IFilterValueCollection : IXmlSerializable
		{
			/// <summary>
			/// Here n is a filter index from 0 to GetCount minus 1, not a page index; callers
			/// subtract the unfiltered page first.
			/// </summary>
			int GetCount(IDataSource dataSource);
			string GetFilterExpression(IDataSource dataSource, int n);
			string GetDescription(IDataSource dataSource, int n);
			bool IsValid(IDataSource dataSource);
		}

		public DataFilterIterationController()
		{
		}

		#region Properties

		private ILTComponent m_dataSource;

		public ILTComponent DataSource
		{
			get { return m_dataSource; }
			set
			{
				// Assigning the same instance again raises neither PropertyChanging nor
				// PropertyChanged.
				if (ReferenceEquals(m_dataSource, value))
					return;
				RaisePropertyChanging(nameof(DataSource));
				m_dataSource = value;
				RaisePropertyChanged(nameof(DataSource));
			}
		}

		private IFilterValueCollection m_filterValueCollection;

		public IFilterValueCollection FilterValueCollection
		{
			get { return m_filterValueCollection; }
			set
			{
				if (ReferenceEquals(m_filterValueCollection, value))
					return;
				RaisePropertyChanging(nameof(FilterValueCollection));
				m_filterValueCollection = value;
				RaisePropertyChanged(nameof(FilterValueCollection));
			}
		}

		private IncludeWholeMapModes m_includeWholeMap = IncludeWholeMapModes.DontInclude;

		/// <summary>Whether an unfiltered page precedes the filtered ones.</summary>
		public IncludeWholeMapModes IncludeWholeMap
		{
			get { return m_includeWholeMap; }
			set
			{
				if (m_includeWholeMap == value)
					return;
				RaisePropertyChanging(nameof(IncludeWholeMap));
				m_includeWholeMap = value;
				RaisePropertyChanged(nameof(IncludeWholeMap));
			}
		}

		private IDataSource FilterableDataSource => m_dataSource.ToDataSource();

		/// <summary>
		/// With Prepend, page 0 maps to filter index -1 (the unfiltered page) and page 3 maps to
		/// filter 2; with DontInclude, page n maps to filter n.
		/// </summary>
		private int WholeMapPages => m_includeWholeMap == IncludeWholeMapModes.Prepend ? 1 : 0;

		/// <summary>Index into the filter values for a page; -1 for the unfiltered page.</summary>
		private int GetFilterIndex(int pageIndex) => pageIndex - WholeMapPages;

		IEnumerable<ILTComponent> IExportsTables.GetExportedTables()
		{
			if (DataSource != null)
				yield return DataSource;
		}

		#endregion

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		public event PropertyChangingEventHandler PropertyChanging;

		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void RaisePropertyChanging(string propertyName)
		{
			PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
		}

		#endregion

		#region IIterationController

		public bool IsValid
		{
			get
			{
				var ds = FilterableDataSource;
				return ds != null && m_filterValueCollection != null && m_filterValueCollection.IsValid(ds);
			}
		}

		public int Count
		{
			get
			{
				// An invalid controller reports no pages, so IsPageDisplayable is false for every
				// n.
				if (!IsValid)
					return 0;
				// For example, Prepend with 5 filter values gives 6 pages.
				return WholeMapPages + m_filterValueCollection.GetCount(FilterableDataSource);
			}
		}

		public bool IsPageDisplayable(int n)
		{
			return n >= 0 && n < Count;
		}

		public string GetPageCaption(int n)
		{
			int i = GetFilterIndex(n);
			// A negative index arises only for page 0 under Prepend.
			if (i < 0)
				return IterationController_Resources.UngefilterteReportseite;
			// There is no range check here, and the result is null when no collection is set.
			return m_filterValueCollection?.GetDescription(FilterableDataSource, i);
		}

		public string GetPageTag(int n)
		{
			int i = GetFilterIndex(n);
			if (i < 0)
				return string.Empty;
			return m_filterValueCollection?.GetFilterExpression(FilterableDataSource, i);
		}

		private int m_nActivePreparations;

		public int LastPreparedPageIndex { get { return m_nLastPreparedPageIndex; } }
		int m_nLastPreparedPageIndex = -1;

		public IOuputState PreparePage(PreparePageArgs args)
		{
			// The counter permits only one outstanding prepared page.
			if (m_nActivePreparations > 0)
				throw new InvalidOperationException("Es wurde bereits eine aufbereitete Seite geliefert. Diese muss zunächst freigegeben werden.");

			// The counter is raised before the work, so that the RestorePage in the catch block
			// can lower it again and undo whatever changes were already recorded in v.
			m_nActivePreparations += 1;
			var v = new Internal.Veränderungen();
			try
			{
				InternalPreparePage(args, v);
			}
			catch (Exception)
			{
				RestorePage(new RestorePageArgs(v));
				m_nLastPreparedPageIndex = -1;
				throw;
			}

			// The page index is recorded only after preparation has succeeded.
			m_nLastPreparedPageIndex = args.PageIndex;
			return v;
		}

		protected virtual void InternalPreparePage(PreparePageArgs args, Internal.Veränderungen v)
		{
			// The range check uses Count, so an invalid controller rejects every page index.
			if (args.PageIndex < 0 || args.PageIndex >= Count)
				throw new ArgumentOutOfRangeException(nameof(args));
			int i = GetFilterIndex(args.PageIndex);
			// The unfiltered page leaves the data source as it is.
			if (i < 0)
				return;
			var ds = FilterableDataSource;
			string expr = m_filterValueCollection.GetFilterExpression(ds, i);
			// The filter records its changes in v, which PreparePage returns for RestorePage.
			new Internal.TableFilter().InitTables(ds, expr, v);
		}

		public void RestorePage(RestorePageArgs args)
		{
			if (m_nActivePreparations <= 0)
				throw new InvalidOperationException("Es wurde keine aufbereitete Seite angefordert. Daher kann nichts freigegeben werden.");
			// The counter and the page index are reset before args is checked, so a wrong state
			// object still releases the slot and then throws.
			m_nActivePreparations -= 1;
			m_nLastPreparedPageIndex = -1;
			var v = args?.OuputState as Internal.Veränderungen;
			if (v == null)
				throw new ArgumentException();
			// Undoing in reverse order removes the later changes first, so each action finds the
			// state it was recorded against.
			foreach (var act in v.Aktionen.AsEnumerable().Reverse())
				act();
		}

		#endregion

		#region IXmlSerializable

		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			var r = new LTXmlReaderHelper(reader);
			// IncludeWholeMap is an attribute and must be read before the elements; if it is
			// missing, the current value is kept.
			m_includeWholeMap = r.GetEnumValue("IncludeWholeMap", m_includeWholeMap);
			r.ReadElements(null);
			// A missing collection in the XML leaves the current collection in place.
			var fvc = r.Read<IFilterValueCollection>("FilterValueCollection", null);
			if (fvc != null)
				m_filterValueCollection = fvc;
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			var w = new LTXmlWriterHelper(writer);
			w.WriteEnumValue("IncludeWholeMap", m_includeWholeMap);
			w.WriteBaseClass(null);
			// DataSource is not written, so after ReadXml it keeps whatever value it had.
			w.Write("FilterValueCollection", m_filterValueCollection);
		}

		#endregion

		#region IIconProvider

		public IImage GetIcon(IconProviderArgs args)
		{
			// The cache is keyed by the full type name, so each subclass gets its own entry.
			return XamlImageCache.Instance.GetBitmap(GetType().FullName, Properties.Resources.FilterreportXaml, args.Size, args.BackColor);
		}

		#endregion
	}
}
