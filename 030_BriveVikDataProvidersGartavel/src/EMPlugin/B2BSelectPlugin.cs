/*
 * Registers two map commands with the host plugin manager: one that opens a browser for picking
 * data and one that runs an import wizard. The constructor creates each command and a
 * registered-command wrapper named by that command's text. Initialize binds each wrapper to its
 * command and adds it to the manager's list, and UnInitialize reverses this per command by
 * removing, unbinding and then dropping the manager. Dispose afterwards releases the commands and
 * their wrappers, so the expected order is construct, Initialize, UnInitialize, Dispose.
 */
using BriveVik.Data.Providers.Gartavel.EMPlugin.Commands;
using BriveVik.Easymap.App;
using System;

namespace BriveVik.Data.Providers.Gartavel.EMPlugin
{
    internal class B2BSelectPlugin : IEMPlugin, IDisposable
    {
        #region Commands and bindings

        private EMRegisteredCommand m_regCommandStartB2BSelect;
        private EMRegisteredCommand m_regCommandImportB2BSelect;
        private CommandStartB2BSelect m_commandStartB2BSelect;
        private CommandImportB2BSelect m_commandImportB2BSelect;
        private EMRegisteredCommandExtensions.RegisteredCommandBinder m_cmdBinderStartB2BSelect;
        private EMRegisteredCommandExtensions.RegisteredCommandBinder m_cmdBinderImportB2BSelect;

        #endregion Commands and bindings

        private EMPluginManager m_Manager;

        public B2BSelectPlugin()
        {
            m_commandStartB2BSelect = new CommandStartB2BSelect();
            // The wrapper takes the command's Text, which already carries the trailing "..." added
            // by the command's constructor.
            m_regCommandStartB2BSelect = new EMRegisteredCommand(EMRegisteredCommandType.EMPlugin, m_commandStartB2BSelect.Text);

            m_commandImportB2BSelect = new CommandImportB2BSelect();
            m_regCommandImportB2BSelect = new EMRegisteredCommand(EMRegisteredCommandType.EMPlugin, m_commandImportB2BSelect.Text);
        }

        public void Initialize(EMPluginManager manager)
        {
            m_Manager = manager;

            m_cmdBinderStartB2BSelect = m_regCommandStartB2BSelect.Bind(m_commandStartB2BSelect);
            m_Manager.RegisteredCommands.Add(m_regCommandStartB2BSelect);

            m_cmdBinderImportB2BSelect = m_regCommandImportB2BSelect.Bind(m_commandImportB2BSelect);
            m_Manager.RegisteredCommands.Add(m_regCommandImportB2BSelect);
        }

        public void UnInitialize(EMPluginManager manager)
        {
            // Relies on Initialize having set m_Manager; calling this first would throw a
            // NullReferenceException.
            m_Manager.RegisteredCommands.Remove(m_regCommandStartB2BSelect);
            m_cmdBinderStartB2BSelect?.Unbind();
            m_cmdBinderStartB2BSelect = null;

            m_Manager.RegisteredCommands.Remove(m_regCommandImportB2BSelect);
            m_cmdBinderImportB2BSelect?.Unbind();
            m_cmdBinderImportB2BSelect = null;

            m_Manager = null;
        }

        public void Dispose()
        {
            m_commandStartB2BSelect.Dispose();
            m_commandImportB2BSelect.Dispose();

            m_regCommandStartB2BSelect.Dispose();
            m_regCommandImportB2BSelect.Dispose();
        }
    }
}
