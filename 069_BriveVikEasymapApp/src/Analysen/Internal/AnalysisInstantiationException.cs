/*
 * Wraps a detail message in a fixed German prefix and a line break before handing it to Exception.
 */
using System;

namespace BriveVik.Easymap.App.Analysen.Internal
{
	class AnalysisInstantiationException : Exception
	{
		public AnalysisInstantiationException(string s)
			: base(GetMessageText(s))
		{ }

		static string GetMessageText(string s)
		{
			return string.Format("Analyse kann nicht angelegt werden:\n{0}", s);
		}
	}
}
