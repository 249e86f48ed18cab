/*
 * Extends the simple report generator so that each report page yields a filtered copy of the
 * report's data source. GetDataSource maps the page to an area index, turns that element's key
 * into an equality filter on the report's filter column and captions the filtered source with the
 * element name. Callers pair GetDataSource with ReleaseDataSource, which disposes the source when
 * it is disposable. DataSourceCount equals PageCount.
 */
using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class DataReportGenerator : SimpleReportGenerator, IDataReportGenerator
	{
		public DataReportGenerator()
		{
		}
		private IMapBasedReportWithData GetDataReport()
		{
			return this.Report as IMapBasedReportWithData;
		}

		IMapBasedReportWithData IDataReportGenerator.Report
		{
			get { return this.GetDataReport(); }
			set { this.Report = value; }
		}

		public int DataSourceCount
		{
			get { return this.PageCount; }
		}

		protected virtual object CreatedFilteredDataSource(string filterExpression)
		{
			return new DataSource(this.GetDataReport().DataSource, true)
			{
				FilterExpression = filterExpression
			};
		}

		protected virtual string GetCaption(int i)
		{
			return this.Report.IterationController.GetElementName(this.GetAreaIndexOfPage(i));
		}

		protected virtual string GetEqualsFilterExpression(string columnName, object equalsValue)
		{
			// A null key, or one whose text is empty, filters for null. Otherwise the column is
			// compared as text, with embedded quotes doubled: key 5 on column Id gives
			// CStr([Id])="5".
			if (equalsValue == null || string.IsNullOrEmpty(equalsValue.ToString()))
				return string.Format("([{0}]) is null", columnName);

			return string.Format("CStr([{0}])=\"{1}\"", columnName, equalsValue.ToString().Replace("\"", "\"\""));
		}

		#region IDataReportGenerator Members

		public object GetDataSource(int i)
		{
			uint index = this.GetAreaIndexOfPage(i);

			object key = this.Report.IterationController.GetElementKey(index);
			string expr = GetEqualsFilterExpression(this.GetDataReport().DataFilterColumnName, key);
			object ret = this.CreatedFilteredDataSource(expr);

			ILTComponent ltc = ret as ILTComponent;
			if (ltc != null)
				ltc.Caption = GetCaption(i);
			return ret;
		}

		public void ReleaseDataSource(object ds)
		{
			if (ds is IDisposable)
				((IDisposable)ds).Dispose();
		}

		#endregion
	}
}
