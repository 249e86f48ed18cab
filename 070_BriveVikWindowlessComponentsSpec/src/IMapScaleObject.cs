namespace BriveVik.WindowlessComponents.Special
{
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.Drawing;
    using BriveVik.Projection;
    using BriveVik.Drawing.Drawing2D;

    /// <summary>
    /// Holds a map scale, its projection and its transform to the drawing surface.
    /// </summary>
    public interface IMapScaleObject
    {
        /// <summary>
        /// Gibt den aktuellen Kartenmaßstab zurück.
        /// </summary>
        /// <returns>Kartenmaßstab</returns>
        double GetMapScale();


        /// <summary>
        /// Setzt einen neuen Kartenmaßstab auf ein
        /// MapScale-Objekt.
        /// </summary>
        /// <param name="value">Neuer Kartenmaßstab</param>
        void SetMapScale(double value, ScaleChangeMode scm);


        /// <summary>
        /// Übergibt die aktuelle Skalierungskonstellation auf
        /// das MapScale-Objekt.
        /// </summary>
        /// <param name="ga">Object with actual Scale</param>
        void PutOn(IMapScaleObject ga, ScaleChangeMode scm);


        /// <summary>
        /// Gibt die Projektionsobjekte des
        /// ScaleObject zurück
        /// </summary>
        Projection ProjectionObject { get; }
        /// <summary>
        /// The combined transform for the current scale, used for drawing.
        /// </summary>
        Matrix CompositeTransform { get; }
    }
}
