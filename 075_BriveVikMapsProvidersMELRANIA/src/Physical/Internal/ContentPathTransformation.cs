using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using System.Text.RegularExpressions;

namespace BriveVik.Maps.Providers.MELRANIA.Physical.Internal
{
	/// <summary>
	/// Stellt Pfadnamen für den MELRANIA-Provider bereit,
	/// so dass diese im Datenkatalog übereinstimmende Auflistungen von Rubriken bilden.
	/// </summary>
	internal class ContentPathTransformation
	{
		/// <summary>
		/// Reguläre Ausdrücke und ihre Ersetzungen zur Bildung der Rubrikpfade.
		/// </summary>
		static Dictionary<string, string> Transformation { get; set; } = new Dictionary<string, string>
		{
			{  "(?<mg1>^Gas)", @"Energie/${mg1}" },
			{  "(?<mg1>^Strom)", @"Energie/${mg1}" },
			{  "RPI", @"Pharma/RPI" },
			{  "Landscape", @"Pharma/Landscape" },
			{  "ODV", @"Pharma/ODV" },
			{  "RVI", @"Pharma/RVI" },
			{  "Xponent", @"Pharma/Xponent" },
			{  "Topografisch", @"Hintergrundkarten/Topografisch" },
			{  "Topographic", @"Hintergrundkarten/Topographic" },
			{  "(?<mg1>^KV-)", @"Pharma/${mg1}" },
		};

		public static string Apply(string s)
		{
			foreach (var tf in Transformation)
			{
				// All rules are applied in sequence to the already transformed string, so a later
				// pattern can match the output of an earlier one. The unanchored patterns match
				// anywhere in the path.
				s = Regex.Replace(s, tf.Key, tf.Value);
			}
			return s;
		}

		[SuppressMessage("Major Bug", "S4144:Methods should not have identical implementations", Justification = "<Pending>")]
		public static string[] SplitOldStyleStand(string s)
		{
			/*


			Österreich, Nanobricks,Macrobricks, Standardregionen~Stand: 01/2012 (13/2013)
			Deutschland / BEV, Nanobricks~Stand: 03/2013 (11/2013)




			Stand: Januar 2019 (01/2019)~Stand: Januar 2019 (01/2019)


			*/
			var m = Regex.Match(s, @"^(?<text>.+?) \((?<val>[0-9/]+)\)$");
			if (m.Success)
			{
				string text = m.Groups["text"].Value;
				string val = m.Groups["val"].Value;



				return [text, $"{Resources.Stand}: {val}"];
			}
			else
			{
				// Input without a trailing group comes back as a single element.
				return [s];
			}
		}

		/// <summary>
		/// Ersetzt in einer historisch bedingten Beschreibung die Kommata, damit diese nicht als Trennzeichen gelten.
		/// </summary>
		public static string PatchHierarchieDescrtiption(string description)
		{
			// Exact match only; any other description is returned unchanged.
			if (description == "Österreich, Nanobricks,Macrobricks, Standardregionen")
			{
				return "Österreich, Nanobricks{comma} Macrobricks{comma} Standardregionen";
			}


			return description;
		}
	}
}
