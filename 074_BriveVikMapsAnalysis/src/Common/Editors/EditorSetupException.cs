/*
 * Exception for a failed analysis editor setup; the parameterless form uses the replaceable static
 * DefaultText message.
 */
using System;

namespace BriveVik.Maps.Analysis.Common.Editors
{
	public class EditorSetupException : Exception
	{
		public EditorSetupException()
			: base(DefaultText)
		{}

		public EditorSetupException(string s)
			: base(s)
		{}

		public static string DefaultText = "Die Initialisierung des Analyse-Editors ist fehlgeschlagen.";
	}
}
