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
        RenderBitmap = Grafikexport,
        Default = DrawNormal,
        Normal = DrawNormal,
        Zeichnen = DrawNormal,
        PaintView = DrawNormal,
        DrawHighlighted = DrawNormal,
        PrintFormColors = Print,
        NonInteractive = Print,
        Export = Grafikexport,
        /// <summary>Bildausgabe eines Bildformats (Vorgabe der DrawImage-Argumente, = Grafikexport).</summary>
        Circle = Grafikexport,
        ExportPaint = Grafikexport,
        ExportLike = Grafikexport,
        Output = Grafikexport,
        Hires = Grafikexport,

        // Passes of their own: the components that look for them skip their children.
        /// <summary>Nur die Auswahl zeichnen.</summary>
        Select = 3,
        /// <summary>Nur die Breite bestimmen.</summary>
        Width = 4,
        /// <summary>Beginn und Ende einer Metafile-Ausgabe.</summary>
        BeginMetafile = 5,
        EndMetafile = 6
    }
}
