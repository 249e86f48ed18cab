/*
 * Extends a data provider with the wizard pages used for its properties.
 */
using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;

namespace BriveVik.Data.Common.Winforms
{
    public interface IDataProviderUI: BriveVik.Data.IDataProvider
    {
		List<WizardPage> PropertyPages { get; }
	}
}
