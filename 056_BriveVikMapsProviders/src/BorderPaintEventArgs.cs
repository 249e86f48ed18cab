/*
 * Carries the data for painting one border line: a styling context, the border key and index, a
 * drawing factory, and a pen a handler may replace. Key and index are retrieved through delegates
 * on every read, and both constructors start with AllowModifyPen set to true.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers
{
    public class BorderPaintEventArgs : EventArgs
    {
        public BorderPaintEventArgs(IStylingContext stylingContext, string borderKey, uint borderIndex, IDrawingFactory fact)
        {
            this.StylingContext = stylingContext;

            _retrieveBorderKey = () => borderKey;
            _retrieveBorderIndex = () => borderIndex;
            // Defaults to true; nothing in this class blocks setting Pen when it is false, so
            // honouring the flag is left to the code that uses these arguments.
            AllowModifyPen = true;
            this.DrawingFactory = fact;
        }


        public BorderPaintEventArgs(IStylingContext stylingContext, Func<string> retrieveBorderKey, Func<uint> retrieveBorderIndex, IDrawingFactory fact)
        {
            this.StylingContext = stylingContext;

            _retrieveBorderKey = retrieveBorderKey;
            _retrieveBorderIndex = retrieveBorderIndex;
            AllowModifyPen = true;
            this.DrawingFactory = fact;
        }


        /// <summary>
        /// Handed through from the raiser unchanged; not used inside this class.
        /// </summary>
        public IDrawingFactory DrawingFactory { get; private set; }

        public IStylingContext StylingContext { get; private set; }

        public BriveVik.Drawing.Pen Pen { get; set; }


        #region Backing fields for lazy evaluation of the EventArgs properties

        private Func<string> _retrieveBorderKey;

        private Func<uint> _retrieveBorderIndex;

        #endregion

        public string BorderKey
        {
            get
            {
                var result = _retrieveBorderKey();
                return result;
            }
        }

        public uint BorderIndex
        {
            get
            {
                var result = _retrieveBorderIndex();
                return result;
            }
        }

        public bool AllowModifyPen { get; set; }
    }
}
