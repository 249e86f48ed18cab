/*
 * A command that resets an IResetable object: it is shown only while an object is attached,
 * enabled only while that object can reset, and on execution resets it between two hooks for
 * subclasses.
 */
using System;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Common.Interfaces
{
    /// <summary>
    /// Das Kommando implementiert IResetable
    /// </summary>
    public class CommandReset : PredefinedCommand
    {

        #region properties

        public IResetable ResetableObject
        {
            get;
            set;

        }

        #endregion

        #region ctor

        public CommandReset()
            : this(null)
        {

        }

        public CommandReset(IResetable resetableObject)
            : base("Zurücksetzen")
        {
            this.ResetableObject = resetableObject;
        }
        #endregion

        #region disposable

        protected override void Dispose(bool disposing)
        {
            // Drops the reference so the disposed command no longer holds the object.
            this.ResetableObject = null;
            base.Dispose(disposing);
        }

        #endregion


        #region Implement PredefinedCommand

        protected override void OnUpdate(object sender, EventArgs e)
        {
            base.OnUpdate(sender, e);
            this.Visible = ResetableObject != null;
            this.Enabled = ResetableObject != null && ResetableObject.CanReset();
        }

        protected virtual void OnBeforeReset()
        {

        }
        protected virtual void OnAfterReset()
        {

        }

        protected override void OnExecute(object sender, EventArgs e)
        {
            base.OnExecute(sender, e);
            // CanReset is checked again here, so executing without a recent update still never
            // resets an object that refuses.
            if (ResetableObject != null && ResetableObject.CanReset())
            {
                // The hooks run only when a reset actually happens.
                this.OnBeforeReset();
                this.ResetableObject.Reset();
                this.OnAfterReset();
            }

        }
        #endregion
    }
}
