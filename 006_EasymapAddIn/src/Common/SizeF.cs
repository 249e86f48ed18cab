/*
 * Carries a float width and height for COM clients, with implicit conversions from
 * System.Drawing.SizeF and Size and back to System.Drawing.SizeF, each producing an independent
 * new value.
 */
using System;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;

namespace Easymap.AddIn.Common
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(ISizeF))]
    public class SizeF : MarshalByRefObject, ISizeF
    {
        internal SizeF(System.Drawing.SizeF sz)
        {
            Width = sz.Width;
            Height = sz.Height;
        }

        /// <summary>
        /// Integer sizes widen to float; for example, Size(3, 4) gives Width 3.0 and Height 4.0.
        /// </summary>
        internal SizeF(System.Drawing.Size sz)
        {
            Width = sz.Width;
            Height = sz.Height;
        }

        #region ISizeF Members

        public float Width
        {
            get;
            set;
        }

        public float Height
        {
            get;
            set;
        }

        #endregion

        public static implicit operator SizeF(System.Drawing.SizeF sz)
        {
            return new SizeF(sz);
        }

        public static implicit operator SizeF(System.Drawing.Size sz)
        {
            return new SizeF(sz);
        }

        /// <summary>
        /// Dereferences sz without a check, so a null SizeF throws NullReferenceException here.
        /// </summary>
        public static implicit operator System.Drawing.SizeF(SizeF sz)
        {
            return new System.Drawing.SizeF(sz.Width, sz.Height);
        }
    
    }
}
