/*
 * Defines the exception that the collection's reorder methods throw through CheckAllowReorder when
 * reordering of child components is switched off.
 */
using System;

using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents
{
    class InvalidComponentMoveException : InvalidOperationException
    {
        public InvalidComponentMoveException()
            : base("8628740977: Operation nicht möglich, da Umsortieren nicht erlaubt ist.")
        {
        }
    }
}
