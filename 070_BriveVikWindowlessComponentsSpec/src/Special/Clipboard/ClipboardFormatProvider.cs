/*
 * Keeps a process-wide list of clipboard formats and returns the first registered one that accepts
 * a given format name and data object.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Special.Clipboard
{
	public static class ClipboardFormatProvider
	{
		private static List<IClipboardFormat> s_registeredFormats = new List<IClipboardFormat>();

		public static bool RegisterClipboardFormat(IClipboardFormat format)
		{
			s_registeredFormats.Add(format);
			return true;
		}

		public static IClipboardFormat GetClipboardFormat(IServiceProvider serviceProvider, string Format, IDataObject obj)
		{
			// Formats are tried in registration order, and each one visited gets the service
			// provider before it is asked. Null means no format matched.
			foreach (IClipboardFormat cf in s_registeredFormats)
			{
				IServiceProviderSite sp = cf as IServiceProviderSite;
				if (sp != null)
				{
					sp.ServiceProvider = serviceProvider;
				}
				if (cf.FormatSupported(Format, obj))
				{
					return cf;
				}
			}
			return null;
		}
	}
}
