namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// Faktor, mit dem eine klassifizierte Größe in die Maßeinheit der Ausgabe umgerechnet wird.
	/// Ohne Angabe ist der Faktor 1, die Größe bleibt also eine Ausgabegröße (cm).
	/// InWorldCoordinates gibt an, dass die umgerechnete Größe in Koordinaten des Themas vorliegt
	/// und mit der Karte skaliert.
	/// </summary>
	public class SizeScale
	{
		public SizeScale()
			: this(1f, 1f, false)
		{
		}

		public SizeScale(float scaleX, float scaleY, bool inWorldCoordinates)
		{
			ScaleX = scaleX;
			ScaleY = scaleY;
			InWorldCoordinates = inWorldCoordinates;
		}

		public float ScaleX { get; set; }

		public float ScaleY { get; set; }

		public bool InWorldCoordinates { get; set; }
	}
}
