/*
 * Exposes painting arguments to add-in code as an EventArgs whose members all delegate to an inner
 * windowless-components PaintArgs. Rectangles and Graphics are converted between the inner
 * library's types and System.Drawing types on each access. An instance is either built from GDI
 * values, which are converted into a new inner object, or wraps an existing inner object. The
 * writable flags write straight through, so their changes are seen by anyone else holding that
 * inner instance.
 */
using System;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;

namespace Easymap.AddIn.Common
{
	public class PaintArgs : EventArgs
	{
		internal BriveVik.WindowlessComponents.PaintArgs m_PaintArgs;

		internal PaintArgs(System.Drawing.Graphics g, DrawAction action, System.Drawing.Rectangle physicalBounds)
		{
            // The DrawAction cast between the two enums maps by underlying value, so matching
            // members must share the same numbers.
            m_PaintArgs = new BriveVik.WindowlessComponents.PaintArgs(g.FromGDI(), physicalBounds.FromGDI(), (BriveVik.WindowlessComponents.DrawAction)action);
		}

        internal PaintArgs(BriveVik.WindowlessComponents.PaintArgs paintArgs)
		{
           m_PaintArgs = paintArgs;
		}

		#region IPaintEventArgs Members

        public System.Drawing.Rectangle ClipRectangle
		{
			get 
			{
                return m_PaintArgs.ClipRectangle.ToGDI();
			}
		}

		public DrawAction DrawAction
		{	
			get 
			{
				return (DrawAction)m_PaintArgs.DrawAction;
			}
		}

        public System.Drawing.Graphics Graphics
		{
			get 
			{
				return m_PaintArgs.Graphics.ToGDI();
			}
		}

		public bool OnceNoClip
		{
			get 
			{
				return m_PaintArgs.OnceNoClip;
			}
			set
			{
				m_PaintArgs.OnceNoClip = value;
			}
		}

        public System.Drawing.Rectangle PhysicalBounds
        {
			get
			{
                return m_PaintArgs.PhysicalBounds.ToGDI();
			}
		}
		
		public System.Drawing.Printing.PrintPageEventArgs PrintPageEventArgs 
		{
			get 
			{
				return m_PaintArgs.PrintPageEventArgs;
			}
		}

        public System.Drawing.RectangleF ScaledPhysicalBounds
        {
            get
            {
                // Unlike PhysicalBounds, this value comes from the inner object's world physical
                // bounds and is returned as a float rectangle.
                return m_PaintArgs.GetWorldPhysicalBounds().Bounds.ToGDI();
            }
        }

        public bool PerformLayout
        {
            get
            {
                return m_PaintArgs.PerformLayout;
            }
            set
            {
                m_PaintArgs.PerformLayout = value;
            }
        }
		#endregion
	}

}
