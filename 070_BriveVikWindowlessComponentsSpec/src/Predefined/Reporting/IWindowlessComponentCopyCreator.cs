/*
 * Creates deep copies of windowless components, returning name renamings and an error flag through
 * out parameters, and releases such copies.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public interface IWindowlessComponentCopyCreator
	{
		WindowlessComponent CreateDeepCopy(WindowlessComponent src,
			out Dictionary<string, string> renamings, out bool hasErrors);
		void ReleaseDeepCopy(WindowlessComponent src);
	}
}
