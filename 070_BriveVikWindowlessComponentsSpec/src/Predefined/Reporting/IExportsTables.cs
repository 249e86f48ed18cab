/*
 * Implemented by components that hand out the table components they export for reporting.
 */
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting
{
	public interface IExportsTables
	{
		IEnumerable<ILTComponent> GetExportedTables();
	}
}
