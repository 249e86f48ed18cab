namespace BriveVik.Maps.Analysis.Mapbased.Datenschnittstellen
{
	/// <summary>
	/// Gibt den einen Wert einer Datensammlung (Index 0) unter mehreren Indizes wieder, z.B. für drei
	/// Klassifizierungen, die sich denselben Wert teilen.
	/// </summary>
	public class UniformKeyData : IKeyData
	{
		private readonly IKeyData m_data;
		private readonly int m_nLength;

		public UniformKeyData(IKeyData data, int nLength)
		{
			m_data = data;
			m_nLength = nLength;
		}

		public int Length
		{
			get { return m_nLength; }
		}

		/// <summary>
		/// Jeder gültige Index liefert den Wert an Index 0 der zugrunde liegenden Daten.
		/// </summary>
		public object this[int n]
		{
			get
			{
				if (n < 0 || n >= m_nLength)
					throw new System.ArgumentOutOfRangeException(nameof(n));
				return m_data[0];
			}
		}
	}
}
