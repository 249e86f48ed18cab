/*
 * Stands in on the main form for one command of the active map view, forwarding icon, shortcut,
 * check state, enablement and execution to the command with the same name on whichever page is
 * active. When the main form changes, the ActivePageChanged subscription moves to the new form,
 * and each page change, update or execution rebinds to the matching command in the active page's
 * Commands collection. Rebinding goes through the WrappedMapViewCommand setter, which moves the
 * PropertyChanged, Updated and Executing subscriptions. Update and execution point the wrapped
 * command's BoundControl at the active page and restore the previous value in a finally block. A
 * counter keeps the wrapped command's Updated event from re-entering Update in a loop.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using TaskEx=System.Threading.Tasks.Task;
using BriveVik.Drawing;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms.CommandSupport;
using BriveVik.Easymap.Controls.MapView_.Commands;
using Windows=System.Windows;
using BriveVik.Common;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Easymap.App.ControlUI.ContextMenus;

namespace BriveVik.Easymap.App.MainFormCommands
{
    class CurrentMapViewCommand : MainFormCommand, ICommandCustomShortcutDisplayString
    {
        /// <summary>
        /// Text is copied from the wrapped command once, here; the name gets a prefix, so a wrapped
        /// command named X gives ActiveMV_X, while page lookups use the wrapped command's own name
        /// X.
        /// </summary>
        public CurrentMapViewCommand(System.ComponentModel.IContainer c, MapViewCommand mvc) : base(c, mvc.Text)
        {
            this.IconProvider = mvc.IconProvider;
            this.Name = "ActiveMV_" + mvc.Name;
            WrappedMapViewCommand = mvc;
        }
        protected override void Dispose(bool disposing)
        {
            // Assigning null goes through the setter, which removes this command's handlers from
            // the wrapped command's events before the reference is dropped.
            base.Dispose(disposing);
            WrappedMapViewCommand = null;
            m_lastMainForm = null;
        }

        protected override IImage InternalGetIconImage(IconProviderArgs args)
        {
            // Asked each time rather than cached, so the icon follows every rebinding; with
            // nothing wrapped there is no icon.
            IIconProvider prov = WrappedMapViewCommand;
            if(prov == null)
                return null;
            return prov.GetIcon(args);
        }


        private MapViewCommand m_wrappedCommand;
        public MapViewCommand WrappedMapViewCommand
        {
            get { return m_wrappedCommand; }
            // Detach runs while the old command is still stored and attach after the new one is
            // stored, so handlers never sit on two commands at once and assigning the same command
            // again does not subscribe twice.
            set
            {
                DetachWrappedMapViewCommand();
                m_wrappedCommand = value;
                AttachWrappedMapViewCommand();
            }
        }

        private void AttachWrappedMapViewCommand()
        {
            if(WrappedMapViewCommand == null)
                return;

            WrappedMapViewCommand.PropertyChanged += WrappedMapViewCommand_PropertyChanged;
            WrappedMapViewCommand.Updated += WrappedMapViewCommand_Updated;
            WrappedMapViewCommand.Executing += WrappedMapViewCommand_Executing; ;
            // The shortcut is copied only when a command is attached.
            this.ShortcutKeys = WrappedMapViewCommand.ShortcutKeys;
        }
        private void DetachWrappedMapViewCommand()
        {
            if(WrappedMapViewCommand == null)
                return;
            WrappedMapViewCommand.PropertyChanged -= WrappedMapViewCommand_PropertyChanged;
            WrappedMapViewCommand.Updated -= WrappedMapViewCommand_Updated;
            WrappedMapViewCommand.Executing -= WrappedMapViewCommand_Executing; ;
        }

        private MainForm m_lastMainForm;

        protected override void OnMainFormChanged()
        {
            base.OnMainFormChanged();
            // MainForm already returns the new form at this point, so the old one is reached
            // through the remembered m_lastMainForm; without it the old form's handler could not
            // be removed.
            DetachMainForm(m_lastMainForm);
            m_lastMainForm = this.MainForm;
            AttachMainForm();
        }

        private void AttachMainForm()
        {
            if(this.MainForm == null)
                return;
            MainForm.ActivePageChanged += MainForm_ActivePageChanged;
        }

        private void DetachMainForm(MainForm lastMainForm)
        {
            if(lastMainForm == null)
                return;
            lastMainForm.ActivePageChanged -= MainForm_ActivePageChanged;
        }

        void MainForm_ActivePageChanged(object sender, EventArgs e)
        {
            BindToActivePage();
        }

        private void BindToActivePage()
        {
            // Looks up the page command by the wrapped command's Name, so every page is expected
            // to own a MapViewCommand of that name; a missing or differently typed entry asserts
            // and keeps the current binding.
            var mv = this.MainForm?.ActivePage;
            if (mv == null || WrappedMapViewCommand == null)
                return;
            MapViewCommand c = mv.Commands[WrappedMapViewCommand.Name] as MapViewCommand;
            if (c == null)
            {
                TraceHelper.Assert(false);
                return;
            }
            if (c == WrappedMapViewCommand)
                return;
            // The setter moves the event subscriptions to the page's command; then state is
            // refreshed against that page and icon and check state are copied, as no
            // PropertyChanged arrives for the switch itself.
            WrappedMapViewCommand = c;
            this.Update(mv);
            IconProvider = c.IconProvider;
            CheckState = c.CheckState;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            if(this.MainForm == null)
                return;
            var mv = this.MainForm?.Document?.ActivePage;
            if (mv == null || WrappedMapViewCommand == null)
            {
                // With no active page or nothing wrapped, the command is disabled but its
                // visibility is left as the base update set it.
                this.Enabled = false;
                return;
            }

            // Non-zero only while handling the wrapped command's Updated event; updating the
            // wrapped command again here would raise Updated again, so only its state is copied.
            if (UpdatingWrappedCommand > 0)
            {
                SyncStateFromMapViewCommand();
                return;
            }

            BindToActivePage();

            // The previous BoundControl is put back even if Update throws, so this command's
            // borrowing leaves the page command's binding unchanged.
            var currentMapView = WrappedMapViewCommand.BoundControl;
            try
            {
                TraceHelper.Assert(WrappedMapViewCommand.BoundControl == mv);
                WrappedMapViewCommand.BoundControl = mv;
                WrappedMapViewCommand.Update(mv);
                SyncStateFromMapViewCommand();
            }
            finally
            {
                WrappedMapViewCommand.BoundControl = currentMapView;
            }
        }

        private void SyncStateFromMapViewCommand()
        {
            if(WrappedMapViewCommand == null)
                return;
            // AND-combines: the result stays true only if the base update left it true and the
            // wrapped command agrees, e.g. base true and wrapped false gives false.
            this.Enabled = this.Enabled && WrappedMapViewCommand.Enabled;
            this.Visible = this.Visible && WrappedMapViewCommand.Visible;
            this.Available = this.Available && WrappedMapViewCommand.Available;
        }

        protected override async TaskEx OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if(CancelExecution(commandExecuteArgs))
                return;

            if(this.MainForm == null)
                return;
            var mv = this.MainForm.Document?.ActivePage;
            if(mv == null || WrappedMapViewCommand == null)
                return;
            // Same rebinding and BoundControl swap as OnUpdate; the old binding is restored only
            // after the awaited execution completes or fails.
            BindToActivePage();
            var currentMapView = WrappedMapViewCommand.BoundControl;
            try
            {
                TraceHelper.Assert(WrappedMapViewCommand.BoundControl == mv);
                WrappedMapViewCommand.BoundControl = mv;
                await WrappedMapViewCommand.ExecuteAsync(mv, false);
            }
            finally
            {
                WrappedMapViewCommand.BoundControl = currentMapView;
            }
        }

        private void WrappedMapViewCommand_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Image and CheckState are copied at once with a UI refresh request; any other
            // property change schedules a deferred Update under a key built from this command's
            // name, with priority -1000000.
            if(e.PropertyName == "Image")
            {
                this.IconProvider = WrappedMapViewCommand.IconProvider;
                FireUpdateUIRequired();
            }
            else if(e.PropertyName == "CheckState")
            {
                this.CheckState = WrappedMapViewCommand.CheckState;
                FireUpdateUIRequired();
            }
            else
            {
                var context = new WinformsExecutionContext(sender as System.Windows.Forms.IWin32Window);
                Common.Deferrer.EnqueueDeferredAction(Name + "_Update",
                    () => Update(context), -1000000);
            }
        }

        private void WrappedMapViewCommand_Executing(object sender, CancelEventArgs e)
        {
            // Runs main-form validation before the wrapped command executes; nothing happens when
            // there is no form.
            MainForm?.DoValidation();
        }

        /// <summary>
        /// Greater than zero while Update is running on behalf of the wrapped command's Updated
        /// event.
        /// </summary>
        private int UpdatingWrappedCommand = 0;

        void WrappedMapViewCommand_Updated(object sender, EventArgs e)
        {
            // guard against circular update
            if(UpdatingWrappedCommand > 0)
                return;
            // Raised around Update so OnUpdate takes its copy-only branch and any nested Updated
            // returns at once; the finally block lowers it even when Update throws.
            UpdatingWrappedCommand++;
            try
            {
                var context = new WinformsExecutionContext(sender as System.Windows.Forms.IWin32Window);
                Update(context);
            }
            finally
            {
                UpdatingWrappedCommand--;
            }
        }

        protected override int GetSortIndex()
        {
            // Sorts by the wrapped command's ordinal; without one, Int32.MaxValue places it after
            // every other ordinal in ascending order.
            if(WrappedMapViewCommand != null)
                return CommandComparer.GetDefaultOrdinal(this.WrappedMapViewCommand);
            return Int32.MaxValue;
        }
        protected override string GetCategory()
        {
            if(WrappedMapViewCommand != null)
                return CommandComparer.GetDefaultKategorie(this.WrappedMapViewCommand);
            return null;
        }
        string ICommandCustomShortcutDisplayString.GetCustomShortcutDisplayString()
        {
            // Forwarded only when the wrapped command implements the interface; otherwise null.
            var cs = this.WrappedMapViewCommand as ICommandCustomShortcutDisplayString;
            if(cs == null)
                return null;
            return cs.GetCustomShortcutDisplayString();
        }
    }
}
