using BriveVik.WindowlessComponents;
using BriveVik.Drawing.Winforms;
using System.Runtime.InteropServices;
using Easymap.AddIn.COM;
using Easymap.AddIn.Common.Graphics;

namespace Easymap.AddIn.Common
{
    /// <summary>
    /// Eine Instanz dieser Klasse beschreibt die Einzelheiten eines Drag-Drop Ereignisses.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof(IDragDropArgs))]
    public class DragDropArgs : WindowlessComponentEventArgs, IDragDropArgs
    {
        /// <summary>
        /// The only constructor takes a DragEventArgsF, and the DragEventArgs getter below casts
        /// the stored event args back to that type.
        /// </summary>
        internal DragDropArgs(DragEventArgsF e) : base(e)
        {
        }

        internal DragEventArgsF DragEventArgs
        {
            get
            {
                return (DragEventArgsF)m_EventArgs;
            }
        }

        /// <summary>
        /// The point on the control where the action occurred.
        /// </summary>
        public Easymap.AddIn.Common.Graphics.PointF Point
        {
            get
            {
                return (Easymap.AddIn.Common.Graphics.PointF)((PositionedWindowlessComponentEventArgs)DragEventArgs).Point.ToGDI();
            }
        }
        /// <summary>
        /// Possible actions for the drag-and-drop operation.
        /// </summary>
        public DragDropEffects AllowedEffect
        {
            get
            {
                // The enum cast keeps the numeric value, so the add-in DragDropEffects must use
                // the same values as the Windows Forms enum.
                return (DragDropEffects)DragEventArgs.DragEventArgs.AllowedEffect;
            }
        }
        /// <summary>
        /// The associated IDataObject.
        /// </summary>
        public object Data
        {
            get
            {
                return DragEventArgs.DragEventArgs.Data;
            }
        }
        /// <summary>
        /// The target drop effect in a drag-and-drop operation.
        /// </summary>
        public DragDropEffects Effect
        {
            get
            {
                return (DragDropEffects)DragEventArgs.DragEventArgs.Effect;
            }
            // The new effect is written straight into the underlying Windows Forms event args, so
            // a change made by an add-in applies to the ongoing drag.
            set
            {
                DragEventArgs.DragEventArgs.Effect = (System.Windows.Forms.DragDropEffects)value;
            }
        }
        /// <summary>
        /// The current state of the SHIFT, CTRL, and ALT keys.
        /// </summary>
        public int KeyState
        {
            get
            {
                // Passed through unchanged as the Windows Forms key-state bit mask.
                return DragEventArgs.DragEventArgs.KeyState;
            }
        }
    }
}
