namespace BriveVik.WindowlessComponents 
{
    public enum DrawAction 
    {
        DrawNormal,
        Print,
        Grafikexport,

        // Names other callers use for the same values.
        /// <summary>Bildschirmausgabe (= DrawNormal).</summary>
        Draw = DrawNormal,
        /// <summary>Ausgabe auf den Drucker (= Print).</summary>
        PaintToPrinter = Print,
        /// <summary>Ausgabe in ein Bild/eine Grafikdatei (= Grafikexport).</summary>
        RenderBitmap = Grafikexport
    }
}
