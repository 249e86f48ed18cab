using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.CommandSupport {
    public class MultiCommandEventArgs : CommandEventArgs {
        Guid m_guid = Guid.NewGuid();

        public IEnumerable< ICommand > Commands => m_mc;

        internal MultiCommandEventArgs(MultiCommand mc, EventArgs innerArgs) :
            base(mc, innerArgs) => m_mc = mc;

        MultiCommand m_mc;

        /// <summary>
        /// Used internally by MultiCommand to pass the index of the command that consumes the event
        /// </summary>
        internal int m_consumerIndex;

        object m_tag;

        public object Tag
        {
            get => m_tag;
            set => m_tag = value;
        }

        /// <summary>
        /// Usefull to distuinguish muliple calls of MultiCommand.Execute() with the same arguments
        /// </summary>
        public Guid ExecutionID => m_guid;

        /// <summary>
        /// Return true if the command index of calling command is 0 --> the first proc in the list
        /// </summary>
        public bool IsFirstConsumer => m_consumerIndex == 0;

        /// <summary>
        /// Return true if the command index of calling command is the last of the list
        /// </summary>
        public bool IsLastConsumer => m_consumerIndex == m_mc.ExecutableCommands.Count() - 1;
    }
}
