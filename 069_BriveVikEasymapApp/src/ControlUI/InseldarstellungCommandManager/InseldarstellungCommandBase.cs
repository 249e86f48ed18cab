/*
 * Declares an internal base for commands in the Inseldarstellung group; it forwards its two
 * constructors to Command and carries the ShowForChilds attribute.
 */
using System;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents;

using BriveVik.WindowlessComponents.Special.Predefined;
using System.Windows.Forms;
using BriveVik.Undo;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Analysis.Layers.Elements;
using BriveVik.Common.Reflection;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.ControlUI.InseldarstellungCommandManager {
    [BriveVik.Common.CommandSupport.ShowForChildsAttribute]

    class InseldarstellungCommandBase : Command {
        /// <summary>
        /// bSupportsMultiselect and onClick pass straight to the Command base; this class keeps no
        /// state of its own.
        /// </summary>
        public InseldarstellungCommandBase(string name, string text, bool bSupportsMultiselect, EventHandler onClick) : base(name, text, bSupportsMultiselect, onClick) {
        }

        public InseldarstellungCommandBase(string name, string text, EventHandler onClick) : base(name, text, onClick) {
        }
    }
}
