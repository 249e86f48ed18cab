/*
 * Marks map objects on a chosen geographic layer, using a list of keys that it passes to the base
 * command through the two overrides. OnDoCommand picks a path by whether the execute arguments
 * supply a parent window. With a window, a hierarchical selection dialog collects the layer and
 * keys, and each Apply or Finish reruns the base command. Without one, the properties set
 * beforehand are used directly. The dialog handlers read the original arguments and report success
 * through two fields that carry state only while the dialog is shown.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.Dialogs.Hierarchical;
using BriveVik.Easymap.Controls.MapViewHelper.Inseldarstellung.Commands.MapBased;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Markierung.Commands;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.MapViewHelper.Markierung.Commands
{
    public class CommandMarkierungNachListe : CommandMarkierenNachListe
    {
        public CommandMarkierungNachListe(IWindowlessHost whc)
            : base(whc)
        {
        }

        public GeographicLayer MarkDefiningLayer { get; set; }

        public IEnumerable<object> MarkDefiningKeys { get; set; }

        protected override GeographicLayer GetMarkDefiningLayer()
        {
            return MarkDefiningLayer;
        }

        protected override IEnumerable<object> GetMarkDefiningKeys()
        {
            return MarkDefiningKeys;
        }

        /// <summary>
        /// Copies the dialog's selection into the properties and returns false when the selected
        /// layer is not a GeographicLayer, in which case MarkDefiningKeys keeps its previous value.
        /// </summary>
        bool InternalApplySettings(DlgHierarchicalSelectionMark dlg)
        {
            MarkDefiningLayer = dlg.PageHierachicalSelection.SelectedLayer as GeographicLayer;
            if (MarkDefiningLayer == null)
                return false;

            MarkDefiningKeys = dlg.PageHierachicalSelection.SelectedKeys.ToList();
            if (MarkDefiningKeys == null)
                return false;

            return true;
        }

        void OnApplySettings(object sender, System.EventArgs e)
        {
            // Runs the base command with the arguments that OnDoCommandInteractive stored, so it
            // has them only while the dialog is open; every Apply with a valid layer runs the
            // command again.
            if (InternalApplySettings(sender as DlgHierarchicalSelectionMark))
            {
                base.OnDoCommand(m_orgArgs);
                m_bResult = true;
            }

        }

        void OnFinishSettings(object sender, CancelEventArgs e)
        {
            // Finish applies the current selection exactly as Apply does and never sets Cancel.
            OnApplySettings(sender, System.EventArgs.Empty);
        }

        /// <summary>
        /// Reset to false before the dialog opens and set true after any valid apply; it becomes
        /// the interactive result.
        /// </summary>
        bool m_bResult;
        CommandExecuteArgs m_orgArgs;

        bool OnDoCommandInteractive(CommandExecuteArgs commandExecuteArgs)
        {
            if (Control == null)
                return false;

            DlgHierarchicalSelectionMark dlg = new DlgHierarchicalSelectionMark();

            // Offers a preselected layer restricted to logical area or area text layer types.
            dlg.PageHierachicalSelection.PreselectedLayer =
                CommandSetMaskByList.GetPreselectedLayerDialog(Control as WindowlessHostControl,
                                                               new[] { typeof(ILogicalAreaLayer),
                                                                        typeof(ILogicalAreatextLayer)},
                                                               false);

            dlg.PageHierachicalSelection.ObjectNavigator = new Common.Hierarchy.LTComponentObjectNavigator(Control.Root);

            dlg.Apply += OnApplySettings;
            dlg.Finish += OnFinishSettings;

            m_bResult = false;
            m_orgArgs = commandExecuteArgs;
            // Blocks until the dialog closes; the Apply and Finish handlers fire during this call.
            dlg.ShowDialog(commandExecuteArgs.GetParentWindow());
            m_orgArgs = null;
            dlg.Dispose();

            OnUpdateDescription();

            return m_bResult;
        }

        bool OnDoCommandSilent(CommandExecuteArgs commandExecuteArgs)
        {
            // Silent runs require both properties to be set beforehand, otherwise
            // InvalidOperationException is thrown.
            if (MarkDefiningLayer == null || MarkDefiningKeys == null)
                throw new System.InvalidOperationException();

            return base.OnDoCommand(commandExecuteArgs);
        }

        protected override bool OnDoCommand(CommandExecuteArgs commandExecuteArgs)
        {
            if (commandExecuteArgs.GetParentWindow() != null)
                return OnDoCommandInteractive(commandExecuteArgs);

            return OnDoCommandSilent(commandExecuteArgs);
        }
    }
}
