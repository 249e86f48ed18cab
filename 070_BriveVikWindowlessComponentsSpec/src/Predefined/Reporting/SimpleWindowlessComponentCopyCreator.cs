/*
 * Makes deep copies of a windowless component by a serialization round trip, reporting no
 * renamings and no errors; releasing a copy does nothing.
 */
using System.Collections.Generic;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public class SimpleWindowlessComponentCopyCreator : IWindowlessComponentCopyCreator
	{
		public SimpleWindowlessComponentCopyCreator()
        {

        }
		public WindowlessComponent CreateDeepCopy(WindowlessComponent src, out Dictionary<string, string> renamings, out bool hasErrors)
        {
            // Callers get null renamings, not an empty dictionary.
            renamings = null;
            hasErrors = false;
			return SerializationBasedClone.CloneBySerialization<WindowlessComponent>(src);
        }
        public void ReleaseDeepCopy(WindowlessComponent src)
        {
        }
	}
}
