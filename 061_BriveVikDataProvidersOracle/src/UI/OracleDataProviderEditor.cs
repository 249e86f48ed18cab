/*
 * Supplies the property editor for an OracleDataProvider, whose single surrogate creator wraps the
 * edited provider in a new OracleDataProviderSurrogates instance for the base editor to work with.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Windows.Forms;

using BriveVik.Data.Providers.UI.WinformsPropertyEditors;
using BriveVik.Common.Controls;
using BriveVik.Common.PropertyGrid;
using BriveVik.Drawing;
using BriveVik.Common.Winforms;
using BriveVik.Common.Logging;
using BriveVik.Common;

namespace BriveVik.Data.Providers.Oracle.UI
{
	class OracleDataProviderEditor : ProviderBaseEditor<OracleDataProvider>
	{
		#region SurrogateCreators..

		protected override IEnumerable<Func<OracleDataProvider, object>> GetSurrogateCreators()
		{
			yield return _ap => new OracleDataProviderSurrogates(_ap);
		}

		#endregion // SurrogateCreattors..
	}
}
