/*
 * Exception for a column that cannot be found, with its message taken from resources, optionally
 * naming the column caption and wrapping a cause.
 */
namespace BriveVik.Data.Common.Exceptions
{
	using System;

	using BriveVik.Data.Common.Properties;

	public class ColumnNotFoundException : Exception
	{
		public ColumnNotFoundException()
			: base(DefaultErrorText())
		{
		}

		public ColumnNotFoundException(string columnCaption)
			: base(DefaultErrorText(columnCaption))
		{
		}

		public ColumnNotFoundException(string columnCaption, Exception innerException)
			: base(DefaultErrorText(columnCaption), innerException)
		{
		}

		public static string DefaultErrorText(string columnCaption)
		{
			// The caption is passed as format argument zero; a null caption formats as empty text.
			return string.Format(Resources.DieSpalte0WurdeNichtGefunden, columnCaption);
		}

		public static string DefaultErrorText()
		{
			return Resources.DieSpalteWurdeNichtGefunden;
		}
	}
}
