/*
 * Base for the commands that act on the main form and its document. Its owner assigns Form, and
 * the setter then calls OnMainFormChanged. MainForm casts Form, and Document is read through
 * MainForm, so the command stays disabled until a MainForm with a document is attached. Subclasses
 * begin OnExecute with CancelExecution, which refreshes the state, beeps and stops when the
 * command is hidden or disabled, and otherwise runs the form's validation. SortIndex and Category
 * are recomputed on every read from overridable getters that fall back to CommandComparer.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.WinApi;
using BriveVik.Easymap.App.ControlUI.ContextMenus;

namespace BriveVik.Easymap.App.MainFormCommands
{
    internal class MainFormCommand : XamlCommand
    {
        public MainFormCommand(IContainer c, string Text) : base(c, Text)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Cleared after the base dispose, and through the setter, so OnMainFormChanged also
            // fires with a null form.
            this.Form = null;
        }

        public System.Threading.Tasks.Task ExecuteAsync()
        {
            return this.ExecuteAsync(this.MainForm, false);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public new MainForm MainForm => this.Form as MainForm;

        private System.Windows.Forms.Form m_form;

        public System.Windows.Forms.Form Form
        {
            get => this.m_form;
            set
            {
                this.m_form = value;
                this.OnMainFormChanged();
            }
        }

        public Doc.EMDocument Document => this.MainForm?.Document;

        protected virtual void OnMainFormChanged()
        {
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            this.Visible = true;
            // Visible is always set to true, but Enabled needs both a MainForm and its document.
            if (this.MainForm == null || this.MainForm.Document == null)
            {
                this.Enabled = false;
                return;
            }
            this.Enabled = true;
        }

        protected bool CancelExecution(CommandExecuteArgs commandExecuteArgs)
        {
            // Update runs first, so the Visible and Enabled checks below see the state for this
            // execution context.
            this.Update(commandExecuteArgs.ExecutionContext);
            if (!this.Visible)
            {
                Win32.MessageBeep(0x30);
                return true;
            }
            if (!this.Enabled)
            {
                Win32.MessageBeep(0x30);
                return true;
            }
            // Validation runs only once the command is known to go ahead, and returning false
            // tells the caller to continue.
            this.MainForm?.DoValidation();
            return false;
        }

        /// <summary>
        /// Does nothing here, so each subclass that performs work overrides it.
        /// </summary>
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
        }

        protected virtual int GetSortIndex()
        {
            return CommandComparer.GetDefaultOrdinal(this);
        }

        public int SortIndex => GetSortIndex();

        protected virtual string GetCategory()
        {
            return CommandComparer.GetDefaultKategorie(this);
        }

        public string Category => GetCategory();
    }
}
