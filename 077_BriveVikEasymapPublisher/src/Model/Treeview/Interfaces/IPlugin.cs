using BriveVik.Easymap.Publisher.Model.Treeview;
using System.Collections.Generic;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    /// <summary>
    ///   Common interface for objects with plugin capabilities.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        ///   Plugins which are activated in this object. This list can be empty.
        /// </summary>
        List<PluginModel> ActivatedPlugins
        {
            // May be empty but is typed as a settable list; callers may also replace it wholesale.
            get;
            set;
        }

        /// <summary>
        ///   Either the GUIDs of the plugins to activate, or the special string "All".
        ///   Setting this has no direct effect, the installed plugins are synced with the ActivatedPlugins list when the xml is written or read.
        /// </summary>
        string Plugins
        {
            // Changing this does not update ActivatedPlugins at once; both stay out of step until
            // the xml is next written or read.
            get;
            set;
        }

        /// <summary>
        ///   The settings for all plugins in this object.
        /// </summary>
        string PluginSettings
        {
            // One string holds the settings of every plugin on this object together.
            get;
            set;
        }
    }
}
