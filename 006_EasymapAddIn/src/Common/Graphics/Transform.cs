/*
 * Exposes to COM the composite transforms of a windowless component as new Matrix wrappers. Every
 * read goes through Component, which calls Verify first. Any property therefore throws
 * ObjectDisposedException once the parent is gone, disposed, or has no inner component.
 */
using Easymap.AddIn.COM;
using BriveVik.WindowlessComponents;
using System;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.Common.Graphics
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITransform))]
    public sealed class Transform : BaseObject, ITransform
    {
        internal Transform(WindowlessComponent parent)
        {
            Parent = parent;
        }

        WindowlessComponent Parent { get; set; }

        BriveVik.WindowlessComponents.WindowlessComponent Component
        {
            get
            {
                Verify();
                return Parent.Component;
            }
        }

        void Verify()
        {
            if (Parent == null || Parent.Disposed || Parent.Component == null)
                throw new ObjectDisposedException(Parent == null ? "" : Parent.Caption);
        }

        #region ITransform Members

        public Matrix ChildTransform
        {
            get
            {
                // The BriveVik matrix is wrapped on each read, so repeated reads give distinct
                // Matrix objects.
                return (Matrix)Component.CompositeTransform;
            }
        }

        public Matrix InverseChildTransform
        {
            get
            {
                return (Matrix)Component.InverseCompositeTransform;
            }
        }

        public Matrix ParentTransform
        {
            get { return (Matrix)Component.OuterCompositeTransform; }
        }

        public Matrix InverseParentTransform
        {
            get { return (Matrix)Component.OuterInverseCompositeTransform; }
        }

        #endregion
    }
}
