using System;
using System.Collections.Generic;

using BriveVik.Data.Providers.UI.WinformsPropertyEditors;

namespace BriveVik.Data.Providers.OData.UI
{
	/// <summary>
	/// Property editor for ODataProvider: the settings are edited through an
	/// ODataProviderSurrogates wrapper, not on the provider itself.
	/// </summary>
	class ODataProviderEditor : ProviderBaseEditor<ODataProvider>
	{
		protected override IEnumerable<Func<ODataProvider, object>> GetSurrogateCreators()
		{
			yield return _ap => new ODataProviderSurrogates(_ap);
		}
	}
}
