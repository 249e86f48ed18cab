/*
 * Extends the grid with a configurable solid border colour, a counter that can suppress ShowCell
 * scrolling, an ApplyEdit event that edited cell values are routed through, and key events raised
 * before and after the base key handling. An edited value enters SetDataEdit, is handed to the
 * ApplyEdit handlers, and a handler exception is turned into a cancelled edit plus an error
 * message. SuspendShowCell and ResumeShowCell share the _SuspendShowCell counter with ShowCell,
 * and OnMouseUp wraps the base mouse handling in such a pair when ShowCellOnMouseUp is false.
 */
namespace BriveVik.Easymap.Controls.FlexGrid
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;
    using BriveVik.Common;
    using BriveVik.Common.Logging;
    using BriveVik.WinApi;

    /// <summary>
    /// Carries an edited cell value to ApplyEdit handlers; Convert can only be set by the
    /// constructor or a subclass, while Value stays writable.
    /// </summary>
    public class ApplyEditEventArgs : C1.Win.C1FlexGrid.RowColEventArgs
    {
        #region Constructors (1)

        public ApplyEditEventArgs(int row, int col, object data, bool convert) : base(row, col)
        {
            this.Value = data;
            this.Convert = convert;
        }

        #endregion Constructors

        #region Properties (2)

        public bool Convert { get; protected set; }

        public object Value { get; set; }

        #endregion Properties
    }

    public class C1EMFlexGrid : BriveVik.FlexGrid.FlexGrid
    {
        /// <summary>
        /// Nesting depth of SuspendShowCell calls; ShowCell does nothing while it is above zero.
        /// </summary>
        private int _SuspendShowCell;

        #region Constructors (1)

        public C1EMFlexGrid()
        {
            this.BorderColor = Color.Black;
        }

        #endregion Constructors

        #region Properties (2)

        [DefaultValue(typeof(Color), "Black")]
        public Color BorderColor { get; set; }

        public bool ShowCellOnMouseUp { get; set; }

        #endregion Properties

        public Rectangle GetCellDisplayRect(int row, int col)
        {
            return this.GetCellRectDisplay(row, col);
        }

        /// <summary>
        /// Repeat the ShowCell commands since AllowMerging ScrollBar error
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        public override void ShowCell(int row, int col)
        {
            // Calls made while suspended are dropped, not replayed after ResumeShowCell.
            if (_SuspendShowCell == 0)
            {
                base.ShowCell(row, col);
            }
        }

        public void SuspendShowCell()
        {
            Interlocked.Increment(ref _SuspendShowCell);
        }

        public void ResumeShowCell()
        {
            Interlocked.Decrement(ref _SuspendShowCell);
            // Clamps the counter at zero, so an extra ResumeShowCell does not leave ShowCell
            // blocked by a later single Suspend.
            if (_SuspendShowCell < 0)
            {
                _SuspendShowCell = 0;
            }
        }



        #region Handle MapType Editing
        public event EventHandler<ApplyEditEventArgs> ApplyEdit;

        /// <summary>
        /// Returns true unless a handler set Cancel or threw; with no handler attached the edit is
        /// accepted as is.
        /// </summary>
        protected override bool SetDataEdit(int row, int col, object data, bool coerce)
        {
            var e = new ApplyEditEventArgs(row, col, data, coerce);
            try
            {
                if (ApplyEdit != null)
                    ApplyEdit(this, e);
            }
            catch (Exception ex)
            {
                // A handler that already set Cancel before throwing gets no error message, only
                // the rejected edit.
                if (!e.Cancel)
                    HandleDataEditException(ex, e);
            }

            return !e.Cancel;
        }

        private void HandleDataEditException(Exception ex, C1.Win.C1FlexGrid.RowColEventArgs args)
        {
            args.Cancel = true;

            // The exception's display-mode attribute picks between the harmless-error display and
            // the full error display.
            if (DisplayErrorMessageAttribute.GetDisplayErrorMessageMode(ex) == DisplayErrorMessageModes.HarmlessError)
                TraceHelper.DisplayHarmlessError(this.ToIWindow(), ex.Message, GridControl.GridControl_Resources.ErrSetValue);
            else
                TraceHelper.DisplayError(this.ToIWindow(), ex, GridControl.GridControl_Resources.ErrSetValue);
        }

        public override bool SetData(C1.Win.C1FlexGrid.CellRange rg, object value, bool coerce)
        {
            return base.SetData(rg, value, coerce);
        }

        public override bool SetData(C1.Win.C1FlexGrid.CellRange rg, object value)
        {
            return base.SetData(rg, value);
        }
        #endregion

        protected override void WndProc(ref Message m)
        {
            // For message 0x85 with a Fixed3D border, the default handling runs first, then a
            // solid rectangle in BorderColor is drawn over the whole window through the window
            // device context.
            if (m.Msg == 0x85 && this.BorderStyle == C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Fixed3D)
            {
                base.WndProc(ref m);

                try
                {
                    IntPtr hdc = Win32.GetWindowDC(m.HWnd);
                    using (Graphics graphics = Graphics.FromHdc(hdc))
                    {
                        ControlPaint.DrawBorder(graphics, new Rectangle(0, 0, this.Width, this.Height), BorderColor, ButtonBorderStyle.Solid);
                    }
                    // The window DC is released after the Graphics object is disposed, so the DC
                    // is not freed while still in use.
                    Win32.ReleaseDC(m.HWnd, hdc);
                }
                catch (DllNotFoundException)
                {
                    // Without user32 (Mono) the standard frame stays.
                }
                catch (EntryPointNotFoundException)
                {
                }

                // The result is set to 1 even when drawing failed in one of the catch blocks.
                m.Result = (IntPtr)1;
            }
            else
                base.WndProc(ref m);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The whole client area is repainted after each resize, without invalidating child
            // controls.
            this.Invalidate(false);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.ShowCellOnMouseUp)
                base.OnMouseUp(e);
            else
            {
                // Suspending ShowCell during the base mouse-up handling keeps the grid from
                // scrolling to the clicked cell; finally restores the counter even if the base
                // handler throws.
                this.SuspendShowCell();
                try
                {
                    base.OnMouseUp(e);
                }
                finally
                {
                    this.ResumeShowCell();
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:KeyDown" /> event.
        /// </summary>
        /// <param name="e">A <see cref="System.Windows.Forms.KeyEventArgs" /> that contains the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The same KeyEventArgs instance goes to BeforeKeyDown, the base handling and
            // AfterKeyDown, so changes a handler makes to it are seen by the later steps.
            if (this.BeforeKeyDown != null)
                this.BeforeKeyDown(this, e);
            base.OnKeyDown(e);
            if (this.AfterKeyDown != null)
                this.AfterKeyDown(this, e);
        }

        /// <summary>
        /// Auftritt vor der <see cref="OnKeyDown" />
        /// </summary>
        public event EventHandler<KeyEventArgs> BeforeKeyDown;

        /// <summary>
        /// Auftritt nach der <see cref="OnKeyDown" />
        /// </summary>
        public event EventHandler<KeyEventArgs> AfterKeyDown;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Clearing the events drops the references this grid holds to its subscribers.
                ApplyEdit = null;
                BeforeKeyDown = null;
                AfterKeyDown = null;
            }
            base.Dispose(disposing);
        }
    }
}
