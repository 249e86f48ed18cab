/*
 * Base class for the Inseldarstellung commands: it fixes the update and execute sequence and gives
 * subclasses two events to raise around a mask change. On update, OnBeforeUpdate runs first, then
 * Enabled and Visible are taken from CalcEnabled and CalcVisible. On execute, OnBeforeCommand
 * runs, then the abstract OnDoCommand, then OnAfterCommand inside a finally block with the success
 * flag. Subclasses call RaiseBeforeSetMask and later RaiseAfterSetMask. The first call records
 * whether AfterSetMask had any handler, so the second can assert when a handler was removed in
 * between.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.Masks;
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Notify;

namespace BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands
{
    public abstract class InseldarstellungCommand : Command
    {
        #region CommandEventArgs

        /// <summary>
        /// Event data for AfterSetMask: Cancelled is the inverse of the success flag given to
        /// RaiseAfterSetMask, and AffectedObjects is the sequence passed in unchanged.
        /// </summary>
        public class InseldarstellungCommandEventArgs : EventArgs
        {
            public bool Cancelled;
            public IEnumerable<WindowlessComponent> AffectedObjects;
        }
        #endregion


        public InseldarstellungCommand(string cmdDescription)
            : base(null, cmdDescription, true)
        {
            // Kept apart from the displayed text so callers can go back to this description after
            // the text has been changed.
            OriginalDescription = cmdDescription;
         }

        /// <summary>
        /// Als Übersteuerung falls bei Änderung des Textes
        /// wieder auf diese Beschreibung zurückgesetzt
        /// werden soll.
        /// </summary>
        public string OriginalDescription
        {
            get;
            private set;
        }

        /// <summary>
        /// Makes the current Text the new reference description, replacing the one captured by the
        /// constructor.
        /// </summary>
        public void SetCurrentTextAsOriginalDescription()
        {
            OriginalDescription = Text;
        }

        protected override void Dispose(bool disposing)
        {
             // Both events are cleared before base disposal, so the disposed command no longer
             // holds references to its subscribers.
             BeforeSetMask = null;
            AfterSetMask = null;
            base.Dispose(disposing);
        }

        #region Properties ermöglichen der child-class die CalcXXX-Controls ohne grosse Vorbereitungen zu überschreiben
        protected virtual bool CalcVisible => true;

        protected virtual bool CalcEnabled => true;
        #endregion

        protected virtual void OnBeforeUpdate()
        {
           
        }

        /// <summary>
        /// Sealed so subclasses adjust updating only through OnBeforeUpdate, CalcEnabled and
        /// CalcVisible; OnBeforeUpdate runs first so it can prepare state that the two properties
        /// then read.
        /// </summary>
        protected sealed override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            OnBeforeUpdate();
            Enabled = CalcEnabled;
            Visible = CalcVisible;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            bool bSuccess = false;
            OnBeforeCommand(executeArgs);
            try
            {
                // If OnDoCommand throws, bSuccess is still false, so OnAfterCommand in the finally
                // block receives false and the exception then propagates. The boolean results of
                // OnBeforeCommand and OnAfterCommand are not read here.
                bSuccess = OnDoCommand(executeArgs);
            }
            finally
            {
                OnAfterCommand(executeArgs, bSuccess);
            }
        }

        #region Das eigentliche Kommando

        protected abstract bool OnDoCommand(CommandExecuteArgs executeArgs);

     
        protected virtual bool OnBeforeCommand(CommandExecuteArgs executeArgs)
        {
            return true;
        }

        protected virtual bool OnAfterCommand(CommandExecuteArgs executeArgs, bool bSuccess)
        {
            return true;
        }

        #endregion

        #region Events

        public event EventHandler BeforeSetMask;
        public event EventHandler<InseldarstellungCommandEventArgs> AfterSetMask;

        protected void RaiseBeforeSetMask()
        {
            if (BeforeSetMask != null)
                BeforeSetMask(this, EventArgs.Empty);

            // Records whether AfterSetMask had no handler when the process began, so
            // RaiseAfterSetMask can tell a handler that was never attached from one removed before
            // the after step.
            m_dbgAfterSetMaskWasNull = AfterSetMask == null;
        }

        protected void RaiseAfterSetMask(bool bSuccess, IEnumerable<WindowlessComponent> affectedObjects)
        {
            // Throws once disposed, because Dispose has already cleared both events.
            if (IsDisposed) throw new ObjectDisposedException(GetType().FullName);

            InseldarstellungCommandEventArgs args = new InseldarstellungCommandEventArgs();
            args.AffectedObjects = affectedObjects;
            args.Cancelled = !bSuccess;

            if (AfterSetMask != null)
                AfterSetMask(this, args);
            else
            {
                // Reached only when AfterSetMask has no handler now; the assertion reports a
                // problem only if a handler was present when RaiseBeforeSetMask ran.
                TraceHelper.Assert(m_dbgAfterSetMaskWasNull, "Während des inaktiven Inseldarstellungsprozesses wurde der Event-Handler für AfterSetMask entfernt", false);
            }
        }

        /// <summary>
        /// Set by RaiseBeforeSetMask and read only by RaiseAfterSetMask.
        /// </summary>
        private bool m_dbgAfterSetMaskWasNull;
        #endregion


    }
}
