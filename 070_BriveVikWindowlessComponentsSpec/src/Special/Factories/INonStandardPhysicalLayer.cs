/*
 * Layer type that enumerates windowless components on request.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Special.Factories
{
	public interface INonStandardPhysicalLayer
	{
		IEnumerable<WindowlessComponent> GetWindowlessComponents();
	}
}
