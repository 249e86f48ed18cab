/*
 * Supplies the property-page editor for the data API provider with one surrogate object that shows
 * the provider's category, table name and filter in the property grid. The editor yields a single
 * creator that wraps the provider. The surrogate reads each value live from that provider and
 * turns editing off in its constructor.
 */
using BriveVik.Data.Common;
using BriveVik.Data.Providers.OData;
using BriveVik.Data.Providers.OData.OData;
using BriveVik.Data.Providers.OData.OData.UI;
using BriveVik.Data.Providers.UI.WinformsPropertyEditors;
using System;
using System.Collections.Generic;
using BriveVik.Data.Providers.Gartavel.Properties;
using BriveVik.Common.PropertyGrid;
using BriveVik.Services;

namespace BriveVik.Data.Providers.Gartavel.DataApi
{
	class DataApiProviderEditor : ProviderBaseEditor<DataApiProvider>
	{
		protected override IEnumerable<Func<DataApiProvider, Object>> GetSurrogateCreators()
		{
			yield return _ap => new DataApiProviderSurrogate(_ap);
		}
	}

	[DefaultResourceClass("BriveVik.Data.Providers.Gartavel.Properties.Resources")]
	class DataApiProviderSurrogate : ODataProvider2Surrogate
	{
		private DataApiProvider m_Provider = null;

		/// <summary>
		/// Runs once, before the first surrogate is built, and registers the property-spec
		/// description provider for the base surrogate type.
		/// </summary>
		static DataApiProviderSurrogate()
		{
			BriveVik.Common.PropertyGrid.LtPropertySpecTypeDescriptionProvider.Register(typeof(ODataProvider2Surrogate));
		}


		internal DataApiProviderSurrogate(DataApiProvider provider) : base(provider)
		{
			m_Provider = provider;
			AllowChanges = false;
		}

		/// <summary>
		/// The three read-only entries share the general category at position 1 and are ordered 51,
		/// 52 and 53 within it.
		/// </summary>
		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Category", Order = 51)]
		public string Category { get => m_Provider.Category; }

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("TableName", Order = 52)]
		public string TableName { get => m_Provider.TableName; }

		[CategoryRes("Cat_Allgemein", 1)]
		[LTPropertyRes("Filter", Order = 53)]
		public string Filter { get => m_Provider.Filter; }
	}
}
