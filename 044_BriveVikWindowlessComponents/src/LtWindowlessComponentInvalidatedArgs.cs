using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Ereignisargumente für das LtWindowlessComponentInvalidated-Ereignis.
    /// </summary>
    public class LtWindowlessComponentInvalidatedArgs : LTComponentChangedEventArgs
    {

        /// <summary>
        /// Der ungültig gewordene Bereich.
        /// </summary>
        public ParallelogramF InvalidationArea { get; private set; }

        /// <summary>
        /// Initialisiert die Instanz.
        /// </summary>
        /// <param name="invalidationArea">Der ungültig gewordene Bereich.</param>
        public LtWindowlessComponentInvalidatedArgs(ParallelogramF invalidationArea )
            : base(ChangeCategory.WhcInvalidate)
        {
            // The area is required, since listeners read it to know what to repaint.
            if (invalidationArea == null)
            {
                throw new ArgumentNullException();
            }

            InvalidationArea = invalidationArea;
        }
    }
}
