/*
 * Exception for a calculation that cannot run. Its DefaultErrorText is also used by calculated
 * columns as error text for re-entrant calculations without throwing.
 */
namespace BriveVik.Data.Common.Exceptions
{
	using System;

	using BriveVik.Data.Common.Properties;

	public class RecursionException : InvalidOperationException
	{
		public RecursionException()
			: base(DefaultErrorText())
		{
		}

		public RecursionException(string s)
			: base(s)
		{
		}

		public RecursionException(Exception innerException)
			: base(DefaultErrorText(), innerException)
		{
		}

		public static string DefaultErrorText()
		{
			return Resources.DieBerechnungKonnteNichtAusgefuehrtWerden;
		}
	}
}
