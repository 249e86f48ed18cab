using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.MapViewHelper.EditPropertiesHelper;
using WindowlessComponent = BriveVik.WindowlessComponents.WindowlessComponent;

namespace BriveVik.Easymap.Controls.MapViewHelper
{
    /// <summary>
    /// Edits the properties of the selected objects. The objects go to the property view when
    /// <see cref="GetPropertyViewAsync"/> supplies one, else to a derived class's own editing
    /// (<see cref="HandleCustomEditAsync"/>), else to a modal <see cref="PropertyDialog.PropertyDialog"/>.
    /// <see cref="BeforeEdit"/> may replace the edited objects or cancel; <see cref="AfterEdit"/>
    /// reports whether the edit was cancelled.
    /// </summary>
    public class CommandEditProperties : XamlCommand
    {
        /// <summary>
        /// Name under which the command is registered in a component's command list.
        /// </summary>
        public const string DefaultName = "CommandEditProperties";

        private readonly object[] m_selectedObjects;

        public delegate void EditEventHandler(object sender, EditEventArgs e);

        /// <summary>
        /// Objects about to be edited (or just edited); a BeforeEdit handler may replace them or
        /// set Cancel.
        /// </summary>
        public class EditEventArgs : EventArgs
        {
            public EditEventArgs(IEnumerable<object> editedObjects)
            {
                EditedObjects = editedObjects;
            }

            public IEnumerable<object> EditedObjects { get; set; }

            public bool Cancel { get; set; }
        }

        /// <summary>
        /// Outcome of an edit: the edited objects, and whether it was cancelled.
        /// </summary>
        public class EditResult
        {
            public EditResult(IEnumerable<object> editedObjects)
            {
                EditedObjects = editedObjects;
            }

            public IEnumerable<object> EditedObjects { get; private set; }

            public bool Cancelled { get; set; }
        }

        public CommandEditProperties(IContainer c, IEnumerable<object> selectedObjects)
            : base(c, MapView_.Commands.MapView_Command_Resources.CommandMVEditProperties_Text)
        {
            Name = DefaultName;
            m_selectedObjects = selectedObjects?.ToArray() ?? new object[0];
        }

        public event EditEventHandler BeforeEdit;
        public event EditEventHandler AfterEdit;

        /// <summary>
        /// The objects the command edits.
        /// </summary>
        public IEnumerable<object> SelectedObjects => m_selectedObjects;

        /// <summary>
        /// Caption of the dialog; null keeps the caption the dialog takes from the objects.
        /// </summary>
        public string DialogCaption { get; set; }

        /// <summary>
        /// Description line of the dialog; null keeps the one the dialog takes from the objects.
        /// </summary>
        public string DialogDescription { get; set; }

        /// <summary>
        /// When set, the dialog opens on the page of the same caption that was open last time;
        /// otherwise on its first page.
        /// </summary>
        public bool PreserveOpenedPages { get; set; } = true;

        private static string s_lastOpenedPageCaption;

        protected override string GetXamlImageContent()
        {
            return BriveVik.Common.Resources.Properties;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            bool any = m_selectedObjects.Any(o => o != null);
            Enabled = any;
            Visible = any;
        }

        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            IWin32Window parent = executeArgs.GetParentWindow();
            IEnumerable<object> objects = m_selectedObjects.Where(o => o != null).ToArray();
            if (!objects.Any())
                return;

            if (GenerateWcStubs())
                objects = objects.Select(o => o is WindowlessComponent wc ? (object)new ExtendendedWCStub(wc) : o).ToArray();

            var before = new EditEventArgs(objects);
            BeforeEdit?.Invoke(this, before);
            if (before.Cancel)
            {
                CommandResult = CommandResult.Cancel;
                return;
            }
            objects = before.EditedObjects?.ToArray() ?? new object[0];

            var propertyView = await GetPropertyViewAsync();
            if (propertyView != null)
            {
                propertyView.SelectectedObjects = objects.ToArray();
                AfterEdit?.Invoke(this, new EditEventArgs(objects));
                return;
            }

            var result = new EditResult(objects);
            if (!await HandleCustomEditAsync(parent, result))
                ShowDialog(parent, result);

            if (result.Cancelled)
                CommandResult = CommandResult.Cancel;
            AfterEdit?.Invoke(this, new EditEventArgs(objects) { Cancel = result.Cancelled });
        }

        private void ShowDialog(IWin32Window parent, EditResult result)
        {
            using (var dlg = new PropertyDialog.PropertyDialog())
            {
                dlg.SelectedObjects = result.EditedObjects.ToArray();
                if (DialogCaption != null) dlg.Caption = DialogCaption;
                if (DialogDescription != null) dlg.Description = DialogDescription;
                if (PreserveOpenedPages && s_lastOpenedPageCaption != null)
                {
                    var page = dlg.Pages.Cast<BriveVik.Common.Controls.Wizard.WizardPage>().FirstOrDefault(p => p.Caption == s_lastOpenedPageCaption);
                    if (page != null) dlg.InitialPage = page;
                }
                result.Cancelled = dlg.ShowDialog(parent) != DialogResult.OK;
                s_lastOpenedPageCaption = dlg.ActivePage?.Caption;
            }
        }

        /// <summary>
        /// The property view that shows the objects instead of a dialog; none by default.
        /// </summary>
        protected virtual Task<PropertyView.PropertyView> GetPropertyViewAsync()
        {
            return Task.FromResult<PropertyView.PropertyView>(null);
        }

        /// <summary>
        /// Whether windowless components are edited through an <see cref="ExtendendedWCStub"/>
        /// (general, display and detail pages together).
        /// </summary>
        protected virtual bool GenerateWcStubs()
        {
            return true;
        }

        /// <summary>
        /// Lets a derived class edit the objects its own way; returns true when it did (and set
        /// <see cref="EditResult.Cancelled"/>), false to show the property dialog.
        /// </summary>
        protected virtual Task<bool> HandleCustomEditAsync(IWin32Window parentWindow, EditResult editResult)
        {
            return Task.FromResult(false);
        }
    }
}
