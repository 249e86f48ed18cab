/*
 * Event data naming a changed property and its previous value; both public fields stay null until
 * set after construction.
 */
using System;

namespace BriveVik.Maps.Layout.Styles
{
    #region Using Directives

    #endregion

    public class StyleChangedEventArgs : EventArgs
    {
        #region Constructors

        public StyleChangedEventArgs()
        {
        }

        #endregion
        public object FormerValue;

        public string PropertyName;
    }
}
