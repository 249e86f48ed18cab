/*
 * A read-only float property descriptor that exposes one coordinate of an ILayerElement's
 * representative point, after transforming the point with a projection when one is given. Each
 * instance serves a single coordinate part, so a point needs two descriptors. The display name
 * comes from resource captions, and both parts use the Rechtswert special-format converter.
 */
using System;
using System.ComponentModel;
using BriveVik.Projection;
using BriveVik.Maps.Providers.Data;
using BriveVik.Data.FormatSettings;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Components.ComponentModel
{
	public class SimpleRepresentativePointPropertyDescriptor : PropertyDescriptor
	{
		/// <summary>
		/// X and Y are aliases that share the values of Rechtswert and Hochwert, so a descriptor
		/// created with X behaves exactly like one created with Rechtswert.
		/// </summary>
		public enum CoordinateParts{Rechtswert, Hochwert, X = Rechtswert, Y = Hochwert}

		String m_displayName;

		Projection.Projection m_proj;

		TypeConverter m_converter;

		/// <summary>
		/// The base name is "LatLon_" followed by the part's enum name; the display name is set
		/// separately and overrides it.
		/// </summary>
		public SimpleRepresentativePointPropertyDescriptor(CoordinateParts cp, Projection.Projection proj)
			: base(String.Concat("LatLon_", cp), null)
		{
			CoordinatePart = cp;
			Projection = proj;
			m_converter = TypeConverterReplacement.GetSonderformatConverter(SonderformatType.Rechtswert);
	
			AutoSetDisplayName();
		}

		#region **  properties  **
		/// <summary>
		/// This Hochwert default is always replaced by the constructor argument before it is read.
		/// </summary>
		public CoordinateParts CoordinatePart {get; internal set;} = CoordinateParts.Hochwert;
		#endregion

		#region **  overrides  **

		public override string DisplayName
		{
			get
			{
				return m_displayName;
			}
		}

		void AutoSetDisplayName()
		{
			m_displayName = CoordinatePart == CoordinateParts.Rechtswert
				? Components_Resources.Col_Rechtswert_Caption
				: Components_Resources.Col_Hochwert_Caption;
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override Type ComponentType
		{
			get { return typeof(ILayerElement); }
		}

		Projection.Projection Projection
		{
			get { return m_proj; }
			set { m_proj = value; }
		}

		public override object GetValue(object component)
		{
			ILayerElement elem = component as ILayerElement;
			if (elem == null) {return DBNull.Value;}

			PointF repPoint = elem.RepresentativePoint;
			if (Projection != null)
			{
				repPoint = Projection.Transform(repPoint);
			}
			// Any part other than Hochwert reads X; for example, a projected point (3500000,
			// 5800000) gives 5800000 for Hochwert and 3500000 for Rechtswert.
			float coord = CoordinatePart == CoordinateParts.Hochwert ? repPoint.Y : repPoint.X;
			return coord;
		}


		public override bool IsReadOnly
		{
			get { return true; }
		}

		public override Type PropertyType
		{
			get { return typeof(float); }
		}

		public override void ResetValue(object component)
		{
			throw new NotSupportedException();
		}

		public override void SetValue(object component, object value)
		{
			throw new NotSupportedException();
		}


		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}


		public override TypeConverter Converter
		{
			get { return m_converter; }
		}
		#endregion
	}
}
