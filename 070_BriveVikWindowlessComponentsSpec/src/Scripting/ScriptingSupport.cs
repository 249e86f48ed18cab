/*
 * Connects scripted-text support to a WindowlessComponent. The host is kept in the base class's
 * ScriptingContextProviderProperty, so it must be both a WindowlessComponent and an
 * IScriptingContextProviderProperty. Scripting invalidations are passed on to that host.
 */
using BriveVik.Data.Common.Scripting;
using BriveVik.Data.Common.Scripting.Helper;
using System;

namespace BriveVik.WindowlessComponents.Special.Scripting
{
	public class ScriptingSupport : BriveVik.Data.Common.Scripting.Helper.ScriptedTextSupport
	{
		public ScriptingSupport() { }

		public ScriptingSupport(IScriptingContextProviderProperty hostingComponent) : this()
		{
			// A null argument is accepted and leaves no host, but a non-null argument of any other
			// type throws.
			HostingComponent = hostingComponent as WindowlessComponent;
			if (hostingComponent != null && HostingComponent == null)
			{
				throw new ArgumentOutOfRangeException("hostingComponent muss ein WindowlessComponent sein.");
			}
		}

		public WindowlessComponent HostingComponent
		{
			get
			{
				return ScriptingContextProviderProperty as WindowlessComponent;
			}
			set
			{
				IScriptingContextProviderProperty spp = value as IScriptingContextProviderProperty;
				if (value != null && spp == null)
				{
					throw new ArgumentOutOfRangeException("value muss IScriptingContextProviderProperty implementieren.");
				}
				ScriptingContextProviderProperty = spp;
			}
		}

		protected override void OnScriptingInvalidated()
		{
			if (HostingComponent != null)
			{
				HostingComponent.Invalidate();
			}
		}
	}
}
