namespace BriveVik.Easymap.Aggregation.Factories.Internal
{
	/// <summary>
	/// Diese Klasse stellt die Überschriften für Spalten in der Benutzederoberfläche bereit.
	/// Es empfiehlt sich, die Überschrift für bestimmte Spalten ausschließlich hier zu bestimmen, 
	/// damit Änderungen an den Spaltenüberschriften an einer einzigen Stelle vgenommen und über- 
	/// all übernommen werden. 
	/// </summary>
	public static class ColumnCaptureService
	{
		/// <summary>
		/// Enthält die möglichen Bedeutungen einer Spalte in der Aggregationstabelle.
		/// </summary>
		public enum ColumnMeaning
		{
			Key                        = 0, 
            Name                       = 1,
            Color                      = 2,
            DistrictLock               =3,
            Weight                     = 4, 

			/// <summary>
			/// The location coordinates start at 32, leaving a gap after the general meanings; the
			/// switch relies only on the named members, not the numbers.
			/// </summary>
			Loc_Lat                    = 32, 
            Loc_Lon                    = 33
		}

		/// <summary>
		/// Gibt die Überschrift einer Spalte in der Wertetabelle zurück.
		/// </summary>
		public static string GetColumnCaption(ColumnMeaning cm, Maps.Aggregation.Physical.AggregationStructure.AggregationStructureTypes at)
		{
			// Only the Key and Name captions depend on the aggregation structure type; every other
			// meaning maps to one fixed caption.
			switch (cm)
			{
				case ColumnMeaning.Key:
					// Every structure type other than NachLieferdaten is captioned as a location
					// (ID, Standortname); only NachLieferdaten gets area captions.
					if (at != Maps.Aggregation.Physical.AggregationStructure.AggregationStructureTypes.NachLieferdaten)
					{
						return Factories_Resources.ID;
					}
					else
					{
						return Factories_Resources.Gebietsnummer;
					}
				case ColumnMeaning.Name:
					if (at != Maps.Aggregation.Physical.AggregationStructure.AggregationStructureTypes.NachLieferdaten)
					{
						return Factories_Resources.Standortname;
					}
					else
					{
						return Factories_Resources.Gebietsname;
					}
				case ColumnMeaning.Color:
					return Factories_Resources.FarbeColumnCaption;
				case ColumnMeaning.Weight:
					return Factories_Resources.GewichtungColumnCaption;
                case ColumnMeaning.DistrictLock:
					return Factories_Resources.SperrungSpalteCaption;
				case ColumnMeaning.Loc_Lat:
					return Factories_Resources.LatColumnCaption;
				case ColumnMeaning.Loc_Lon:
					return Factories_Resources.LonColumnCaption;
                // Values outside the declared meanings, for example a cast integer such as 5,
                // yield the error caption instead of throwing.
                default:
                    return Factories_Resources.Fehler;
			}
		}
	} 
}
