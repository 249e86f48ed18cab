/*
 * Exposes a set of Command objects as designer verbs through IMenuCommandService. It also serves
 * as the IExecutionContext passed to each command when its verb is invoked. Only the verb members
 * work; every other menu-command member throws NotSupportedException. Services, including the
 * calling window, come from the provider given to the constructor.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;

namespace BriveVik.Common.ComponentModel.Design
{
    public class CommandsAsVerbs : IMenuCommandService, IExecutionContext, IServiceProvider
    {
        private IServiceProvider _serviceProvider;

        public CommandsAsVerbs(IEnumerable<Command> commands, IServiceProvider serviceProvider)
        {
            Guid myGuid = Guid.NewGuid();
            foreach (Command command in commands)
            {
                // Each verb gets a fresh Guid plus the hash of the command name as its CommandID;
                // the handler starts ExecuteAsync with this object as context, and the invoking
                // code does not wait for it.
                DesignerVerb verb = new DesignerVerb(command.Text, async (s, e) => { await command.ExecuteAsync(this); }, new CommandID(Guid.NewGuid(), command.Name.GetHashCode()));
                // Enabled and Visible are copied once here; later changes on the Command do not
                // reach the verb.
                verb.Enabled = command.Enabled;
                verb.Visible = command.Visible;
                this.AddVerb(verb);
            }

            this._serviceProvider = serviceProvider;
        }

        public void AddCommand(MenuCommand command)
        {
            throw new NotSupportedException();
        }

        #region IMenuCommandService Members
        public void AddVerb(DesignerVerb verb)
        {
            _dvc.Add(verb);
        }

        public MenuCommand FindCommand(CommandID commandID)
        {
            throw new NotSupportedException();
        }

        public bool GlobalInvoke(CommandID commandID)
        {
            throw new NotSupportedException();
        }

        public void RemoveCommand(MenuCommand command)
        {
            throw new NotSupportedException();
        }

        public void RemoveVerb(DesignerVerb verb)
        {
            _dvc.Remove(verb);
        }

        public void ShowContextMenu(CommandID menuID, int x, int y)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Initialised before the constructor body runs, so the AddVerb calls there already have a
        /// collection.
        /// </summary>
        private DesignerVerbCollection _dvc = new DesignerVerbCollection();
        public DesignerVerbCollection Verbs
        {
            get
            {
                return _dvc;
            }
        }

        #endregion

        #region IExecutionContext Members

        public IWindow GetCallingWindow()
        {
            // Null when no provider was given or it returns nothing that is an IWindow.
            IWindow theWindow = this.GetService(typeof(IWindow)) as IWindow;
            return theWindow;
        }

        #region IServiceProvider Members
        public object GetService(Type serviceType)
        {
            return _serviceProvider?.GetService(serviceType);
        }
        #endregion
        #endregion
    }
}
