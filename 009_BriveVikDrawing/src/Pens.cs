using System.Collections.Generic;

namespace BriveVik.Drawing
{
    /// <summary>
    /// Holds one shared pen (width 1) per named color, like Brushes for brushes. The shared pens
    /// cannot be changed; callers clone them to change them.
    /// </summary>
    public sealed class Pens
    {
        static Dictionary<Color, Pen> pens = new Dictionary<Color, Pen>();

        private Pens()
        {
        }

        /// <summary>
        /// Every call with an equal Color returns the same instance.
        /// </summary>
        internal static Pen FromColor(Color c)
        {
            lock (pens)
            {
                Pen pen;
                if (!pens.TryGetValue(c, out pen))
                {
                    pen = new Pen(c);
                    pen.isModifiable = false;
                    pens[c] = pen;
                }
                return pen;
            }
        }

        public static Pen Black
        {
            get { return FromColor(Color.Black); }
        }

        public static Pen Blue
        {
            get { return FromColor(Color.Blue); }
        }

        public static Pen CornflowerBlue
        {
            get { return FromColor(Color.CornflowerBlue); }
        }

        public static Pen DarkGray
        {
            get { return FromColor(Color.DarkGray); }
        }

        public static Pen Gray
        {
            get { return FromColor(Color.Gray); }
        }

        public static Pen Green
        {
            get { return FromColor(Color.Green); }
        }

        public static Pen LightBlue
        {
            get { return FromColor(Color.LightBlue); }
        }

        public static Pen OrangeRed
        {
            get { return FromColor(Color.OrangeRed); }
        }

        public static Pen Red
        {
            get { return FromColor(Color.Red); }
        }

        public static Pen Transparent
        {
            get { return FromColor(Color.Transparent); }
        }
    }
}
