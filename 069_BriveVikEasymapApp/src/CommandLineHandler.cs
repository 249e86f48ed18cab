/*
 * Models command-line commands as items that carry help text and pass an invocation on to
 * handlers. EMCommandLineHandlerItem forwards Invoke to its EMCommandLineMulticastHandler, which
 * calls every registered handler with the same sender and EMCommandLineHandlerArgs. The args
 * object holds the command name and raw parameter strings. It forwards parameter reading, count
 * checks and document lookup to CommandLineHelper.
 */
using System.Collections.Generic;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.Melrania.Customizing;
using BriveVik.Maps.Analysis;
using System;

namespace BriveVik.Easymap.App
{
    public abstract class CommandLineHandlerItem
    {
        public virtual bool InternalCommand { get { return false; } }
        public abstract string CommandLineHelp { get; set; }
        public virtual bool IsFlagCommandLineHelp { get { return false; } }

        public abstract void Invoke(object sender, EMCommandLineHandlerArgs args);
    }
    public class EMCommandLineHandlerItem : CommandLineHandlerItem
    {
        /// <summary>
        /// Created with every item, so Add and Invoke never meet a null holder. The parameterless
        /// constructor registers nothing, and Invoke then does nothing until a handler is added.
        /// </summary>
        public EMCommandLineMulticastHandler Handler = new EMCommandLineMulticastHandler();

        protected internal EMCommandLineHandlerItem()
        {
        }
        public EMCommandLineHandlerItem(EMCommandLineHandler handler)
        {
            Handler.Add(handler);
        }

        public override string CommandLineHelp { get; set; }

        public override void Invoke(object sender, EMCommandLineHandlerArgs args)
        {
            Handler.Invoke(sender, args);
        }
    }
    public sealed class EMCommandLineMulticastHandler
    {
        internal EMCommandLineMulticastHandler()
        {
            Handlers = new List<EMCommandLineHandler>();
        }
        internal List<EMCommandLineHandler> Handlers { get; private set; }

        public void Add(EMCommandLineHandler handler)
        {
            Handlers.Add(handler);
        }

        public void Invoke(object sender, EMCommandLineHandlerArgs args)
        {
            // Handlers run in registration order, and a handler added twice runs twice. Nothing
            // here catches exceptions, so one that throws stops the handlers after it.
            foreach (EMCommandLineHandler handler in Handlers) {
                handler.Invoke(sender, args);
            }
        }
    }

    public class EMCommandLineHandlerArgs : EventArgs
    {
        public EMCommandLineHandlerArgs(string commandName, string[] commandParams)
        {
            CommandName = commandName;
            CommandParams = commandParams;
        }

        public string CommandName { get; set; }
        public string[] CommandParams { get; set; }

        /// <summary>
        /// Both GetParam overloads and CheckParams read CommandParams at call time, so replacing
        /// that property changes what later calls see.
        /// </summary>
        public string GetParam(int index, string _default = null)
        {
            return CommandLineHelper.GetParam(CommandParams, index, _default);
        }

        public int GetParam(int index, int _default)
        {
            return CommandLineHelper.GetParam(CommandParams, index, _default);
        }

        public void CheckParams(int minParams, int maxParams, string commandName)
        {
            CommandLineHelper.CheckParams(CommandParams, minParams, maxParams, commandName);
        }

        public EMDocument FindDoc(string docname)
        {
            return CommandLineHelper.FindDoc(docname);
        }

    }    
}
