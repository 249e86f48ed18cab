/*
 * Swaps the predefined reset, reset-locations and scale-range reset commands of a component's
 * command collection for undo-aware versions. Each swap happens only when the component implements
 * the matching interface. It also lists the reset commands offered in the property view.
 */
using System;
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Reflection;
using BriveVik.Common.Serialization;
using BriveVik.WindowlessComponents;
using BriveVik.Undo;
using BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands;
using BriveVik.Easymap.App.Doc;
using CommandReset = BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands.CommandReset;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands
{

    internal static class BaseDefinedCommandReplacement
    {
        /// <summary>
        /// Ersetzt einige von BriveVik.Common vordefinierte Commands durch eigene, um Undo zu ermoeglichen bzw. den visuellen Verlauf vom Reset anzuzeigen.
        /// </summary>
        public static void ReplaceBaseDefinedCommands(WindowlessComponent wc, EMDocument doc)
        {
            ReplaceBaseDefinedCommands(wc.Commands, wc, doc);
        }


        /// <summary>
        /// Ersetzt einige von BriveVik.Common vordefinierte Commands durch eigene, um Undo zu ermoeglichen bzw. den visuellen Verlauf vom Reset anzuzeigen.
        /// </summary>
        public static void ReplaceBaseDefinedCommands(CommandCollection cc, WindowlessComponent wc, EMDocument doc)
        {
            // Each replacement happens only if the named command exists and the component
            // implements the matching interface. The index is used only for removal; the new
            // command is appended. Example: for [Reset, X], the result is [X, EMCommandReset].
            var cmd = cc[CommandReset.CommandName];
            if (cmd != null! && wc is IResetable)
            {
                var idx = cc.IndexOf(cmd);
                cc.RemoveAt(idx);
                // doc.UndoManager is read here, so doc must be non-null whenever a replacement
                // takes place.
                cc.Add(new EMCommandReset((IResetable)wc, doc.UndoManager));
            }
            
            cmd = cc[CommandResetLocations.CommandName];
            if (cmd != null! && wc is ILocationResetable)
            {
                var idx = cc.IndexOf(cmd);
                cc.RemoveAt(idx);
                cc.Add(new EMCommandResetLocations((ILocationResetable)wc, doc.UndoManager));
            }

            cmd = cc[CommandResetScaleRanges.CommandName];
            if (cmd != null! && wc is IScaleDependentStylesResetable)
            {
                var idx = cc.IndexOf(cmd);
                cc.RemoveAt(idx);
                cc.Add(new EMCommandResetScaleRanges((IScaleDependentStylesResetable)wc, doc.UndoManager));
            }
        }


        /// <summary>
        /// Only the reset and reset-locations commands are listed, not scale-range reset. Whichever
        /// command is registered under those names is added, whether it is the original or the
        /// replacement.
        /// </summary>
        public static void EnumerateCommandsInPropertyView(ICommandSupport cs, List<Command> availableCommands)
        {
            Command resetCmd = cs.Commands[CommandReset.CommandName];
            if (resetCmd != null!)
            {
                availableCommands.Add(resetCmd);
            }

            Command resetLocCmd = cs.Commands[CommandResetLocations.CommandName];
            if (resetLocCmd != null!)
            {
                availableCommands.Add(resetLocCmd);
            }
        }
    }

}
