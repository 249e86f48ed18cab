using System;
using C1.Win.C1FlexGrid;

namespace BriveVik.Easymap.Controls.GridControl
{
    /// <summary>
    /// ApplyEditEventArgs used by C1EMFlexGrid
    /// </summary>
    public class ApplyEditEventArgs : RowColEventArgs
    {
        /// <summary>
        /// initialisiert die RowColEventArgs
        /// </summary>
        /// <param name="row">aktuelle Zeile</param>
        /// <param name="col">aktuelle Spalte</param>
        /// <param name="data">Der zu setzende Wert</param>
        /// <param name="convert">true wenn der Wert konvertiert werden soll</param>
        public ApplyEditEventArgs(int row, int col, object data, bool convert) : base(row, col)
        {
            
            // Value stays settable so an ApplyEdit handler can replace the value, for example with
            // a converted or normalised one.
            this.Value = data;
            this.Convert = convert;
        }
        /// <summary>
        /// Der zu setzende Wert
        /// </summary>
        public object Value
        {
            get;
            set;
        }
        /// <summary>
        /// true wenn der Wert konvertiert werden soll
        /// </summary>
        public bool Convert
        {
            // Convert carries the coerce flag given to SetDataEdit and can only be set by this
            // class or a subclass.
            get;
            protected set;
        }
    }
}
