/*
 * Property descriptor for classification columns. Reading a row hands it to the owning
 * BaseKlassifizierungColumn, which first forces any pending dynamic classification update and then
 * classifies the row's data value. Writing is not supported.
 */
using System;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common;

namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
{
	public class KlassifizierungColumnPropertyDescriptor : CalculatedColumn.CalculatedColumnPropertyDescriptor
	{
		public KlassifizierungColumnPropertyDescriptor(CalculatedColumn c, Type t)
			: base(c, t)
		{} // init

		protected override object GetCalculatedValue(object row)
		{
			return ((BaseKlassifizierungColumn)this.Column).GetValue(row);
		} // GetCalculatedValue

		protected override void SetCalculatedValue(object row, object value)
		{
			throw new NotSupportedException();
		} // SetCalculatedValue
	} // class KlassifizierungColumnPropertyDescriptor
} // namespace BriveVik.Maps.Analysis.Data.ResultTables.Columns
