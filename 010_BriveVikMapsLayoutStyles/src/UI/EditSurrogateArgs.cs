/*
 * Holds a service provider, given at construction and exposed read-only, as the argument object
 * for a surrogate edit.
 */
using System;
using BriveVik.Common.Graphics.Metric;
using BriveVik.Maps.Layout.Styles;

namespace BriveVik.Maps.Layout.Styles.UI
{
	public class EditSurrogateArgs
	{
		public IServiceProvider ServiceProvider { get; }
		public EditSurrogateArgs(IServiceProvider serviceProvider)
		{
			ServiceProvider = serviceProvider;
		}
	}
}
