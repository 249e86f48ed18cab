namespace BriveVik.Drawing
{
    public partial struct SizeF
    {
        /// <summary>
        /// Rundet Breite und Höhe auf die nächste ganze Zahl auf.
        /// </summary>
        public Size Ceiling()
        {
            return Size.Ceiling(this);
        }
    }
}
