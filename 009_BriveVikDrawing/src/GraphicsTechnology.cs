namespace BriveVik.Drawing
{
    /// <summary>
    /// Kind of output device behind an IGraphics. The first values are the device technologies of
    /// GetDeviceCaps(TECHNOLOGY), which WFGraphics casts straight to this enum; the others name the
    /// drawing back ends.
    /// </summary>
    public enum GraphicsTechnology
    {
        Plotter = 0,
        RasterDisplay = 1,
        RasterPrinter = 2,
        RasterCamera = 3,
        CharStream = 4,
        Metafile = 5,
        DisplayFile = 6,

        GDI = 100,
        GdiPlus = 101,
        dotNetGDIPlus = 102,
        Winforms = 103,
        Direct2D = 104,
        Software = 105,
        Bitmap = 106,
        FastDiscreteArea = 107,
        SkiaPdf = 108,
        VectorGraphic = 109,
    }
}
