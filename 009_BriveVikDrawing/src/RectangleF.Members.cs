namespace BriveVik.Drawing
{
    public partial struct RectangleF
    {
        /// <summary>
        /// Rundet Lage und Größe auf die nächste ganze Zahl auf.
        /// </summary>
        public Rectangle Ceiling()
        {
            return Rectangle.Ceiling(this);
        }

        /// <summary>
        /// Normalisiert das Rechteck an Ort und Stelle (nicht-negative Breite und Höhe, siehe GetNormalized).
        /// </summary>
        public void Normalize()
        {
            this = GetNormalized();
        }

        /// <summary>
        /// Setzt das Rechteck auf EmptyGstv zurück, damit es neu mit Insert aufgebaut werden kann.
        /// </summary>
        public void Init()
        {
            this = EmptyGstv;
        }
    }
}
