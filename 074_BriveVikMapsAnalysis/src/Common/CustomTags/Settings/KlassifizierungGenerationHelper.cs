using System.Collections;

using BriveVik.Classify;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Enumerators;

namespace BriveVik.Maps.Analysis.Common.CustomTags.Settings
{
	/// <summary>
	/// Regenerates a classification for new data: with the preferred generation mode and class
	/// count, then the class properties saved before the data column changed are applied again.
	/// With SetDataOnly the existing class breaks are kept.
	/// </summary>
	public class KlassifizierungGenerationHelper
	{
		public KlassifizierungGenerationHelper()
		{
			AnzahlKlassen = 5;
			PreferredGenMode = GenModes.Unbestimmt;
		}

		/// <summary>Number of classes to generate.</summary>
		public int AnzahlKlassen { get; set; }

		/// <summary>The data the classification is generated from.</summary>
		public TypedData Data { get; set; }

		/// <summary>The feature the classification edits (colour, size, ...).</summary>
		public EditedFeature EditedFeature { get; set; }

		/// <summary>The generation mode to use; Unbestimmt, Benutzerdefiniert or Automatic pick one from the data type.</summary>
		public GenModes PreferredGenMode { get; set; }

		/// <summary>Keep the class breaks, only the class properties are applied again.</summary>
		public bool SetDataOnly { get; set; }

		/// <summary>Class properties saved before the data column changed; applied after the generation.</summary>
		public SavedClassProps OldClassProps { get; set; }

		public void GenerateKlassifizierung(Klassifizierung klass)
		{
			if (klass == null)
				return;

			IEnumerable daten = Data?.Data;
			if (!SetDataOnly && daten != null)
			{
				GenModes gm = PreferredGenMode;
				if (gm == GenModes.Unbestimmt || gm == GenModes.Benutzerdefiniert || gm == GenModes.Automatic)
				{
					// Numbers are divided into equal intervals, every other type into its values.
					bool numeric = Data.Type != null && Data.Type.IsNumericType();
					gm = numeric ? GenModes.Äquidistant : GenModes.Merkmal;
				}
				klass.GenWithMode(System.Math.Max(AnzahlKlassen, 1), daten, gm);
			}

			if (OldClassProps != null)
				OldClassProps.Apply(klass, EditedFeature, false);
		}
	}
}
