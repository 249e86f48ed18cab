/// <summary>
/// Wenn ein transparentes Bild einen Linienstil haben soll,
/// der abhängig vom Zoomfaktor ist, so muss das Control diese Schnittstelle implementieren
/// </summary>
public interface _ITransparentImageLineStyleUpgrade
{
    /// <summary>
    /// Der genutzte Linienstil
    /// </summary>
	BriveVik.Drawing.Pen LineStyle { get; set; }
    /// <summary>
    /// Die genutzte Linienbreite, in 96dpi
    /// </summary>
	float LineStyleDpI { get; set; }
}
