using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers
{
	/// <summary>
	/// Lets a dependent component (a legend, a diagram) follow the visibility of its master
	/// component. While <see cref="FollowMasterVisibility"/> is set, the dependent component is
	/// hidden whenever the master is hidden (or hidden by its own visibility controller).
	/// </summary>
	public abstract class BaseBoundLegendVisibilityController : IXmlSerializable
	{
		protected BaseBoundLegendVisibilityController()
		{
		}

		/// <summary>
		/// The component whose visibility follows the master.
		/// </summary>
		private WindowlessComponent m_dependentComponent;
		public WindowlessComponent DependentComponent
		{
			get
			{
				return m_dependentComponent;
			}
			set
			{
				m_dependentComponent = value;
				OnDependentComponentChanged();
			}
		}

		protected virtual void OnDependentComponentChanged()
		{
		}

		/// <summary>
		/// The component whose visibility is followed; null means no visibility binding.
		/// </summary>
		protected abstract WindowlessComponent GetVisibilityMaster();

		private bool m_bFollowMasterVisibility = true;
		public bool FollowMasterVisibility
		{
			get
			{
				return m_bFollowMasterVisibility;
			}
			set
			{
				if (m_bFollowMasterVisibility == value)
					return;

				m_bFollowMasterVisibility = value;

				WindowlessComponent dependent = DependentComponent;
				if (dependent != null)
				{
					// Announced through the dependent component, since the controller has no event of its own.
					dependent.RaiseChangedExternal(new LTComponentForeignPropertyChangedEventArgs(this, "FollowMasterVisibility", !FollowMasterVisibility, FollowMasterVisibility));
					dependent.Invalidate();
				}
			}
		}

		/// <summary>
		/// Called by the dependent component when its master raised a change.
		/// </summary>
		public void InformMasterChanged(LTComponentChangedEventArgs e)
		{
			HandleVisibility(e);
		}

		protected virtual void HandleVisibility(LTComponentChangedEventArgs e)
		{
		}

		/// <summary>
		/// Returns true when the dependent component has to be hidden: either the base decision
		/// (<paramref name="baseResult"/>) hides it already, or it follows a master that is hidden.
		/// </summary>
		public bool ForceHide(bool baseResult)
		{
			if (baseResult)
				return true;

			if (!FollowMasterVisibility)
				return false;

			WindowlessComponent master = GetVisibilityMaster();
			if (master == null)
				return false; // Keine Sichtbarkeitssteuerung.

			if (master.CustomVisibilityController != null)
			{
				if (master.CustomVisibilityController.HideComponent(master))
					return true;
			}
			return !master.Visible;
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// The attribute name differs from the property name; reading and writing must use the same name.
			m_bFollowMasterVisibility = helper.GetAttribute("FollowAnalysisVisibility", FollowMasterVisibility);

			helper.ReadElements(null);
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.WriteAttributeString("FollowAnalysisVisibility", FollowMasterVisibility);

			helper.WriteBaseClass(null);
		}
	}
}
