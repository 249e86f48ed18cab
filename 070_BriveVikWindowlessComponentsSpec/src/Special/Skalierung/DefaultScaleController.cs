using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.WindowlessComponents.Special.Special.Skalierung
{
	/// <summary>
	/// Zoomautomatik for symbols: signatures follow the output scale of their page only partly.
	/// With a weight of 1 they grow and shrink fully with the page scale, with 0 they keep their
	/// size; in between the adaption is scale^weight.
	/// </summary>
	public class DefaultScaleController : ICustomSignatureScalingController, IXmlSerializable
	{
		public DefaultScaleController()
		{
		}

		private float m_signatureScaleAdaptionWeight = 1f;

		/// <summary>How strongly signatures follow the output scale (0 = not at all, 1 = fully).</summary>
		public float SignatureScaleAdaptionWeight
		{
			get { return m_signatureScaleAdaptionWeight; }
			set
			{
				if (m_signatureScaleAdaptionWeight == value)
					return;
				m_signatureScaleAdaptionWeight = value;
				Changed?.Invoke(this, EventArgs.Empty);
			}
		}

		public event EventHandler Changed;

		/// <summary>The signature factor for the given output scale factor (scale^weight).</summary>
		public float CalcScaleAdaption(float metricScale)
		{
			if (metricScale <= 0 || float.IsNaN(metricScale) || float.IsInfinity(metricScale))
				return 1f;
			return (float)Math.Pow(metricScale, m_signatureScaleAdaptionWeight);
		}

		/// <summary>
		/// The base adaption is the page's virtual units per real unit; only pages that respect
		/// the controller get it weighted.
		/// </summary>
		public float GetSignatureScaleAdaption(WindowlessComponent wc)
		{
			Paper paper = wc as Paper ?? wc?.FindTypedParent<Paper>();
			if (paper == null)
				return 1f;
			float baseAdaption = paper.VirtualUnitsPerRealUnit;
			return paper.RespectCustomSignatureScalingController ? CalcScaleAdaption(baseAdaption) : baseAdaption;
		}

		/// <summary>
		/// A factor bound to the map is reduced to the weighted part; with
		/// <paramref name="identityIfMapBound"/> a fully map-bound factor is not applied at all.
		/// </summary>
		public float GetAdaptedScalingFactor(float mapBoundScalingFactor, bool identityIfMapBound)
		{
			if (identityIfMapBound && m_signatureScaleAdaptionWeight >= 1f)
				return 1f;
			return CalcScaleAdaption(mapBoundScalingFactor);
		}

		public void Dispose()
		{
			Changed = null;
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			m_signatureScaleAdaptionWeight = helper.GetAttribute("SignatureScaleAdaptionWeight", m_signatureScaleAdaptionWeight);
			helper.ReadElements(null);
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("SignatureScaleAdaptionWeight", m_signatureScaleAdaptionWeight);
			helper.WriteBaseClass(null);
		}
	}
}
