/*
 * Carries one multi-command run across its contained commands. It passes window and service
 * lookups on to the caller's context, which may be null, and holds a Tag the commands can share.
 * It also has its own Guid and the index that MultiCommand sets before each command runs.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Common.UIElements;

#endregion

namespace BriveVik.Common.CommandSupport
{


	public class MultiCommandExecutionContext : IExecutionContext, IServiceProvider
	{
		private MultiCommand m_mc;
		private IExecutionContext m_innerExecutionContext;
		internal int m_consumerIndex;
		private Object m_tag;

		public IEnumerable<ICommand> Commands => m_mc;

	    private Guid m_guid = Guid.NewGuid();

	    internal MultiCommandExecutionContext(MultiCommand mc, IExecutionContext innerExecutionContext)
		{
			m_mc = mc;
			m_innerExecutionContext = innerExecutionContext;
		}

		public IWindow GetCallingWindow()
		{
			return m_innerExecutionContext?.GetCallingWindow();
		}

		public object GetService(Type serviceType)
		{
			return m_innerExecutionContext?.GetService(serviceType);
		}

		public Object Tag
		{
			get
			{
				return m_tag;
			}
			set
			{
				m_tag = value;
			}
		}

	    public Guid ExecutionID => m_guid;

	    public bool IsFirstConsumer => m_consumerIndex == 0;
	    /// <summary>
	    /// Counts the executable commands again on each call, so a command that changes its enabled
	    /// or visible state during the run changes which index counts as last.
	    /// </summary>
	    public bool IsLastConsumer => m_consumerIndex == m_mc.ExecutableCommands.Count() - 1;
    }
}
