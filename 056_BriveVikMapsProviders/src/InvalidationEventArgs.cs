/*
 * Event data holding one rectangle, set in the constructor and exposed read-only as RectangleF.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Providers
{
    public class InvalidationEventArgs : EventArgs
    {
        RectangleF m_rect;

        public InvalidationEventArgs(RectangleF rect)
        {
            this.m_rect = rect;
        }
        public RectangleF RectangleF => this.m_rect;
    }
}
