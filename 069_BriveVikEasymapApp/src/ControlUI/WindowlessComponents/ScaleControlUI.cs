using System.Collections.Generic;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.WindowlessComponents;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Easymap.App.ControlUI.WindowlessComponents
{
	/// <summary>
	/// Control UI of a scale bar (km scale). Its map (Master) is kept as a <see cref="ScaleBinding"/>,
	/// which is saved with the document and gives the scale its map again after a read.
	/// </summary>
	[BoundProperty("ControlName", BindingType.forceDeletion)]
	public class ScaleControlUI : WindowlessComponentControlUI
	{
		private Scale m_Scale;
		private bool m_bInMasterChanged;

		public override void Bind(ILTComponent o)
		{
			if (m_Scale != null)
			{
				m_Scale.MasterEnumerator = null;
				m_Scale.Changed -= m_Scale_Changed;
			}
			base.Bind(o);
			m_Scale = o as Scale;
			if (m_Scale != null)
			{
				m_Scale.MasterEnumerator = new Internal.MasterEnumerator<GeographicArea>(this,
					() => Document.NodeManager.FindByType<GeographicArea>());
				m_Scale.Changed += m_Scale_Changed;
			}
		}

		/// <summary>A scale has at most one binding to its map; of several, the last one is kept.</summary>
		protected IDataBinding MasterBinding
		{
			get
			{
				ScaleBinding result = null;
				foreach (var binding in Document.DataBindingManager.FindTo<ScaleBinding>(m_Scale.Name))
				{
					if (result != null)
						result.Deleted = true;
					result = binding;
				}
				return result;
			}
		}

		private void m_Scale_Changed(object sender, LTComponentChangedEventArgs e)
		{
			// Adding and binding the new binding sets Master again, so re-entrant calls return at once.
			if (e.GetChangedProperty() != "Master" || m_bInMasterChanged || Document == null || m_Scale.Deleted)
				return;
			m_bInMasterChanged = true;
			try
			{
				GeographicArea newMaster = m_Scale.Master;
				if (newMaster != null && newMaster.Deleted)
					return;
				var oldBinding = MasterBinding;
				if (oldBinding != null)
				{
					if (newMaster != null && oldBinding.BindFrom == newMaster.Name)
						return;
					oldBinding.Deleted = true;
				}
				if (newMaster != null)
				{
					IDataBinding binding = new ScaleBinding { Document = Document, BindFrom = newMaster.Name, BindTo = m_Scale.Name };
					Document.DataBindingManager.DataBindings.Add(binding);
					binding.Bind();
				}
			}
			finally
			{
				m_bInMasterChanged = false;
			}
		}
	}
}
