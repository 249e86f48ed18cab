/*
 * Base for commands that work on an editor control: it keeps the EditCtrl reference, gates the
 * enabled state on that editor having a Klassifizierung and Daten, hands subclasses the current
 * selection, and offers a refresh step that subclasses call after changing the classes. The
 * UserControl property is the designer-facing entry point: in design mode it stores any control on
 * its own, while at runtime it forwards to EditCtrl. ExternalCommandsInsertArgs carries one
 * command plus where it is to be inserted.
 */
using BriveVik.Drawing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    [ToolboxBitmap(typeof(CmdKlasseTeilen), "Resources.EditCtrlCommand.png")]
    public class EditCtrlCommand
        : ClassifyUICommand
    {
        /// <summary>
        /// Written only through the EditCtrl setter, so OnEditCtrlChanged runs on every change.
        /// </summary>
        private EditCtrl m_editCtrl;
        /// <summary>
        /// Holds the control assigned in the designer, which need not be an EditCtrl.
        /// </summary>
        private UserControl m_designerUserControl;
        public EditCtrlCommand(EditCtrl editCtrl)
        {
            EditCtrl = editCtrl;
            // Overrides of CommandName run here before the derived constructor body, so they must
            // not depend on the derived class's fields.
            Name = CommandName;
        }

        public EditCtrlCommand(IContainer container)
            : base(container)
        {
            // EditCtrl stays null on this path, so CalcEnabled reports false until an editor is
            // assigned.
            Name = CommandName;
        }

        /// <summary>
        /// Name of the command; an editor adds a command only once per name.
        /// </summary>
        protected virtual string CommandName
        {
            get { return GetType().ToString(); }
        }

        protected override void Dispose(bool disposing)
        {
            // Going through the setter means OnEditCtrlChanged also fires on disposal, with a null
            // editor.
            EditCtrl = null;
            base.Dispose(disposing);
        }
        /// <summary>
        /// Called after each EditCtrl assignment, null included; the default does nothing.
        /// </summary>
        protected virtual void OnEditCtrlChanged()
        {

        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public EditCtrl EditCtrl
        {
            get
            {
                return m_editCtrl;
            }
            set
            {
                m_editCtrl = value;
                OnEditCtrlChanged();
            }
        }

        public UserControl UserControl
        {
            get
            {
                if (DesignMode)
                {
                    // In design mode the designer control is returned, even though EditCtrl may
                    // also be set.
                    return m_designerUserControl;
                }
                return EditCtrl;
            }
            set
            {
                if (DesignMode)
                {
                    m_designerUserControl = value;
                    return;
                }
                // At runtime null is accepted and clears EditCtrl, while any other non-EditCtrl
                // type throws before EditCtrl changes.
                if (value != null && !(value is EditCtrl) && !DesignMode)
                {
                    throw new ArgumentException("UserControl muss eine EditCtrl sein. Vorgefundener Typ:" + value.GetType().ToString());
                }
				EditCtrl = value as EditCtrl;
            }
        }
        protected IEnumerable<Werteklasse> SelektierteKlassen
        {
            get
            {
                if (EditCtrl != null)
                {
                    return EditCtrl.SelektierteKlassen;
                }
                // An empty array lets callers enumerate and count without a null check, for
                // example Count() gives 0.
                return new Werteklasse[0];
            }
        }
        /// <summary>
        /// Derived commands call this first and add their own conditions only when it returns true.
        /// </summary>
        protected override bool CalcEnabled()
        {
            if (!base.CalcEnabled())
            {
                return false;
            }
            if (EditCtrl == null)
            {
                return false;
            }
            if (EditCtrl.Klassifizierung == null)
            {
                return false;
            }
            if (EditCtrl.Daten == null)
            {
                return false;
            }
            return true;
        }

        protected virtual void ApplyChangesToEditCtrl()
        {
            if (EditCtrl == null)
            {
                return;
            }
            // Subclasses call this after changing the Klassifizierung so the editor shows the new
            // classes.
            EditCtrl.RefreshFromKlassifizierung();
        }


    }

    public class ExternalCommandsInsertArgs
    {
        public ExternalCommandsInsertArgs(EditCtrlCommand command)
        {
            // Defaults are the Werteklassen category, position -1 and no default-command status;
            // callers override them through the setters.
            Command = command;
            Category = InsertCommandCategories.Werteklassen;
            InsertPosition = -1;
            MakeDefaultCommand = false;
        }
        /// <summary>
        /// Kommando das eingefügt werden soll
        /// </summary>
        public EditCtrlCommand Command
        {
            get;
            // Fixed at construction, while the other three properties stay settable.
            private set;
        }
        /// <summary>
        /// Kategorie in die das Kommando eingefügt wird
        /// </summary>
        public InsertCommandCategories Category
        {
            get;
            set;
        }
        /// <summary>
        /// Position an der das Kommando eingefügt wird
        /// </summary>
        public int InsertPosition
        {
            get;
            set;
        }
        /// <summary>
        /// Wenn true, dann wird Kommando immer Standard-Kommando für betroffene Kategorie-UIs
        /// </summary>
        public bool MakeDefaultCommand
        {
            get;
            set;
        }
    }

}
