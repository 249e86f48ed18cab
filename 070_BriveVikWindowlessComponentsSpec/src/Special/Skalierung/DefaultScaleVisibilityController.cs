using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.WindowlessComponents.Special.Predefined;
using MoveScaleMode = BriveVik.Easymap.Controls.TreeNodeExplorer.MoveScaleMode;

namespace BriveVik.WindowlessComponents.Special.Special.Skalierung
{
	/// <summary>
	/// Shows a component only while the map scale denominator of its map lies between
	/// <see cref="ScaleDenominatorMin"/> and <see cref="ScaleDenominatorMax"/> (both exclusive).
	/// </summary>
	public class DefaultScaleVisibilityController : ICustomVisibilityController, IXmlSerializable
	{
		public DefaultScaleVisibilityController()
		{
		}

		private bool m_bEnabled;
		private int m_scaleDenominatorMin;
		private int m_scaleDenominatorMax = int.MaxValue;

		public bool Enabled
		{
			get { return m_bEnabled; }
			set
			{
				if (m_bEnabled == value)
					return;
				m_bEnabled = value;
				RaiseChanged();
			}
		}

		public int ScaleDenominatorMin
		{
			get { return m_scaleDenominatorMin; }
			set
			{
				if (m_scaleDenominatorMin == value)
					return;
				m_scaleDenominatorMin = value;
				RaiseChanged();
			}
		}

		public int ScaleDenominatorMax
		{
			get { return m_scaleDenominatorMax; }
			set
			{
				if (m_scaleDenominatorMax == value)
					return;
				m_scaleDenominatorMax = value;
				RaiseChanged();
			}
		}

		public event EventHandler Changed;

		protected void RaiseChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>True when the scale denominator lies inside the range (bounds exclusive).</summary>
		public bool IsInRange(float mapScale)
		{
			return mapScale > m_scaleDenominatorMin && mapScale < m_scaleDenominatorMax;
		}

		public bool HideComponent(WindowlessComponent wc)
		{
			if (!m_bEnabled || wc == null)
				return false;
			GeographicArea ga = wc as GeographicArea ?? wc.FindTypedParent<GeographicArea>();
			if (ga == null)
				return false;
			double scale = GetCurrentScale(ga);
			// Without a known scale nothing is hidden.
			if (!(scale > 0) || double.IsInfinity(scale))
				return false;
			return !IsInRange((float)scale);
		}

		public void Reset()
		{
			m_bEnabled = false;
			m_scaleDenominatorMin = 0;
			m_scaleDenominatorMax = int.MaxValue;
			RaiseChanged();
		}

		/// <summary>The range as map scale range (for the scale column of the explorer).</summary>
		public MapScaleRange GetMapScaleRange()
		{
			return new MapScaleRange(-1, m_scaleDenominatorMin, m_scaleDenominatorMax);
		}

		/// <summary>Sets the lower or upper bound (or both for <see cref="MoveScaleMode.None"/>: a range around the scale).</summary>
		public void SetScale(MapScale mapScale, MoveScaleMode mode, int newScale)
		{
			switch (mode)
			{
				case MoveScaleMode.Min:
					ScaleDenominatorMin = Math.Min(newScale, m_scaleDenominatorMax);
					break;
				case MoveScaleMode.Max:
					ScaleDenominatorMax = Math.Max(newScale, m_scaleDenominatorMin);
					break;
				default:
					var range = mapScale?.GetRangeFromScale(newScale);
					if (range != null)
					{
						m_scaleDenominatorMin = range.ScaleDenominatorMin;
						m_scaleDenominatorMax = range.ScaleDenominatorMax;
						RaiseChanged();
					}
					break;
			}
		}

		#region Scale of a map

		/// <summary>The scale denominator the visibility ranges are checked against (1:x gives x).</summary>
		public static double GetCurrentScale(GeographicArea ga)
		{
			if (ga == null)
				return 0;
			double f = ga.GetScaleForVisibilityIntervalCheck();
			return f > 0 ? 1.0 / f : 0;
		}

		/// <summary>The map scale denominator of the map (see <see cref="GetCurrentScale"/>).</summary>
		public static double GetCurrentMapScale(GeographicArea ga)
		{
			return GetCurrentScale(ga);
		}

		/// <summary>The scale denominator of the map as displayed (output in original size).</summary>
		public static double GetCurrentDisplayScale(GeographicArea ga)
		{
			return ga == null ? 0 : ga.Get100ProzentMapOutputScale();
		}

		/// <summary>
		/// Zooms the map about the centre of its viewport so that the displayed scale becomes
		/// 1 : <paramref name="scaleDenominator"/>.
		/// </summary>
		public static void SetCurrentDisplayScale(GeographicArea ga, int scaleDenominator)
		{
			if (ga == null || scaleDenominator <= 0)
				return;
			double current = GetCurrentDisplayScale(ga);
			var vp = ga.Viewport;
			if (!(current > 0) || vp == null)
				return;
			// The viewport grows with the denominator: twice the denominator shows twice the width.
			float factor = (float)(scaleDenominator / current);
			var m = new BriveVik.Drawing.Drawing2D.Matrix();
			m.ScaleAt(factor, factor, vp.Bounds.GetCenter());
			ga.Viewport = vp.Transform(m);
		}

		public static int ToIntScale(double scale)
		{
			if (double.IsNaN(scale) || scale <= 0)
				return 0;
			if (scale >= int.MaxValue)
				return int.MaxValue;
			return (int)Math.Round(scale);
		}

		public static int ToIntScale(float scale)
		{
			return ToIntScale((double)scale);
		}

		#endregion

		public virtual void Dispose()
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
			m_bEnabled = helper.GetAttribute("Enabled", m_bEnabled);
			m_scaleDenominatorMin = helper.GetAttribute("ScaleDenominatorMin", m_scaleDenominatorMin);
			m_scaleDenominatorMax = helper.GetAttribute("ScaleDenominatorMax", m_scaleDenominatorMax);
			helper.ReadElements(null);
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("Enabled", m_bEnabled);
			helper.WriteAttributeString("ScaleDenominatorMin", m_scaleDenominatorMin);
			helper.WriteAttributeString("ScaleDenominatorMax", m_scaleDenominatorMax);
			helper.WriteBaseClass(null);
		}
	}
}
