/*
 * Holds one equality condition, rendered by ToString as "Value1=Value2" for the builders' WHERE
 * parts.
 */
namespace BriveVik.Data.Common.Helper
{
	public class WhereClause
	{
		public WhereClause(string value1, string value2)
		{
			this.Value1 = value1;
			this.Value2 = value2;
		}

		public string Value1
		{
			get;
			set;
		}
		public string Value2
		{
			get;
			set;
		}

		public override string ToString()
		{
			return Value1 + "=" + Value2;
		}
	}
}
