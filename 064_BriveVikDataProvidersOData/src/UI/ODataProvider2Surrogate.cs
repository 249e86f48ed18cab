using System;
using BriveVik.Common.PropertyGrid;
using BriveVik.Data.Providers.UI.Surrogates;
using BriveVik.Data.Providers.OData.Properties;

namespace BriveVik.Data.Providers.OData.OData.UI
{
	/// <summary>
	/// Property grid surrogate of an ODataProvider2: the service address. The edited value reaches
	/// the provider when InternalCommit runs.
	/// </summary>
	[DefaultResourceClass("BriveVik.Data.Providers.OData.Properties.Resources")]
	public class ODataProvider2Surrogate : ProviderBaseSurrogate
	{
		static ODataProvider2Surrogate()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof(ODataProvider2Surrogate));
		}

		public ODataProvider2Surrogate(ODataProvider2 provider)
			: base(provider)
		{
			m_Provider = provider;
			m_Url = provider.Url;
		}

		[CategoryRes(nameof(Resources.Cat_Allgemein), 1)]
		[LTPropertyRes(nameof(Resources.Url), Order = 50)]
		public string Url
		{
			get { return m_Url; }
			set
			{
				if (value == m_Url) return;
				// Validates the address: a relative or malformed one throws and nothing changes.
				var uri = new Uri(value, UriKind.Absolute);
				m_Url = value;
				RaiseHasModificationsChanged();
			}
		}

		private bool ShouldSerializeUrl() { return m_Url != m_Provider.Url; }

		protected override bool InternalCommit()
		{
			if (m_Url != m_Provider.Url)
				m_Provider.Url = m_Url;
			_Changed = false;
			return base.InternalCommit();
		}

		protected override bool InternalHasModifications()
		{
			return base.InternalHasModifications() || _Changed;
		}

		protected override void RaiseHasModificationsChanged()
		{
			_Changed = true;
			base.RaiseHasModificationsChanged();
		}

		private readonly ODataProvider2 m_Provider;
		private string m_Url;
		private bool _Changed;
	}
}
