using System;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Single colour brush; mirrors System.Drawing.SolidBrush.
    /// </summary>
    public sealed class SolidBrush : Brush
    {
        /// <summary>
        /// False for the shared brushes handed out by Brushes and SystemBrushes; they must not
        /// change.
        /// </summary>
        internal bool isModifiable = true;

        private Color color;

        public SolidBrush(Color color)
        {
            this.color = color;
        }

        public Color Color
        {
            get { return color; }
            set
            {
                if (!isModifiable)
                    throw new ArgumentException(Locale.GetText("Der Pinsel kann nicht verändert werden."));
                if (color != value)
                {
                    color = value;
                    Changed();
                }
            }
        }

        /// <summary>
        /// The copy is modifiable, also when this brush is a shared one.
        /// </summary>
        public override object Clone()
        {
            return new SolidBrush(color);
        }

        public override string ToString()
        {
            return string.Format("[{0}: Color={1}]", GetType().Name, color);
        }
    }
}
