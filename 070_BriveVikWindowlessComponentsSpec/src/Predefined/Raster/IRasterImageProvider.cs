namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    using System;

    using BriveVik.Drawing;
    using BriveVik.Drawing.Drawing2D;
    using BriveVik.Projection;

    /// <summary>
    /// Supplies georeferenced tile images for one covered area; images are fetched asynchronously
    /// and drawn in a begin/end sequence.
    /// </summary>
    public interface IGeographicRasterImageProvider : IHasDrawingFactory
    {
        RectangleF CoveredArea { get; set; } // Angabe in Koordinaten der Zielprojektion

        /// <summary>
        /// gibt schnell wieder, ob alle Bilder, die abgerufen werden müssen, auch verfügbar sind
        /// alle anderen Getter sollten nur getätigt werden, wenn das Bild verfügbar ist, ansonsten kann
        /// möglicherweise unnötig die Projektion neuberechnet werden.
        /// </summary>
        bool AreAllImagesAvailable { get; }

        /// <summary>
        /// Gibt die Anzahl der zu zeichnenden Tilebilder zurück.
        /// </summary>
        /// <returns>Anzahl der Tilebilder oder -1, falls in noch nicht bekannt ist</returns>
        int ImageCount { get; }


        /// <summary>
        /// Checks a single image n, so it can be drawn while others are still loading.
        /// </summary>
        bool IsImageAvailable(int n);

        /// <summary>
        /// Gibt das n-te Bild des Providers zurück.
        /// Achtung: n darf maximal ImageCount groß sein.
        /// </summary>
        /// <param name="n">zurückzugebendes Bild</param>
        /// <param name="ic">enthält die Zielposition, an die es zu zeichnen ist.</param>
        /// <returns>das Bild, null falls noch nicht fertig</returns>
        IImage GetImage(int n, out ImageCorners ic);


        /// <summary>
        /// Starts fetching; NewImageAvailable is raised as each image arrives.
        /// </summary>
        void BeginGetImages();

        event EventHandler<ImageAvailableEventArgs> NewImageAvailable;

        void BeginDrawImages();
		/// <summary>
		/// The handler is called with an image index for each image to draw.
		/// </summary>
		void EndDrawImages(Action<int> paintHandler);
    }

	public interface IGeographicRasterResolutionDependentImageProvider : IGeographicRasterImageProvider
	{
        /// <summary>
        /// Variant that picks an image matching the resolution of the output context.
        /// </summary>
        IImage GetImage(int n, out ImageCorners ic, OutputContext outputContext);
    }

	public interface ISupportsDirectRendering
	{
		/// <summary>
		/// Returns the image size and target corners, so the caller can set up a transform before
		/// RenderImage draws.
		/// </summary>
		SizeF GetImageContext(int n, out ImageCorners ic);
		void RenderImage(int n, IGraphics g);
	}

	public enum ZoomModes
    {
        /// <summary>
        /// der Provider stellt immer dieselbe Zoomstufe bereit, unabhängig von der zur Verfügung
        /// stehenden Auflösung.
        /// </summary>
        Fixed,

        /// <summary>
        /// der Provider passt sich automatisch an die erforderliche Auflösung an
        /// </summary>
        Automatic,

        /// <summary>
        /// der Provider passt sich an die angegebene Kartengröße an
        /// </summary>
        SizeBased

    };
}
