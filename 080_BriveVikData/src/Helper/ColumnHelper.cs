/*
 * Looks up DataTable columns by caption and recognises column names made of F followed by digits.
 */
using System.Data;

namespace BriveVik.Data.Helper
{
	/// <summary>
	/// 
	/// </summary>
	public static class ColumnHelper
	{
        /// <summary>
        /// 
        /// </summary>
        public static DataColumn FindByCaption(DataColumnCollection dcc, string caption)
        {
            // Captions are compared exactly and case-sensitively; the first match wins, and null
            // is returned if none matches.
            foreach (DataColumn dc in dcc)
            {
                if (dc.Caption == caption)
                {
                    return dc;
                }
            }
            return null;
        }

		/// <summary>
		/// Entspricht der Name dem Muster F1, F2, ...
		/// </summary>
		public static bool IsDefaultColumnName(string s)
		{
			if (s == null)
			{
				return false;
			}
			
			// "F1" and "F007" match, while "f1", "F" and "F1a" do not.
			string sPattern = @"^F[0-9]+$";
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(sPattern);

			return r.IsMatch(s);
		}
	}
}
