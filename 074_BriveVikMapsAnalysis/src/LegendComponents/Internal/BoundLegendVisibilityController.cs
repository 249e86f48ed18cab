/*
 * Abstract base that lets a legend be hidden while the component it depends on is hidden, and
 * stores the FollowMasterVisibility flag as XML. Subclasses supply that master through
 * GetVisibilityMaster and may validate the legend in OnMasterChanged, which the LegendComponent
 * setter calls. ForceHide keeps the legend's own hide decision and adds master-based hiding on top
 * of it.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Maps.Analysis.Common;
using BriveVik.WindowlessComponents;
using static BriveVik.Maps.Analysis.LegendComponents.PropertyPages.VisibilityPresentation;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;

namespace BriveVik.Maps.Analysis.LegendComponents.Internal
{
	public abstract class BoundLegendVisibilityController : IXmlSerializable
	{
		public BoundLegendVisibilityController()
		{ }

		protected abstract WindowlessComponent GetVisibilityMaster();

		private WindowlessComponent m_legend = null;
		public WindowlessComponent LegendComponent
		{
			get
			{
				return m_legend;
			}
			set
			{
				m_legend = value;
				// Runs on every assignment, even of the same value, so subclass constructors that
				// assign the legend get their validation at once.
				OnMasterChanged();
			}
		}

		protected virtual void OnMasterChanged()
		{ }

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

				WindowlessComponent legend = LegendComponent;
				if (legend != null)
				{
					// The flag has just flipped, so negating the new value gives the old one for
					// the change notification.
					legend.RaiseChangedExternal(new LTComponentForeignPropertyChangedEventArgs(this, "FollowMasterVisibility", !FollowMasterVisibility, FollowMasterVisibility));
					legend.Invalidate();
				}
			}
		}

		private void HandleVisibility(LTComponentChangedEventArgs e)
		{
		}

		public void InformAnalyseChanged(LTComponentChangedEventArgs e)
		{
			HandleVisibility(e);
		}

		/// <summary>
		/// Checks run in a fixed order. A true base result wins; with no master or no following
		/// binding the result is false. Otherwise the master's custom controller may hide it, and
		/// finally the legend hides whenever the master is not Visible. The binding flag read here
		/// belongs to the controller that GetVisibilityController returns for the legend.
		/// </summary>
		public bool ForceHide(bool baseResult)
		{
			if (baseResult)
				return true;

			WindowlessComponent master = GetVisibilityMaster();
			if (master == null)
				return false; // Keine Sichtbarkeitssteuerung.

			BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers.BaseBoundLegendVisibilityController blvc = GetVisibilityController(LegendComponent);
			if ((blvc == null) || (!blvc.FollowMasterVisibility))
				return false; // Ohne Bindung ist dies nicht von der Analyse abhängig.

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

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

			// The stored attribute is named FollowAnalysisVisibility, not after the property. When
			// it is absent, the current value is kept as the default.
			FollowMasterVisibility = helper.GetAttribute("FollowAnalysisVisibility", FollowMasterVisibility);

			helper.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

			helper.WriteAttributeString("FollowAnalysisVisibility", FollowMasterVisibility);

			helper.WriteBaseClass(null);

		}
	}
}
